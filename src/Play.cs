/*
 * Network manager that drives UNet matchmaking. play starts the matchmaker and lists matches.
 * OnMatchList joins the first match found, or creates a two-player match when none are listed. A
 * successful join starts a client, and a successful create listens and starts a host. joinOrCreate
 * is a separate timed path that uses manager's own match list. Players are added by alternating
 * between the two prefabs.
 */
using UnityEngine.Networking;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking.Match;
public class Play : NetworkManager
{
    public GameObject serverSelectCanvas, mainMenu;
    /// <summary>
    /// Filled in Start with the first NetworkManager component on this object. play and
    /// joinOrCreate use it, while the match callbacks use NetworkManager.singleton.
    /// </summary>
    public NetworkManager manager;

    private int playerNum = 1;

    void Start()
    {
        manager = GetComponent<NetworkManager>();
       
    }
    void Update()
    {
    }

    public void play()
    {
        manager.StartMatchMaker();
        // The arguments are page 0, a page size of 20, no name filter, private matches filtered
        // out, elo 0 and request domain 0.
        manager.matchMaker.ListMatches(0, 20, "", true, 0, 0, OnMatchList);
    }


    public void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
    {
        if (success)
        {
            if (matches.Count != 0)
            {
                Debug.Log("Matches Found");
                // Joins with an empty password and addresses, elo 0 and request domain 1, the same
                // domain that CreateMatch below uses.
                NetworkManager.singleton.matchMaker.JoinMatch(matches[0].networkId, "", "", "", 0, 1, OnMatchJoined);
            }
            else
            {
                Debug.Log("No Matches Found");
                Debug.Log("Creating Match");
                // Advertised match named "Match" with a size of 2, an empty password, elo 0 and
                // request domain 1.
                NetworkManager.singleton.matchMaker.CreateMatch("Match", 2, true, "", "", "", 0, 1, OnMatchCreate);
            }
        }
        else
        {
            Debug.Log("ERROR: Match Search Failure");
        }
    }

    public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Match Joined");
            MatchInfo hostInfo = matchInfo;
            NetworkManager.singleton.StartClient(hostInfo);
        }
        else
        {
            Debug.Log("ERROR: Match Join Failure");
        }
    }

    public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Match Created");
            MatchInfo hostInfo = matchInfo;
            // Listen is called with the match info and port 9000 before StartHost.
            NetworkServer.Listen(hostInfo, 9000);
            NetworkManager.singleton.StartHost(hostInfo);
        }
        else
        {
            Debug.Log("ERROR: Match Create Failure");
        }
    }

    public IEnumerator joinOrCreate()
    {
        // After five seconds, it acts only when no match has been joined or created yet. It then
        // creates a match from manager's name and size, or joins the first entry, using request
        // domain 0.
        yield return new WaitForSeconds(5);
        Debug.Log("Done waiting");
        if (manager.matchInfo == null)
        {
            Debug.Log("Join or create?");
            if (manager.matches.Count == 0)
            {
                Debug.Log("Create");
                manager.matchMaker.CreateMatch(manager.matchName, manager.matchSize, true, "", "", "", 0, 0, OnMatchCreate);
            }
            else
            {
                Debug.Log("Joining");
                manager.matchMaker.JoinMatch(manager.matches[0].networkId, "", "", "", 0, 0, OnMatchJoined);
            }
        }
    }


    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        // Alternates prefabs the same way as the server's player adding in NetManager. playerNum
        // is per instance and cycles 1 → 2 → 1.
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
            player.GetComponent<AimingVikingsPlayerOne_Net>().spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/NET/axe_" + PlayerInventory.current_axe_id);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
            playerNum = 1;
        }
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        // Requests player controller 0 as soon as the client connects.
        ClientScene.AddPlayer(conn, 0);
    }
}
