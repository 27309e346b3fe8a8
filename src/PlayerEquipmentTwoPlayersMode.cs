/*
 * Equips a player in local two-player mode from the stored inventory ids. Awake loads the helmet
 * prefab and its offset. Start then places the helmet, sets the axe bullet prefab and sprite,
 * attaches the shield and applies helmet bonuses to SingleGameController_1 when it exists. Axe and
 * shield setup goes to player_aiming_one if it is set, otherwise to player_aiming_two. So when
 * both are set, only player one's component gets them.
 */
using UnityEngine;

public partial class PlayerEquipmentTwoPlayersMode : MonoBehaviour
{
    Vector3 player_helmet_coords;
    public static PlayerEquipmentTwoPlayersMode instance { get; private set; }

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
    public AimingVikingsPlayerOne player_aiming_one;
    public AimingVikingsPlayerTwo player_aiming_two;

    public int detectPlayerId;


    void Awake ()
    {
        // Helmet id 0 means no helmet, so player_helmet stays unset and Start skips the helmet.
        if (PlayerInventory.current_helmet_id != 0) {
            player_helmet = Resources.Load<GameObject> ("Prefabs/Helmets/Helmet_" + PlayerInventory.current_helmet_id);
            // The prefab's own position is later used as the helmet's local offset under
            // player_head.
            player_helmet_coords = player_helmet.transform.position;
        }
        instance = this;
    }
		
    void Start() 
    {
        if (PlayerInventory.current_helmet_id != 0) {
            SpawnHat ();
        }
        SpawnAxe ();
        SpawnShield ();
        AddEquipmentBonus ();
    }

    void SpawnHat ()
    {
        PutHatOnHead ();
    }

    void PutHatOnHead ()
    {
        // Needs player_helmet loaded by Awake, which happens only for a nonzero helmet id.
        GameObject helmet = Instantiate (player_helmet, new Vector2(-20f, -20f), transform.rotation, player_head);
        helmet.transform.localPosition = player_helmet_coords;
        helmet.GetComponent<HelmetController>().is_on_player = true;
        player_hp.helmet = helmet.GetComponent<HelmetController>();
        helmet.GetComponent<DetectPlayer>().IdPlayer = detectPlayerId;
    }

    public void SpawnAxe ()
    {
        if (player_aiming_one) {
            player_aiming_one.spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/axe_" + PlayerInventory.current_axe_id);
        }
        else if (player_aiming_two) {
            player_aiming_two.spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/axe_" + PlayerInventory.current_axe_id);
        }

        // The axe id indexes axes directly, so axes needs an entry for every axe id in use; for
        // example, id 3 needs at least four sprites.
        player_axe_spr_rnd.sprite = axes[PlayerInventory.current_axe_id];
    }

    public void SpawnShield ()
    {
        if (shield) {
            Destroy (shield);
        }
        // Instantiate
        shield = Instantiate (Resources.Load<GameObject> ("Prefabs/Shield/shield_" + PlayerInventory.current_shield_id));
        // Put on player
        if (player_aiming_one) {
            shield.transform.parent = player_aiming_one.shieldController.transform;
            shield.transform.localPosition = new Vector3 (-2.33f, -0.17f, 0);
        }
        else if (player_aiming_two) {
            shield.transform.parent = player_aiming_two.shieldController.transform;
            shield.transform.localPosition = new Vector3 (-2.33f, -0.17f, 0);
        }
        // Reverse
        shield.GetComponent<Shield_Controller_Viking>().sizeShield.x *= -1;
        shield.transform.localRotation = Quaternion.identity;
        shield.GetComponent<DetectPlayer>().IdPlayer = detectPlayerId;
    }

    void AddEquipmentBonus ()
    {
        if (SingleGameController_1.instance != null) {
            // The helmet flag is set from the id on every call, so id 0 clears it.
            SingleGameController_1.instance.is_helmet_on_player = PlayerInventory.current_helmet_id != 0;

            // Helmet 16 turns on the gold bonus with a count of 1.
            if (PlayerInventory.current_helmet_id == 16) {
                SingleGameController_1.instance.use_helmet_with_gold_bonus = true;
                SingleGameController_1.instance.gold_bonus_count = 1;
            }
            if(PlayerInventory.current_helmet_id == 10 ||
                PlayerInventory.current_helmet_id == 20 ||
                PlayerInventory.current_helmet_id == 21 ||
                PlayerInventory.current_helmet_id == 22)
            {
                // These four helmet ids add 2 health to the player held by SingleGameController_1.
                SingleGameController_1.instance.player.GetComponent<PlayerHPD> ().AddHealth (2);
            }
            // Without a snow prefab, no winter effect is created or removed.
            if (snow != null) {
                if (PlayerInventory.current_helmet_id == 35 )
                {

                    if (!winter)
                    {
                        winter = Instantiate(snow);
                    }
                }
                else
                {
                    if (winter)
                    {
                        Destroy(winter);
                    }
                }
            }
        }
    }

    public void RemoveHelmet ()
    {
        // Clears the helmet flag and gold bonus that AddEquipmentBonus set.
        SingleGameController_1.instance.is_helmet_on_player = false;
        SingleGameController_1.instance.use_helmet_with_gold_bonus = false;
        SingleGameController_1.instance.gold_bonus_count = 0;
    }
}
