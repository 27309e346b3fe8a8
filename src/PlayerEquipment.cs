/*
 * Dresses the player from the PlayerInventory selections. Awake loads the selected helmet prefab
 * from Resources and keeps its prefab position. Start attaches the helmet to the head, sets the
 * bow sprite, arms axe 0 and instantiates the shield. Bonuses tied to specific helmet ids are then
 * pushed into SingleGameController_1.instance when it exists. The static instance lets other
 * scripts call SpawnShield, SpawnSpear or RemoveHelmet later.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class PlayerEquipment : MonoBehaviour
{
    /// <summary>
    /// The helmet prefab's own position, reused as its local offset under the head.
    /// </summary>
    Vector3 player_helmet_coords;
    public static PlayerEquipment instance { get; private set; }
    public GameObject player_helmet;
    public GameObject snow;
    public GameObject winter;

    public Transform player_head;

    [Header("Bows")]
    public Sprite[] bows;
    public SpriteRenderer player_bow_spr_rnd;

    [Header("Spears")]
    public Sprite[] spears;
    public SpriteRenderer player_spear_spr_rnd;
    public Sprite[] spears_blade;
    public SpriteRenderer player_spears_blade_spr_rnd;

    [Header("Shield")]
    private GameObject shield;

    public PlayerHPD player_hp;
    public PlayerAimingSpear player_aiming_spear;

    public int detectPlayerId;

    void Awake()
    {
        if (PlayerInventory.current_helmet_id != 0)
        {
            // Helmet id 0 means no helmet, so no prefab is loaded for it.
            player_helmet = Resources.Load<GameObject>("Prefabs/Helmets/Helmet_" + PlayerInventory.current_helmet_id);
            player_helmet_coords = player_helmet.transform.position;
        }

        instance = this;
    }

    void Start()
    {
        if (PlayerInventory.current_helmet_id != 0)
        {
            SpawnHat();
        }

        SpawnBow();
        // The default argument arms axe 0 here, not current_axe_id.
        SpawnAxe();
        SpawnShield();

        AddEquipmentBonus();
    }

    private void SpawnHat()
    {
        PutHatOnHead();
    }
    private void PutHatOnHead()
    {
        // Spawned off screen under player_head, then moved into place in local space.
        var helmet_item = Instantiate(player_helmet, new Vector2(-20, -20), transform.rotation, player_head);
        helmet_item.transform.localPosition = player_helmet_coords;
        helmet_item.GetComponent<HelmetController>().is_on_player = true;
        // Gives the HP component a reference to the worn helmet.
        player_hp.helmet = helmet_item.GetComponent<HelmetController>();
        // Tags the helmet with this player's id for DetectPlayer.
        helmet_item.GetComponent<DetectPlayer>().IdPlayer = detectPlayerId;
    }

    public void SpawnBow()
    {
        player_bow_spr_rnd.sprite = bows[PlayerInventory.current_bow_id];
    }

    public void SpawnSpear()
    {
        player_aiming_spear.spear_bullet = Resources.Load<GameObject>("Prefabs/Spears/spear_" + PlayerInventory.current_spear_id);
        player_spear_spr_rnd.sprite = spears[PlayerInventory.current_spear_id];
        player_spears_blade_spr_rnd.sprite = spears_blade[PlayerInventory.current_spear_id];
    }

    public void SpawnAxe(int id = 0)
    {
        // The axe prefab replaces spear_bullet, while the visible sprites still come from the
        // spears arrays at the same index, so id must be valid for spears and spears_blade too.
        player_aiming_spear.spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/axe_" + id);
        player_spear_spr_rnd.sprite = spears[id];
        player_spears_blade_spr_rnd.sprite = spears_blade[id];
    }

    public void SpawnShield()
    {
        // Destroys any previous shield, so repeated calls replace it rather than stack copies.
        if(shield)
        {
            Destroy(shield);
        }
        shield = Instantiate(Resources.Load<GameObject>("Prefabs/Shield/shield_" + PlayerInventory.current_shield_id));
        shield.transform.parent = player_aiming_spear.shieldController.transform;
        // Fixed offset relative to the shield controller.
        shield.transform.localPosition = new Vector3(-2.33f, -0.17f, 0);
        shield.transform.localRotation = Quaternion.identity;
        shield.GetComponent<DetectPlayer>().IdPlayer = detectPlayerId;
    }

    private void AddEquipmentBonus()
    {
        // With no SingleGameController_1 in the scene, no bonus is applied.
        if (SingleGameController_1.instance != null)
        {
            SingleGameController_1.instance.is_helmet_on_player = PlayerInventory.current_helmet_id != 0;

            // Helmet 16 turns on the gold bonus with a count of 1.
            if (PlayerInventory.current_helmet_id == 16)
            {
                SingleGameController_1.instance.use_helmet_with_gold_bonus = true;
                SingleGameController_1.instance.gold_bonus_count = 1;
            }

            // Helmets 10, 20, 21 and 22 add 2 health.
            if (PlayerInventory.current_helmet_id == 10 || PlayerInventory.current_helmet_id == 20 || PlayerInventory.current_helmet_id == 21 || PlayerInventory.current_helmet_id == 22)
            {
                SingleGameController_1.instance.player.GetComponent<PlayerHPD>().AddHealth(2);
            }

            // Helmet 35 creates one snow object; any other helmet destroys an existing one.
            if(PlayerInventory.current_helmet_id == 35)
            {
                if(!winter)
                {
                    winter = Instantiate(snow);
                }
            }
            else if(winter)
            {
                Destroy(winter);
            }
        }
    }

    /// <summary>
    /// Clears only the controller's helmet flags and gold bonus; the helmet object is not destroyed
    /// here, and SingleGameController_1.instance must exist.
    /// </summary>
    public void RemoveHelmet()
    {
        SingleGameController_1.instance.is_helmet_on_player = false;
        SingleGameController_1.instance.use_helmet_with_gold_bonus = false;
        SingleGameController_1.instance.gold_bonus_count = 0;
    }
}
