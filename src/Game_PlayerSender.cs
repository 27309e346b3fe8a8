/*
 * Sends the player's events of the invited match to the opponent through this peer's message
 * controller. KillPlayer tells the opponent that the player died.
 */
using UnityEngine;

public class Game_PlayerSender : MonoBehaviour
{
    public Game_Send_Massage_Controller massage_controller;

    public void KillPlayer()
    {
        massage_controller.Send_Massage(Game_Send_Massage_Controller.Massage.Kill);
    }
}
