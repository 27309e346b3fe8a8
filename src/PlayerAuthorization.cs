/*
 * Moves two networked players from the lobby into the game. A client's local player sends CmdReady
 * at start. The server then sends RpcStartGame to every object tagged "Net" and to itself. On each
 * machine only the local player's copy runs StartGame, which switches scenes, removes this object
 * and asks the server for an in-game player prefab chosen by playerId.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerAuthorization : NetworkBehaviour
{
    public int playerId;

    NetworkMgr network;

    // Use this for initialization
    void Start()
    {
        // Kept across scene loads, so the object lasts until StartGame destroys it.
        DontDestroyOnLoad(gameObject);
        if (isLocalPlayer)
        {
            GameObject netGameobject = GameObject.Find("Network");
            network = netGameobject.GetComponent<NetworkMgr>();

            // Only clients send CmdReady, so the host's player waits for a client before starting.
            if (!network.IsServer)
            {
                CmdReady();
            }
        }
    }

    [Command]
    void CmdReady()
    {
        Debug.Log("Client told me ready, sending start game commands to client and self");
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Net");
        foreach (GameObject obj in objs)
        {
            Debug.Log(obj.name);
            obj.GetComponent<PlayerAuthorization>().RpcStartGame();
        }

        RpcStartGame();
    }

    void StartGame()
    {
        Debug.Log("Starting game");
        network.OnGameStarted();
        network.ChangeToGameScene();
        Destroy(gameObject);
        CmdReplacePlayer();
    }

    // Only the server can replace a connection's player, so a client asks it to.
    [Command]
    void CmdReplacePlayer()
    {
        // Ids other than 1 and 2 spawn nothing, so the connection gets no replacement player.
        if (playerId == 1)
        {
            var player = Instantiate(Resources.Load("Player/Player_One_Net", typeof(GameObject))) as GameObject;
            DontDestroyOnLoad(player);
            NetworkServer.ReplacePlayerForConnection(connectionToClient, player, playerControllerId);
        }
        else if (playerId == 2)
        {
            var player = Instantiate(Resources.Load("Player/Player_Two_Net", typeof(GameObject))) as GameObject;
            DontDestroyOnLoad(player);
            NetworkServer.ReplacePlayerForConnection(connectionToClient, player, playerControllerId);
        }
    }

    [ClientRpc]
    void RpcStartGame()
    {
        // The RPC reaches every copy of this player object, and this guard keeps the scene change
        // and replacement on the owning machine.
        if (isLocalPlayer)
        {
            StartGame();
        }
    }
}
