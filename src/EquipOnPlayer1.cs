/*
 * Dresses player one from the static selections in PlayerInventory. At start it loads the chosen
 * helmet prefab from Resources, parents a copy under the head, and sets the bow sprite; it can
 * also set the protective skill icon and rebuild the weapon slot icons. Inventory ids index
 * straight into the sprite arrays, so those arrays must cover every id stored there.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class EquipOnPlayer1 : MonoBehaviour
{
    Vector3 player_helmet_coords;
    #region Hat Variables
    [Header("Helmets")]
    public GameObject player_helmet;
    public Transform player_head;
    GameObject current_hat;
    #endregion

    #region Bow Variables
    [Header("Bows")]
    public Sprite[] bows;
    public SpriteRenderer player_bow_spr_rnd;
    #endregion

    [Header("Skills")]
    public Image current_skill;
    public Sprite[] skill_sprites;

    [Header("Weapon slots")]
    public Sprite[] icons_of_all_weapons;
    public Sprite empty_slot_img;
    public Image[] weapons_slots_icons;
    public GameObject[] delete_buttons;

    void Start()
    {
        SpawnHat();
        SpawnBow();
    }

    #region Hat funtions
    public void SpawnHat()
    {
        // The stored helmet id is shifted up by one so that -1 becomes 0, meaning no helmet, in
        // which case any worn hat is removed.
        PutHatOnHead(PlayerInventory.current_helmet_id + 1);

    }

    void PutHatOnHead(int hat_id)
    {
        if(hat_id == 0)
        {
            if(current_hat != null)
            {
                Destroy(current_hat);
            }
            return;
        }
        else { hat_id--; }

        if (current_hat != null)
        {
            Destroy(current_hat);
        }
        // The path uses the stored id as is; for example, id 2 loads "Prefabs/Helmets/Helmet_2".
        player_helmet = Resources.Load<GameObject>("Prefabs/Helmets/Helmet_" + PlayerInventory.current_helmet_id);
        // The prefab's own position is reused as the local offset on the head.
        player_helmet_coords = player_helmet.transform.position;
        // The world spawn position is overwritten right after by the local placement and zeroed
        // local rotation.
        current_hat = Instantiate(player_helmet, new Vector2(-20, -20), transform.rotation, player_head);
        current_hat.transform.localPosition = player_helmet_coords;
        current_hat.transform.localRotation = Quaternion.Euler(0, 0, 0);
        current_hat.GetComponent<HelmetController>().is_on_player = true;
    }
    #endregion

    #region Bow functions
    public void SpawnBow()
    {
        player_bow_spr_rnd.sprite = bows[PlayerInventory.current_bow_id];
    }

    #endregion

    #region Skill Functions
    public void EquipSkill()
    {
        // -1 means no skill is chosen, and the icon is left as it was.
        if (PlayerInventory.current_protective_skill == -1)
        {
            Debug.Log("no skill");
            return;
        }
        current_skill.sprite = skill_sprites[PlayerInventory.current_protective_skill];
    }
    #endregion

    #region Weapon Slots Functions
    void LoadWeaponSlots()
    {
        // Slot 0 always shows the first weapon icon; only slots 1 and 2 come from the inventory.
        weapons_slots_icons[0].sprite = icons_of_all_weapons[0];

        for(int i = 1; i < 3; i++)
        {
            // A slot keeps its weapon only if one is assigned and its count is above zero.
            // Otherwise the slot shows the empty image, hides its delete button, and is reset to 0
            // in the inventory.
            if(PlayerInventory.weapon_slots[i] != 0 && PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] > 0)
            {
                
                weapons_slots_icons[i].sprite = icons_of_all_weapons[PlayerInventory.weapon_slots[i]];
                delete_buttons[i].SetActive(true);
            }
            else
            {
                weapons_slots_icons[i].sprite = empty_slot_img;
                delete_buttons[i].SetActive(false);
                PlayerInventory.weapon_slots[i] = 0;
            }
        }
    }
    #endregion
}
