/*
 * Dresses the player model from PlayerInventory: helmet prefab, skill icon, axe, bow and spear
 * sprites, weapon-slot icons and shield. Start loads the saved helmet, skill, axe, weapon slots
 * and shield, and the shop panels later call SpawnAxe, SpawnBow or SpawnHat to redraw after a
 * change. Prefabs are loaded from Resources by id, and sprite arrays are indexed by the same ids.
 * SpawnAxe and SpawnSpear both set the projectile on player_aiming_spear_0, so whichever runs last
 * decides what is thrown.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipOnPlayer : MonoBehaviour
{
    [Header("Helmets")]
    public GameObject player_helmet;
    [Header("Helmets")]
    public GameObject snow, winter;

    //Точка спавна на голове игрока
    public Transform player_head;

    /// <summary>
    /// Holds the helmet instance on the head, so it can be destroyed before another helmet is put
    /// on.
    /// </summary>
    GameObject current_hat;

    [Header("Bows")]
    public Sprite[] bows;
    public SpriteRenderer player_bow_spr_rnd;

    [Header("Axe")]
    public Sprite[] axes;
    public SpriteRenderer player_axe_spr_rnd;

    [Header("Spears")]
    public Sprite[] spears;
    public SpriteRenderer player_spear_spr_rnd;

    public Sprite[] spears_blade;
    public SpriteRenderer player_spears_blade_spr_rnd;

    [Header("Skills")]
    public Image current_skill;
    public Sprite[] skill_sprites;

    [Header("Weapon slots")]
    public Sprite[] icons_of_all_weapons;
    public Sprite empty_slot_img;
    public Image[] weapons_slots_icons;
    public GameObject[] delete_buttons;

    /// <summary>
    /// Holds the shield instance, so SpawnShield can remove the old one before making a new one.
    /// </summary>
    GameObject shield;

    public PlayerAimingSpear player_aiming_spear_0;

    void Start()
    {
        //Load Helmet
        if (PlayerInventory.current_helmet_id != 0)
        { 
            SpawnHat();
        }

        //LoadSkill
        EquipSkill();

        //Load Axe
        SpawnAxe();

        //LoadWeaponSlots
        LoadWeaponSlots();

        //Load Shield
        SpawnShield();
    }

    public void SpawnHat()
    {
        //Helmet
        PutHatOnHead(PlayerInventory.current_helmet_id);
    }

    public void SpawnShield()
    {
        // Destroys the old shield first, so respawning never leaves two shields on the controller.
        if (shield)
            Destroy(shield);

        // The prefab path is built from current_shield_id; an id with no matching prefab makes
        // Resources.Load return null, and Instantiate then throws.
        shield = Instantiate(Resources.Load<GameObject>("Prefabs/Shield/shield_" + PlayerInventory.current_shield_id));
        shield.transform.parent = player_aiming_spear_0.shieldController.transform;
        shield.transform.localPosition = new Vector3(0f,0f,0f);
        shield.transform.localRotation = Quaternion.identity;
    }

    void PutHatOnHead(int hat_id)
    {
        // Runs before the early return, so taking the helmet off (id 0) also removes the extra
        // snow object.
        AddEquipmentBonus();

        if (hat_id == 0)
        {
            if (current_hat != null)
                Destroy(current_hat);

            return;
        }

        hat_id -= 1;

        if (current_hat != null)
            Destroy(current_hat);

        //Грузим хедгиар
        player_helmet = Resources.Load<GameObject>("Prefabs/Helmets/Helmet_" + PlayerInventory.current_helmet_id);

        // Сохраняем позицию
        Vector2 pos = player_helmet.transform.position;

        //Создаем шляпу
        current_hat = Instantiate(player_helmet, new Vector2(-20, -20), transform.rotation);
        // The position stored in the prefab is applied as a local offset under player_head, not as
        // a world position.
        current_hat.transform.parent = player_head;

        //Возвращаем сохраненную позицию
        current_hat.transform.localPosition = pos;

        //Allign hat
        current_hat.transform.localRotation = Quaternion.Euler(0, 0, 0f);

        //Сообщаме шлему, что он на игроке и не нужно ничего анимировать
        current_hat.GetComponent<HelmetController>().is_on_player = true;
    }


    //Equip bow on player's prefab
    public void SpawnBow()
    {
        // Checks the helmet bonus on each bow change too, which keeps the snow object in step with
        // the helmet id.
        AddEquipmentBonus();
        player_bow_spr_rnd.sprite = bows[PlayerInventory.current_bow_id];
    }

    //Equip axe on player's prefab
    public void SpawnAxe()
    {
        // Replaces the projectile on the aiming component with the axe prefab for current_axe_id;
        // axes[] must have an entry for that id.
        player_aiming_spear_0.spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/axe_" + PlayerInventory.current_axe_id);
        player_axe_spr_rnd.sprite = axes[PlayerInventory.current_axe_id];
    }

    //Equip spear on player's prefab
    public void SpawnSpear()
    {
        // Writes the same spear_bullet field as SpawnAxe, so this overrides any axe set earlier.
        player_aiming_spear_0.spear_bullet = Resources.Load<GameObject>("Prefabs/Spears/spear_" + PlayerInventory.current_spear_id);
        player_spear_spr_rnd.sprite = spears[PlayerInventory.current_spear_id];
        player_spears_blade_spr_rnd.sprite = spears_blade[PlayerInventory.current_spear_id];
    }

    public void EquipSkill()
    {
        // -1 means no protective skill; the icon keeps its current sprite.
        if(PlayerInventory.current_protective_skill == -1)
        {
            return;
        }
        current_skill.sprite = skill_sprites[PlayerInventory.current_protective_skill];
    }

    void LoadWeaponSlots()
    {
        //Загружаем нож как первое оружие
        weapons_slots_icons[0].sprite = icons_of_all_weapons[0];

        // Only slots 1 and 2 are checked; slot 0 is fixed to the first weapon icon.
        for (int i = 1; i < 3; i++)
        {
            // A slot counts as filled only with a non-zero weapon id that still has a positive
            // count; for example, id 3 with a count of 0 is shown as empty.
            if (PlayerInventory.weapon_slots[i] != 0 && PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] > 0)
            {
                weapons_slots_icons[i].sprite = icons_of_all_weapons[PlayerInventory.weapon_slots[i]];

                delete_buttons[i].SetActive(true);
            }
            else
            {
                weapons_slots_icons[i].sprite = empty_slot_img;
                delete_buttons[i].SetActive(false);
                // Writes the empty state back to PlayerInventory, so a slot whose weapon ran out
                // stays empty afterwards.
                PlayerInventory.weapon_slots[i] = 0;
            }
        }
    }

    void AddEquipmentBonus()
    {
        // Only helmet id 35 keeps the snow instance; the check for an existing instance makes sure
        // repeated calls never create a second one.
        if (PlayerInventory.current_helmet_id == 35)
        {
            if (!winter)
            { 
                winter = Instantiate(snow);
            }   
        } else if (winter)
        {
            Destroy(winter);
        }
    }
}
