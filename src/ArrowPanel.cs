/*
 * Runs the shop's arrow panel. On start it fills weapon slots 1 and 2 and the six arrow count
 * labels from PlayerInventory's static lists, which must already be loaded. Buy spends money, adds
 * five arrows, refreshes the coin label through ShopInventoryPanel.instance and saves the count to
 * PlayerPrefs. It then tries to equip the bought arrow in a free slot. Slot 0 is set to the first
 * icon at start, and equipping only fills slots 1 and 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowPanel : MonoBehaviour
{
    [Header("Weapon slots")]
    public Sprite[] icons_of_all_weapons;

    public Sprite empty_slot_img;
    public Image[] weapons_slots_icons;
    public GameObject[] delete_buttons;

    [Header("Arrow panel")]
    public int[] arrows_cost;
    public Text[] arrows_count_text;

    [Header("Sounds")]
    public AudioClip buy_sound;
    public AudioClip button_click_sound;

    void Start()
    {
        LoadWeaponSlots();
        LoadArrowPanel();
    }

    private void LoadWeaponSlots()
    {
        // Slot 0 holds the default weapon, so its icon is not read from the saved slots.
        weapons_slots_icons[0].sprite = icons_of_all_weapons[0];
        for (int i = 1; i < 3; i++)
        {
            // A slot is shown only if it names a weapon that is still in stock. For example, slot
            // 1 = 3 with weapon_counts[3] = 0 is cleared, and weapon_slots[1] is reset to 0 in
            // memory only.
            if (PlayerInventory.weapon_slots[i] != 0 && PlayerInventory.weapon_counts[PlayerInventory.weapon_slots[i]] > 0)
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

    private void LoadArrowPanel()
    {
        for (int i = 0; i < 6; i++)
        {
            // Label i shows weapon id i + 1, because id 0 is the default weapon, which has no
            // count; label 0 shows weapon_counts[1].
            arrows_count_text[i].text = "x " + (PlayerInventory.weapon_counts[i + 1]);
        }
    }

    /// <summary>
    /// id is a weapon id whose label is arrows_count_text[id - 1]. When money is short, the
    /// purchase is ignored without feedback.
    /// </summary>
    public void Buy(int id)
    {
        if (PlayerInventory.money_count >= arrows_cost[id])
        {
            BuyArrow(id);
        }
    }

    private void BuyArrow(int id)
    {
        //sound
        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(buy_sound, Vector3.zero);
        }

        // Money is not checked again here, so callers must go through Buy.
        PlayerInventory.money_count -= arrows_cost[id];
        // Each purchase adds a pack of five.
        PlayerInventory.weapon_counts[id] += 5;

        arrows_count_text[id - 1].text = "x " + (PlayerInventory.weapon_counts[id]);

        // Refreshes the coin label and saves the new money total.
        ShopInventoryPanel.instance.UpdateInventory();

        PlayerPrefs.SetInt("weapon_count_" + id, PlayerInventory.weapon_counts[id]);

        // Slots the arrow only if it is not already equipped and a slot is free.
        EquipArrow(id);
    }

    /// <summary>
    /// Puts the weapon into the first empty slot of 1 and 2 and saves it under
    /// weapon_slots_&lt;slot&gt;. It does nothing if none is owned, the weapon is already slotted
    /// or both slots are full. For example, slots [0, 3, 0] with id 5 put 5 into slot 2.
    /// </summary>
    public void EquipArrow(int id)
    {
        //если у нас нет такого оружия ничего не делать
        if (PlayerInventory.weapon_counts[id] <= 0)
        {
            return;
        }

        //если оно уже стоит, ничего не делать
        for (int i = 1; i < 3; i++)
        {
            if (PlayerInventory.weapon_slots[i] == id)
            {
                return;
            }
        }

        bool empty_slot = false;
        int empty_slot_id = 0;
        //если есть свободный слот, поставить оружие в слот
        for (int i = 1; i < 3; i++)
        {
            if (PlayerInventory.weapon_slots[i] == 0)
            {
                empty_slot = true;
                empty_slot_id = i;
                break;
            }
        }
        //если нет слота, ничего не делать
        if (!empty_slot)
        {
            return;
        }
        //ставим оружие с запасом в слот
        weapons_slots_icons[empty_slot_id].sprite = icons_of_all_weapons[id];
        delete_buttons[empty_slot_id].SetActive(true);
        PlayerInventory.weapon_slots[empty_slot_id] = id;

        PlayerPrefs.SetInt("weapon_slots_" + empty_slot_id, id);

        if (GlobalVariables.sound) AudioSource.PlayClipAtPoint(button_click_sound, Vector3.zero);
    }

    /// <summary>
    /// Clears the slot in the UI, in memory and in PlayerPrefs. An already empty slot is left as it
    /// is, and no sound plays.
    /// </summary>
    public void UnEquipArrow(int slot_id)
    {
        if (PlayerInventory.weapon_slots[slot_id] == 0)
        {
            return;
        }
        weapons_slots_icons[slot_id].sprite = empty_slot_img;
        delete_buttons[slot_id].SetActive(false);
        PlayerInventory.weapon_slots[slot_id] = 0;

        PlayerPrefs.SetInt("weapon_slots_" + slot_id, 0);
    }
}
