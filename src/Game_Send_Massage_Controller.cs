/*
 * Message hub of one peer of the invited match. Both peers run in this process, so a message goes
 * straight to every other enabled peer. A peer that hears of the opponent's death answers with a
 * round reset; the reset raises Kill_all_arrow on the dead player's side, which restores hp. The
 * opponent's hit lowers this player's hp by its damage, and the opponent's kill makes the player die.
 * Once the match is up, the invitation's waiting plate goes.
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
        Restart,
        Hit,
        Dead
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

    void Start()
    {
        Canvas_Invitation_Controller.Instance.Show_plashka_waiting(false);
    }

    public void Send_Massage(Massage massage, float damage = 0)
    {
        foreach (var peer in peers.ToArray())
        {
            if (peer != this)
            {
                peer.Get_Massage(massage, damage);
            }
        }
    }

    void Get_Massage(Massage massage, float damage)
    {
        if (massage == Massage.Kill)
        {
            Send_Massage(Massage.Restart);
        }
        else if (massage == Massage.Hit)
        {
            PlayerHP.Instance.TakeDamage(damage);
        }
        else if (massage == Massage.Dead)
        {
            PlayerHP.Instance.Call_Dead_INET();
        }
        else if (Kill_all_arrow != null)
        {
            Kill_all_arrow();
        }
    }
}
