/*
 * Player one's archer in the local duel: aims on the left half of the screen, its arrows belong to
 * "One", and its special arrows come from Current_Weapon_Player_One_K and show on
 * Weapons_Slots_K_One_Player. The aiming and shooting live in Archer_Aiming_K.
 */
using UnityEngine;

public class Player_Aiming_K : Archer_Aiming_K
{
    public static Player_Aiming_K Instance;

    void Awake()
    {
        Instance = this;
    }

    protected override float side { get { return 1f; } }

    protected override string player_name { get { return "One"; } }

    protected override int CurrentWeaponId()
    {
        return Current_Weapon_Player_One_K.instance.current_weapon_id;
    }

    protected override void RefreshArrowSlot(int count)
    {
        Weapons_Slots_K_One_Player.Instance.RefreshArrow(count);
    }
}
