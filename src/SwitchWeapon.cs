/*
 * Selects this slot's weapon_id and slot_id through CurrentWeapon.instance at start and whenever
 * ChangehWeapon is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchWeapon : MonoBehaviour
{
    public int weapon_id;
    public int slot_id;

    void Start()
    {
        ChangehWeapon();
    }

    public void ChangehWeapon()
    {
        CurrentWeapon.instance.ChangeCurrentWeapon(weapon_id, slot_id);
    }
}
