/*
 * Shows each networked player's helmet and shield on every machine and keeps them matched to the
 * local inventory. The local player reads the helmet and shield ids from PlayerInventory and calls
 * SpawnObject. On the server this sends Rpc_SpawnHat directly; on a client it goes through
 * Cmd_SpawnHat, so the server broadcasts it. Each receiving copy then builds the helmet under
 * player_head and the shield under the aiming controller. Update repeats this while the loading
 * timer runs with two players connected, and each rebuild replaces the earlier helmet and shield.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class PlayerEquipmentMultiplayer : NetworkBehaviour
{
    Vector3 player_helmet_coords;
    public static PlayerEquipmentMultiplayer instance { get; private set; }

    public GameObject player_helmet;
    public GameObject snow;
    public GameObject winter;
    public Transform player_head;

    [Header("Axes")]
    public Sprite[] axes;
    public SpriteRenderer player_axe_spr_rnd;

    [Header("Shield")]
    GameObject shield;

    public PlayerHPD player_hp;
    public AimingVikingsPlayerOne_Net player_aiming_one;
    GameObject helmet;

    [SyncVar]
    public int helmet_id;

    [SyncVar]
    public int shield_id;

    public int detectPlayerId;


    void Awake ()
    {
        if (isLocalPlayer) {
            instance = this;
            helmet_id = PlayerInventory.current_helmet_id;
            shield_id = PlayerInventory.current_shield_id;
        }
    }
		
    void Start() 
    {
        if (isLocalPlayer) {
            instance = this;
            helmet_id = PlayerInventory.current_helmet_id;
            shield_id = PlayerInventory.current_shield_id;
            SpawnObject(helmet_id, shield_id);
            AddEquipmentBonus();
        }
    }

    void Update()
    {
        
        // While all four conditions hold, this runs every frame and rebuilds the equipment each
        // time.
        if (Timer_K.connectedTwoPlayer && !player_aiming_one.isEquip && Timer_K.timerLoading && isLocalPlayer) {
            helmet_id = PlayerInventory.current_helmet_id;
            shield_id = PlayerInventory.current_shield_id;
            SpawnObject(helmet_id, shield_id);
        }
    }

    void SpawnObject(int helmetId, int shieldId)
    {
        if (isServer) {
            Rpc_SpawnHat(helmetId, shieldId);
        }
        else {
            Cmd_SpawnHat(helmetId, shieldId);
        }
    }

    [ClientRpc]
    void Rpc_SpawnHat(int helmetId, int shieldId)
    {
        PutHatOnHead (helmetId);
        SpawnShield (shieldId);
    }

    [Command]
    void Cmd_SpawnHat(int helmetId, int shieldId)
    {
        Rpc_SpawnHat(helmetId, shieldId);
    }

    void PutHatOnHead (int helmetId)
    {
        // Id 0 means no helmet, and any current helmet is kept.
        if (helmetId != 0) {
            GameObject helmetPrefab = Resources.Load<GameObject> ("Prefabs/Helmets/NET/Helmet_" + helmetId);
            // A missing prefab returns before the old helmet is destroyed, so the existing helmet
            // stays on.
            if (helmetPrefab == null) {
                return;
            }

            if (helmet) {
                Destroy (helmet);
            }

            player_helmet = helmetPrefab;
            player_helmet_coords = player_helmet.transform.position;
            // The spawn point is overwritten at once, and the prefab's own position becomes the
            // offset from the head.
            helmet = Instantiate (player_helmet, new Vector2 (-20f, -20f), transform.rotation, player_head);
            helmet.transform.localPosition = player_helmet_coords;
            helmet.GetComponent<HelmetController> ().is_on_player = true;
            // Hands the new HelmetController to PlayerHPD, replacing the reference to any
            // destroyed helmet.
            player_hp.helmet = helmet.GetComponent<HelmetController> ();
            helmet.GetComponent<DetectPlayer> ().IdPlayer = detectPlayerId;
        }
    }

    public void SpawnShield (int shieldId)
    {
        GameObject shieldPrefab = Resources.Load<GameObject> ("Prefabs/Shield/shield_" + shieldId);
        // As with helmets, a missing prefab leaves any existing shield untouched.
        if (shieldPrefab == null) {
            return;
        }
        if (shield) {
            Destroy (shield);
        }
        // Instantiate
        shield = Instantiate (shieldPrefab);
        // Put on player
        if (player_aiming_one) {
            shield.transform.parent = player_aiming_one.shieldController.transform;
            shield.transform.localPosition = new Vector3 (-2.33f, -0.17f, 0);
        }
        // Reverse
        shield.GetComponent<Shield_Controller_Viking>().sizeShield.x *= -1;
        shield.transform.localRotation = Quaternion.identity;
        shield.GetComponent<DetectPlayer>().IdPlayer = detectPlayerId;
    }

    void AddEquipmentBonus ()
    {
        if (isLocalPlayer) {
            // The snow effect is toggled only before either player has scored.
            if (ScoreControllerMultiplayer.instance.scoreOnePlayer == 0 && ScoreControllerMultiplayer.instance.scoreTwoPlayer == 0) {
                if (PlayerInventory.current_helmet_id == 35) {
                    
                    // Only one winter instance is created, however often this runs.
                    if (!winter) {
                        winter = Instantiate (snow);
                    }
                }
                else {
                    if (winter) {
                        Destroy (winter);
                    }
                }
            }
        }
    }

    public void RemoveHelmet ()
    {
        SingleGameController_1.instance.is_helmet_on_player = false;
        SingleGameController_1.instance.use_helmet_with_gold_bonus = false;
        SingleGameController_1.instance.gold_bonus_count = 0;
    }
}
