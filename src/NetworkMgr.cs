/*
 * Runs two-player matchmaking and match lifecycle on Unity's legacy networking, plus small helper
 * components for buttons, player movement and a delayed scene load. onMP lists matches and joins
 * the first one that is neither blacklisted nor full, or creates a two-player match when none
 * qualifies. onDC tears the session down: a host destroys its match and a client drops its
 * connection. Matchmaker callbacks branch on one shared NetworkCtrlState field, so a state
 * recorded mid-operation picks the follow-up step. For example, TRYING_TO_HOST makes
 * OnDestroyMatch create a new match, and REJOINING_NEW_GAME makes OnConnectionDrop search again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;
using Assets.All_Scripts;
using UnityEngine.Networking.Match;
using UnityEngine.Events;
using UnityEngine.Networking.Types;

/// <summary>
/// IsServer treats HOSTING, PLAYING_AS_HOST, HOSTED and CLIENT_DISCONNECTED_IN_GAME as server-side.
/// IsConnected is false only for DISCONNECTED.
/// </summary>
enum NetworkCtrlState {
	DISCONNECTED,
	TRYING_TO_HOST,
	TRYING_TO_DC,
	PLAYING_AS_HOST,
	HOSTED,
	HOSTING,
	JOINING,
	PLAYING_AS_CLIENT,
	JOINED,
	CLIENT_DISCONNECTED_IN_GAME,
	REJOINING_NEW_GAME,
};

public class ButtonHookDC : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Requires a scene object named "Network" carrying NetworkMgr, and a Button on this same
		// object; otherwise Find or GetComponent returns null and the listener fails.
		NetworkMgr mgr = GameObject.Find ("Network").GetComponent<NetworkMgr> ();
		var button = GetComponent<Button> ();
		button.onClick.AddListener (delegate () {
			mgr.onDC ();
		});
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

public class ButtonHookMP : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        NetworkMgr mgr = GameObject.Find ("Network").GetComponent<NetworkMgr> ();
        // Matchmaking starts as soon as this component starts, with no click needed.
        mgr.onMP ();
	}

    // Update is called once per frame
    void Update () {

	}
}

public class PlayerCtrl : NetworkBehaviour
{

    // Use this for initialization
    void Start()
    {
	    // The player object survives scene loads, so it persists from the lobby into the game
	    // scene.
	    DontDestroyOnLoad(gameObject);	    
    }

	#region Управление в случае локальной игры rigidbody

	// Update is called once per frame
	void Update()
    {
	    if (isLocalPlayer)
	    {
		    // Force is added every frame a key is held. S pushes toward +x and W toward -x; S wins
		    // if both are held.
		    if (Input.GetKey (KeyCode.S))
			    GetComponent<Rigidbody> ().AddForce (new Vector3 (1, 0, 0));
		    else if (Input.GetKey (KeyCode.W))
			    GetComponent<Rigidbody> ().AddForce (new Vector3 (-1, 0, 0));
	    }
	    else
	    {
		    // Non-local copies have their velocity zeroed each frame, so local physics does not
		    // drift them.
		    GetComponent<Rigidbody> ().velocity = Vector3.zero;
	    }
    }

	#endregion
	
	void UNetVersion()
	{

	}
	
	/// <summary>
	/// Returning false marks nothing dirty, so no state is sent. The empty OnDeserialize matches
	/// this by reading nothing; the two must stay symmetric.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
		return false;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
    {

	}

}

public class SwitchLevel : MonoBehaviour {
	public string starting_scene;

	// Use this for initialization
	void Start () {
		// Invoke looks up the method by its string name, so renaming cw silently stops the scene
		// load.
		Invoke ("cw", 1f);
	}

	void cw () {
		Application.LoadLevel (starting_scene);
	}

	// Update is called once per frame
	void Update () {

	}
}

public class NetworkMgr : NetworkManager {

    /// <summary>
    /// Set in OnMatchCreate and passed to DestroyMatch when this side hosts.
    /// </summary>
    private ulong networkId;
    /// <summary>
    /// nodeId and netid are set in OnMatchJoinedFirst and used by DropConnection when this side is
    /// a client.
    /// </summary>
    private ulong nodeId;
    
    /// <summary>
    /// Names of matches joined successfully, so later searches skip them. It is created in Start,
    /// which must run before OnMatchList.
    /// </summary>
    private HashSet<string> blacklist;

    private NetworkID netid;

    public string end_game_scene;
    public string game_scene;
	public string disconnected_scene;

    private string joining_match_name;

    private NetworkCtrlState state;
    /// <summary>
    /// Seconds Update allows in JOINED state before abandoning the match and searching for another.
    /// </summary>
    public float joined_game_timeout;
    private float joined_ts;
    
    private int players;
        
    /// <summary>
    /// Alternates between 1 and 2 so OnServerAddPlayer spawns the first and second player prefabs
    /// in turn.
    /// </summary>
    private int playerNum = 1;

    bool isBlacklisted(string name)
    {
        return blacklist.Contains(name);
    }
        
    public bool IsServer
    {
        get
        {
            return state == NetworkCtrlState.HOSTING || state == NetworkCtrlState.PLAYING_AS_HOST || 
                   state == NetworkCtrlState.HOSTED || state == NetworkCtrlState.CLIENT_DISCONNECTED_IN_GAME;
        }
    }

    public bool IsDisconnected
    {
        get
        {
            return !IsConnected;
        }
    }

    public bool IsConnected
    {
        get
        {
            return state != NetworkCtrlState.DISCONNECTED;
        }
    }

    /// <summary>
    /// This is the only path that logs a transition and mirrors it into the optional
    /// "NetworkStateText" label. Direct assignments in onMP and onDC skip both.
    /// </summary>
    void chState(NetworkCtrlState s)
    {
        Debug.Log("Transitioning from " + state + " to " + s);
        state = s;
        GameObject stext = GameObject.Find("NetworkStateText");
        if (stext != null)
        {
            stext.GetComponent<Text>().text = s.ToString();
        }
    }
    
    // Use this for initialization
    void Start ()
    {
        chState(NetworkCtrlState.DISCONNECTED);
        blacklist = new HashSet<string>();
    }
	
    void Stop()
    {
        onDC();
    }


    #region Create Game --> Create GameServer --> Create Client (Joind GameServer)

    public void onMP() {
		// While any activity is under way, only the intent is recorded; OnDestroyMatch is the
		// callback that acts on TRYING_TO_HOST.
		if(state != NetworkCtrlState.DISCONNECTED && state != NetworkCtrlState.REJOINING_NEW_GAME) {
			state = NetworkCtrlState.TRYING_TO_HOST;
		} else {
			Debug.Log("Sending request for list of games");
			
			PlayerPrefs.SetString("CloudNetworkingId", "YOUR_CLOUD_NETWORKING_ID");

			StartMatchMaker();
			// Requests page 0 with up to 20 results, no name filter, and private matches excluded;
			// the reply goes to OnMatchList.
			matchMaker.ListMatches( 0, 20, string.Empty, true, 0, 0, OnMatchList);
		}
	}

    public void onDC() {
		// Recording TRYING_TO_DC lets OnMatchCreate call back into onDC once the pending create
		// finishes.
		if(state == NetworkCtrlState.HOSTING || state == NetworkCtrlState.JOINING) {
			state = NetworkCtrlState.TRYING_TO_DC;
		} else {
			Debug.Log("Disconnecting all network activities");
	
			ScoreControllerMultiplayer.instance.OnDisconnectedFromServer("Disconect");
			
			// A host destroys its match by the stored networkId; a connected client drops its
			// node. When DISCONNECTED, only the score controller is notified.
			if(IsServer) {
				matchMaker.DestroyMatch( (NetworkID)networkId, 0, OnDestroyMatch );
			} else if(IsConnected) {
				matchMaker.DropConnection( netid, (NodeID)nodeId, 0, OnConnectionDrop );
			}
		}
	}

    private void OnConnectionDrop(bool success, string extendedInfo)
    {
        // The client and matchmaker are stopped before any rejoin, so onMP starts a fresh
        // matchmaker.
        StopClient();
        StopMatchMaker();
        Debug.Log("Client connection to match dropped");
		if(state == NetworkCtrlState.REJOINING_NEW_GAME) {
			onMP();
		} else {
			chState(NetworkCtrlState.DISCONNECTED);
		}
    }

    private void OnDestroyMatch(bool success, string extendedInfo)
    {
	    Debug.Log("Match destroyed");
	    StopHost ();
	    StopMatchMaker ();
		// A host request made during teardown is carried out here, once the old match is gone.
		if(state == NetworkCtrlState.TRYING_TO_HOST) {
			Debug.Log("Player tried to create a game while old game was being destroyed. Creating a new match.");
			createGame();
		} else if(state == NetworkCtrlState.CLIENT_DISCONNECTED_IN_GAME) {
			// A host whose opponent left mid-game ends up on the disconnected scene rather than
			// searching again.
			chState(NetworkCtrlState.DISCONNECTED);
			ChangeToDisconnectedScene();
		} else {
			chState(NetworkCtrlState.DISCONNECTED);
		}
    }

    private void createGame() {
		// Uses a random GUID as the name so matches never collide. The size is 2, the match is
		// advertised, and the password is empty.
		matchMaker.CreateMatch(System.Guid.NewGuid ().ToString (),
			2,
			true,
			string.Empty,
			string.Empty,
			string.Empty,
			0,
			0,
			OnMatchCreate);
	}

    public override void OnMatchList( bool success, string extendedInfo, List<MatchInfoSnapshot> matches )
    {
        // A null or empty list, including one from a failed request since success is not checked,
        // falls through to createGame.
        if(matches != null && matches.Count > 0)
        {
            // Example: [A blacklisted, B 2/2, C 1/2] skips A and B and joins C. If all were
            // skipped, a new game is created.
            for(int i=0; i!=matches.Count; ++i)
            {
                if(isBlacklisted(matches[i].name)) {
                    Debug.Log("Skipping blacklisted match " + matches[i].name); 
                    continue;
                } else if(matches[i].currentSize >= matches[i].maxSize) {
                    Debug.Log("Skipping full match " + matches[i].name); 
                    continue;
                }

				// The name is kept because the join callback gets no match name; it is blacklisted
				// only once the join succeeds.
				joining_match_name = matches[i].name;
                matchMaker.JoinMatch(matches[i].networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchJoinedFirst);
                chState(NetworkCtrlState.JOINING);
                return;
            }
        }
        createGame();
    }

    public override void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {	
		// onDC then sees TRYING_TO_DC, which is neither HOSTING nor JOINING, so it runs its
		// teardown branch. Execution still continues below.
		if (state == NetworkCtrlState.TRYING_TO_DC) {
			onDC();
		}

        if (success)
        {
            Debug.Log("Create match succeeded");
            networkId = (ulong)matchInfo.networkId;
            // The base implementation starts the host for the created match.
            base.OnMatchCreate(success, extendedInfo, matchInfo);
            chState(NetworkCtrlState.HOSTED);
        }
        else
        {
            Debug.LogError("Create match failed");
        }
    }

    private void OnMatchJoinedFirst(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Join match succeeded");
            // joined_ts, set below, starts the clock Update uses for the join timeout and
            // player-count checks.
            nodeId = (uint)matchInfo.nodeId;
            netid = matchInfo.networkId;
            chState(NetworkCtrlState.JOINED);
            // The base OnMatchJoined starts the client connection for this match.
            OnMatchJoined(success, extendedInfo, matchInfo);
            blacklist.Add(joining_match_name);

            joined_ts = Time.time;
        }
        else
        {
            Debug.LogError("Join match failed");
        }
    }

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        Debug.Log("OnClientDisconnect");
        
        // Losing the server while client-side triggers a rejoin. After the drop completes,
        // OnConnectionDrop calls onMP and the blacklist steers it to a different match.
        if(state == NetworkCtrlState.JOINING || state == NetworkCtrlState.JOINED || state == NetworkCtrlState.PLAYING_AS_CLIENT) {
			chState(NetworkCtrlState.REJOINING_NEW_GAME);
			onDC();
		}
		
	    ScoreControllerMultiplayer.instance.OnDisconnectedFromServer("serv");
	    base.OnClientDisconnect(conn);
    }

    private void OnHostConnected(NetworkMessage msg) //server
    {
        Debug.Log("Host connected to own server");
        ClientScene.AddPlayer(msg.conn, 0);
    }

    
    public override void OnServerDisconnect(NetworkConnection conn)
    {
        Debug.Log("A client has disconnected.");
        // PlayING_AS_HOST becomes CLIENT_DISCONNECTED_IN_GAME, which IsServer still counts as
        // server. onDC therefore destroys the match, and OnDestroyMatch loads the disconnected
        // scene.
        if(state == NetworkCtrlState.PLAYING_AS_HOST) {
            chState(NetworkCtrlState.CLIENT_DISCONNECTED_IN_GAME);
            onDC();
        }
        
        ScoreControllerMultiplayer.instance.OnDisconnectedFromServer("local");
        
        base.OnServerDisconnect(conn);

    }


    #region Change Scene PLaying and Over

    
    public void OnGameStarted() {
        // Must be called once play begins, because only PLAYING_AS_HOST reacts to an opponent
        // leaving.
        chState(IsServer ? NetworkCtrlState.PLAYING_AS_HOST : NetworkCtrlState.PLAYING_AS_CLIENT);
    }

    public void ChangeToGameScene()
    {
        Application.LoadLevel(game_scene);
    }

    public void ChangeToEndGameScene()
    {
        Application.LoadLevel(end_game_scene);
    }

    public void ChangeToDisconnectedScene()
	{	
		Application.LoadLevel(disconnected_scene);
	}

    private void Update()
    {
        // Example: with joined_ts 10 and joined_game_timeout 20, the player count is checked every
        // frame after 15 s and the match is abandoned after 30 s.
        if(state == NetworkCtrlState.JOINED) {
            if(Time.time - joined_ts > joined_game_timeout) {
                Debug.Log("Join game timeout");
                chState(NetworkCtrlState.REJOINING_NEW_GAME);
                onDC();
            }
            if(Time.time - joined_ts > 5f){
                // Fewer than two "Net"-tagged objects five seconds after joining means the
                // opponent never appeared, so the match is left and another one sought.
                GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Net");
                players = 0;
                    foreach(var go in gameObjects) {
                   players ++;
                }
                if(players < 2){
                    chState(NetworkCtrlState.REJOINING_NEW_GAME);
                    onDC();
                }
            }
        }
    }
    #endregion

    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        Debug.Log(playerNum + " OnServerAddPlayer" + PlayerInventory.current_axe_id);
        
        // Other playerNum values spawn nothing; the field only ever holds 1 or 2.
        if(playerNum == 1)
        {
            playerNum = 2;
            GameObject player = Instantiate(Resources.Load("Player/Player_One_Net", typeof(GameObject))) as GameObject;
            // The prefab's x is kept and y is forced to -40.
            player.transform.position = new Vector2(player.transform.position.x, -40);

            Debug.Log(player.transform.position);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }
        else if (playerNum == 2)
        {
            GameObject player = Instantiate(Resources.Load("Player/Player_Two_Net", typeof(GameObject))) as GameObject;
            player.transform.position = new Vector2(player.transform.position.x, -40);
            Debug.Log(player.transform.position);

            // The axe prefab path comes from the server's PlayerInventory.current_axe_id; for
            // example, id 3 loads "Prefabs/Axe/NET/axe_3".
            player.GetComponent<AimingVikingsPlayerOne_Net>().spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/NET/axe_" + PlayerInventory.current_axe_id);
            
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
            
            playerNum = 1;
        }
    }
    
    public override void OnClientConnect(NetworkConnection conn)
    {
        // Adds player controller 0 for this connection, which triggers OnServerAddPlayer on the
        // server.
        ClientScene.AddPlayer(conn, 0);
    }
    #endregion
    
}
