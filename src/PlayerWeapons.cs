/*
 * Runs the in-game weapon bar. At start it hides the three slot buttons, then reveals them from
 * PlayerInventory, filling slots 2 and 3 from the axe selections with their stock. Helmet 17
 * grants 20 bonus arrows, which SaveWeapons subtracts again before writing counts to PlayerPrefs.
 * SpendArrow lowers an axe's stock and switches CurrentWeapon.instance back to slot 0 when it runs
 * out. Each slot's SwitchWeapon gets its weapon_id here.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerWeapons : MonoBehaviour
{
    /// <summary>
    /// Indexed by weapon id; index 0 is the default weapon.
    /// </summary>
    public Sprite[] icons_of_all_weapons;

    [Header("Weapon slots")]
    public GameObject[] weapon_slots;

    public Image[] weapons_slot_img;
    public Text[] arrows_count_text;
    private int weapon_id;

    public RectTransform WeaponsPanel;
    public RectTransform Weapons_slots_canvas;

    /// <summary>
    /// Arrows granted by helmet 17 this game, either 20 or 0; SaveWeapons subtracts it before
    /// saving.
    /// </summary>
    private int bonus_arrow_count;

    public bool player_have_spear;
    public GameObject hand;
    public bool hand_is_active;

    void Start()
    {
        // When the flag is false, the panel and the slot canvas are mirrored horizontally.
        if (!GlobalVariables.player_potision)
        {
            WeaponsPanel.localScale = new Vector3(-1, 1, 1);
            Weapons_slots_canvas.localScale = new Vector3(-1, 1, 1);
        }

        for (int i = 0; i < 3; i++)
        {
            weapon_slots[i].SetActive(false);
        }

        LoadWeaponsFromPlayerInventory();
    }

    public void DisableHend()
    {
        // Stores Hand = 1 so that LoadWeaponsFromPlayerInventory no longer shows the hand.
        PlayerPrefs.SetInt("Hand", 1);
        hand.SetActive(false);
    }

    private void LoadWeaponsFromPlayerInventory()
    {
        bool show_WeaponPanel = false;
        // Any non-negative best score enables the spear and the panel. The hand shows only until
        // DisableHend has stored Hand = 1.
        if (Player_statistics.best_score >= 0)
        {
            player_have_spear = true;
            show_WeaponPanel = true;
            if (PlayerPrefs.GetInt("Hand") == 0)
            {
                hand.SetActive(true);
                hand_is_active = true;
            }
        }
        // The panel is also shown if either arrow slot holds a weapon still in stock.
        for (int i = 1; i < 3; i++)
        {
            if (PlayerInventory.weapon_slots[i] != 0 && PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] > 0)
            {
                show_WeaponPanel = true;
                break;
            }
        }

        // The helmet bonus runs before the early return and activates slots by itself, so it can
        // show slots even when the panel stays hidden.
        if (PlayerInventory.current_helmet_id == 17)
        {
            AddBonusArrowsFromHelmet();
        }

        if (!show_WeaponPanel)
        {
            return;
        }

        weapon_slots[0].SetActive(true);
        weapons_slot_img[0].sprite = icons_of_all_weapons[0];
        weapon_slots[0].GetComponent<SwitchWeapon>().weapon_id = PlayerInventory.weapon_slots[0];

        // Slots 2 and 3 come from the axe selections, not weapon_slots, and their labels show that
        // axe's stock from axe_count.
        if (PlayerInventory.current_axe_slot2_id != 0)
        {
            weapon_slots[1].SetActive(true);
            weapons_slot_img[1].sprite = icons_of_all_weapons[PlayerInventory.current_axe_slot2_id];
            weapon_slots[1].GetComponent<SwitchWeapon>().weapon_id = PlayerInventory.current_axe_slot2_id;
            arrows_count_text[1].text = "" + PlayerInventory.axe_count[PlayerInventory.current_axe_slot2_id];
        }
        Debug.Log("PlayerInventory.current_axe_slot3_id "+ PlayerInventory.current_axe_slot3_id);
        if (PlayerInventory.current_axe_slot3_id != 0)
        {
            weapon_slots[2].SetActive(true);
            weapons_slot_img[2].sprite = icons_of_all_weapons[PlayerInventory.current_axe_slot3_id];
            weapon_slots[2].GetComponent<SwitchWeapon>().weapon_id = PlayerInventory.current_axe_slot3_id;
            arrows_count_text[2].text = "" + PlayerInventory.axe_count[PlayerInventory.current_axe_slot3_id];
        }
    }

    public void AddBonusArrowsFromHelmet()
    {
        // First looks for a slot that already holds weapon 4 with stock and tops it up by 20; for
        // example, weapon_counts[4] = 3 becomes 23.
        for (int i = 1; i < 3; i++)
        {
            if (PlayerInventory.weapon_slots[i] != 0 && PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] > 0 && PlayerInventory.weapon_slots[i] == 4) //is arrow
            {
                PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] += 20;
                arrows_count_text[i].text = "" + PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]];
                bonus_arrow_count = 20;
                return;
            }
        }
        // Otherwise, the first slot that is empty or out of stock becomes weapon 4 with 20 added,
        // and slot 0 is shown as well. If both slots hold other weapons in stock, nothing is added
        // and bonus_arrow_count stays 0.
        for (int i = 1; i < 3; i++)
        {
            if (PlayerInventory.weapon_slots[i] == 0 || (PlayerInventory.weapon_slots[i] != 0 && PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] <= 0))
            {
                PlayerInventory.weapon_slots[i] = 4;
                PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] += 20;
                weapon_slots[i].SetActive(true);
                weapons_slot_img[i].sprite = icons_of_all_weapons[PlayerInventory.weapon_slots[i]];
                weapon_slots[i].GetComponent<SwitchWeapon>().weapon_id = PlayerInventory.weapon_slots[i];
                arrows_count_text[i].text = "" + PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]];
                bonus_arrow_count = 20;
                weapon_slots[0].SetActive(true);
                weapons_slot_img[0].sprite = icons_of_all_weapons[0];
                weapon_slots[0].GetComponent<SwitchWeapon>().weapon_id = PlayerInventory.weapon_slots[0];
                break;
            }
        }
    }

    /// <summary>
    /// Shows slot 0 and adds 20 to the weapon in each of slots 1 and 2. An empty slot first gets a
    /// random weapon id from 1 to 5, because the int overload's upper bound is exclusive.
    /// bonus_arrow_count is left unchanged.
    /// </summary>
    public void AddBonusArrows()
    {
        weapon_slots[0].SetActive(true);
        weapons_slot_img[0].sprite = icons_of_all_weapons[0];
        weapon_slots[0].GetComponent<SwitchWeapon>().weapon_id = PlayerInventory.weapon_slots[0];
        for (int i = 1; i < 3; i++)
        {
            if (PlayerInventory.weapon_slots[i] != 0)
            {
                PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] += 20;
                weapon_slots[i].SetActive(true);
                weapons_slot_img[i].sprite = icons_of_all_weapons[PlayerInventory.weapon_slots[i]];
                weapon_slots[i].GetComponent<SwitchWeapon>().weapon_id = PlayerInventory.weapon_slots[i];
                arrows_count_text[i].text = "" + PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]];
            }
            else
            {
                PlayerInventory.weapon_slots[i] = Random.RandomRange(1, 6);
                PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] += 20;
                weapon_slots[i].SetActive(true);
                weapons_slot_img[i].sprite = icons_of_all_weapons[PlayerInventory.weapon_slots[i]];
                weapon_slots[i].GetComponent<SwitchWeapon>().weapon_id = PlayerInventory.weapon_slots[i];
                arrows_count_text[i].text = "" + PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]];
            }
        }
    }

    public void SpendArrow(int axe_id)
    {
        // Slot 0 is the default weapon and uses no stock.
        if (CurrentWeapon.instance.current_weapon_slot == 0)
        {
            return;
        }
        else
        {
            // The count stops at 0, but the active slot's label still refreshes.
            if (PlayerInventory.axe_count[axe_id] > 0)
            {
                Debug.Log(axe_id);
                PlayerInventory.axe_count[axe_id] = PlayerInventory.axe_count[axe_id] - 1;
            }
           
            arrows_count_text[CurrentWeapon.instance.current_weapon_slot].text = "" + PlayerInventory.axe_count[axe_id];

            // At 0, the player is switched back to weapon 0 in slot 0.
            if (PlayerInventory.axe_count[axe_id] <= 0)
            {
                CurrentWeapon.instance.ChangeCurrentWeapon(0, 0);
            }
        }
    }

    /// <summary>
    /// Writes the arrow counts of slots 1 and 2 and then every axe count to PlayerPrefs.
    /// </summary>
    public void SaveWeapons()
    {
        for (int i = 1; i < 3; i++)
        {
            if (PlayerInventory.current_helmet_id == 17 && PlayerInventory.weapon_slots[i] == 4)
            {
                // Removes the helmet bonus before saving. For example, a count of 15 gives -5, so
                // 0 is saved and the slot is emptied in memory.
                PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] = PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] - bonus_arrow_count;
                if(PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] < 0)
                {
                    PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] = 0;
                    PlayerPrefs.SetInt("weapon_count_" + PlayerInventory.weapon_slots[i], 0);
                    PlayerInventory.weapon_slots[i] = 0;
                }
                PlayerPrefs.SetInt("weapon_count_" + PlayerInventory.weapon_slots[i], PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]]);
            }
            else
            {
                PlayerPrefs.SetInt("weapon_count_" + PlayerInventory.weapon_slots[i], PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]]);
            }
        }
        // Saves every axe count, indexed by axe id.
        for (int i = 0; i < PlayerInventory.axe_count.Count; i++)
        {
            PlayerPrefs.SetInt("axe_count_" + i, PlayerInventory.axe_count[i]);
        }
    }
}
