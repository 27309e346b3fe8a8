/*
 * Loads the saved player state from PlayerPrefs into PlayerInventory's static fields when the
 * scene starts, then initializes statistics and floating text. Each list is cleared and refilled
 * with a fixed number of entries indexed by item id, so other scripts can index them directly. A
 * missing key reads as 0. Before reading, item 0 of helmets, bows, axes, shields and spears is
 * written as 1, so the default item always reads as owned.
 */
using UnityEngine;

public class LoadInventory : MonoBehaviour
{
    public bool DeleteAllPlayerPrefs;

    void Start()
    {
        // Keeps the screen from dimming or locking while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LoadPlayerGoods();
        Player_statistics.Initialize();
        FloatingTextController.Initialize();
    }

    private void LoadPlayerGoods()
    {
        // Every visit of the menu loads the lists anew rather than appending to them.
        foreach (var list in new[] { PlayerInventory.weapon_slots, PlayerInventory.weapon_counts, PlayerInventory.helmets, PlayerInventory.bows, PlayerInventory.axes, PlayerInventory.axe_count, PlayerInventory.shield, PlayerInventory.spears, PlayerInventory.protective_skills })
            list.Clear();
        PlayerInventory.money_count = PlayerPrefs.GetInt("money_count");

        //weapon slots
        for (int i = 0; i < 3; i++)
        {
            // Index 0 is the default weapon; indices 1 and 2 hold equipped arrow ids, where 0
            // means empty.
            PlayerInventory.weapon_slots.Add(PlayerPrefs.GetInt("weapon_slots_" + i));
        }

        //weapon count
        for (int i = 0; i < 7; i++)
        {
            // Seven counts indexed by weapon id 0–6, which matches ArrowPanel's six labels offset
            // by one.
            PlayerInventory.weapon_counts.Add(PlayerPrefs.GetInt("weapon_count_" + i));
        }

        PlayerInventory.current_helmet_id = PlayerPrefs.GetInt("current_helmet_id");
        // Marks default helmet 0 as owned, so helmets[0] reads 1 even on a fresh save.
        PlayerPrefs.SetInt("helmet_0", 1);
        for (int i = 0; i < 36; i++)
        {
            PlayerInventory.helmets.Add(PlayerPrefs.GetInt("helmet_" + i));
        }

        PlayerInventory.current_bow_id = PlayerPrefs.GetInt("current_bow_id");
        PlayerPrefs.SetInt("bow_0", 1);
        for (int i = 0; i < 11; i++)
        {
            PlayerInventory.bows.Add(PlayerPrefs.GetInt("bow_" + i));
        }

        //axe
        PlayerInventory.current_axe_id = PlayerPrefs.GetInt("current_axe_id");
        PlayerInventory.current_axe_slot2_id = PlayerPrefs.GetInt("current_axe_slot2_id");
        PlayerInventory.current_axe_slot3_id = PlayerPrefs.GetInt("current_axe_slot3_id");
        Debug.Log("PlayerPrefs.GetInt   " + PlayerPrefs.GetInt("current_axe_id"));
        Debug.Log("PlayerPrefs.GetInt current_axe_slot2_id  " + PlayerPrefs.GetInt("current_axe_slot2_id"));
        Debug.Log("PlayerPrefs.GetIntcurrent_axe_slot3_id   " + PlayerPrefs.GetInt("current_axe_slot3_id"));
        PlayerPrefs.SetInt("axe_0", 1);
        // Resets the default axe's stock to 0 on every load.
        PlayerPrefs.SetInt("axe_count_0", 0);
        for (int i = 0; i < 6; i++)
        {
            PlayerInventory.axes.Add(PlayerPrefs.GetInt("axe_" + i));
            PlayerInventory.axe_count.Add(PlayerPrefs.GetInt("axe_count_" + i));
        }

        PlayerInventory.current_shield_id = PlayerPrefs.GetInt("current_shield_id");
        PlayerPrefs.SetInt("shield_0", 1);
        for (int i = 0; i < 16; i++)
        {
            PlayerInventory.shield.Add(PlayerPrefs.GetInt("shield_" + i));
        }

        PlayerInventory.current_spear_id = PlayerPrefs.GetInt("current_spear_id");
        PlayerPrefs.SetInt("spear_0", 1);
        for (int i = 0; i < 12; i++)
        {
            PlayerInventory.spears.Add(PlayerPrefs.GetInt("spear_" + i));
        }

        // A missing key is stored as -1 rather than 0, so that skill id 0 is not mistaken for a
        // choice that was never saved.
        if (!PlayerPrefs.HasKey("current_protective_skill"))
        {
            PlayerPrefs.SetInt("current_protective_skill", -1);
        }
        
        PlayerInventory.current_protective_skill = PlayerPrefs.GetInt("current_protective_skill");
        // Six skill entries, indexed by skill id.
        for (int i = 0; i < 6; i++)
        {
            PlayerInventory.protective_skills.Add(PlayerPrefs.GetInt("protective_skill_" + i));
        }
    }
}
