/*
 * Network manager whose server alternates which player prefab it creates from Resources for each
 * added player. The first added player gets Player_One_Net. The second gets Player_Two_Net, with
 * its spear_bullet set to the axe prefab for PlayerInventory.current_axe_id, after which the
 * alternation returns to player one. A connecting client requests player controller 0.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetManager : NetworkManager {


    public int chosenCharacter = 0;
    /// <summary>
    /// Cycles 1 → 2 → 1 within this manager instance, so a third added player gets the first prefab
    /// again.
    /// </summary>
    private int playerNum = 1;


    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        Debug.Log(playerNum + " OnServerAddPlayer" + PlayerInventory.current_axe_id);
        if (playerNum == 1)
        {
            playerNum = 2;
            GameObject player = Instantiate(Resources.Load("Player/Player_One_Net", typeof(GameObject))) as GameObject;
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }
        else if (playerNum == 2)
        {
            GameObject player = Instantiate(Resources.Load("Player/Player_Two_Net", typeof(GameObject))) as GameObject;
            // The axe id is read from the static PlayerInventory in the server process.
            player.GetComponent<AimingVikingsPlayerOne_Net>().spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/NET/axe_" + PlayerInventory.current_axe_id);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
            playerNum = 1;
        }
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        ClientScene.AddPlayer(conn, 0);
    }
}
