/*
 * Player two's archer in the local duel, the mirror of Player_Aiming_K: aims on the right half of
 * the screen, its arrows belong to "Two", and its special arrows come from
 * Current_Weapon_Player_Two_K and show on Weapons_Slots_K_Two_Player.
 */
using UnityEngine;

public class Player_Two_Aiming_K : Archer_Aiming_K
{
    public static Player_Two_Aiming_K Instance;

    void Awake()
    {
        Instance = this;
    }

    protected override float side { get { return -1f; } }

    protected override string player_name { get { return "Two"; } }

    protected override int CurrentWeaponId()
    {
        return Current_Weapon_Player_Two_K.instance.current_weapon_id;
    }

    protected override void RefreshArrowSlot(int count)
    {
        Weapons_Slots_K_Two_Player.Instance.RefreshArrow(count);
    }
}
