/*
 * Message hub of one peer of the invited match. Both peers run in this process, so a message goes
 * straight to every other enabled peer. A peer that hears of the opponent's death answers with a
 * round reset; the reset raises Kill_all_arrow on the dead player's side, which restores hp.
 */
using System.Collections.Generic;
using UnityEngine;

public class Game_Send_Massage_Controller : MonoBehaviour
{
    public delegate void RestartRound();
    public static event RestartRound Kill_all_arrow;

    public enum Massage
    {
        Kill,
        Restart
    }

    static List<Game_Send_Massage_Controller> peers = new List<Game_Send_Massage_Controller>();

    void OnEnable()
    {
        peers.Add(this);
    }

    void OnDisable()
    {
        peers.Remove(this);
    }

    public void Send_Massage(Massage massage)
    {
        foreach (var peer in peers.ToArray())
        {
            if (peer != this)
            {
                peer.Get_Massage(massage);
            }
        }
    }

    void Get_Massage(Massage massage)
    {
        if (massage == Massage.Kill)
        {
            Send_Massage(Massage.Restart);
        }
        else if (Kill_all_arrow != null)
        {
            Kill_all_arrow();
        }
    }
}
