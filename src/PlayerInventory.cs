/*
 * Static inventory shared by all scenes. LoadInventory fills it from PlayerPrefs, and the shop and
 * game scripts read and change it. Each list is indexed by item id and holds an owned flag or a
 * count; each current_*_id picks the item in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInventory
{
    //current player inventory values
    public static int money_count = 0;

    //weapon slots
    public static List<int> weapon_slots = new List<int>();
    /// <summary>
    /// Arrow stock by weapon id; the entries of weapon_slots index into this list.
    /// </summary>
    public static List<int> weapon_counts = new List<int>();

    //helmets
    public static int current_helmet_id = 0;
    public static List<int> helmets = new List<int>();

    public static int current_bow_id = 0;
    public static List<int> bows = new List<int>();

    public static int current_axe_id = 0;
    public static int current_axe_slot2_id = 0;
    public static int current_axe_slot3_id = 0;
    public static List<int> axes = new List<int>();
    public static List<int> axe_count = new List<int>();

    public static int current_spear_id = 0;
    public static List<int> spears = new List<int>();

    public static int current_shield_id = 0;
    public static List<int> shield = new List<int>();

    public static int current_protective_skill = 0;
    public static List<int> protective_skills = new List<int>();
}
