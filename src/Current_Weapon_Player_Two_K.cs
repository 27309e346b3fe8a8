/*
 * Mirrors player one's weapon tracker for player two: it holds the current weapon id and slot and
 * switches which arrow effect is shown, with id 0 clearing everything.
 */
using UnityEngine;

public class Current_Weapon_Player_Two_K : MonoBehaviour
{
    [Header("Weapon parameters")]
    public float fire_damage_per_second;
    public float fire_damage_duration;
    public float freezing_duration;
    public float poison_damage_per_second;
    public float poison_damage_duration;

    [Header("Current Weapon ID")]
    public int current_weapon_id;
    public int current_weapon_slot;

    [Header("Arrow effects")]
    public GameObject[] arrow_effects;

    public static Current_Weapon_Player_Two_K instance { get; set; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        current_weapon_id = 0;
    }

    public void ChangeCurrentWeapon(int id)
    {
        if (id > 0)
        {
            // The effect index is id minus one, so id 3 shows arrow_effects[2]; negative ids are
            // ignored.
            SwitchArrowEffects(id - 1);
            current_weapon_id = id;
        }
        else if (id == 0)
        {
            SwitchArrowEffects(id - 1);
            current_weapon_id = 0;
            current_weapon_slot = 0;
        }
    }

    private void SwitchArrowEffects(int effect_id)
    {
        // Returns early when the requested effect already matches the stored id, because this runs
        // before current_weapon_id is updated.
        if (effect_id == current_weapon_id - 1)
        {
            return;
        }

        for (int i = 0; i < arrow_effects.Length; i++)
        {
            arrow_effects[i].SetActive(false);
        }

        if (effect_id == -1)
        {
            return;
        }
        arrow_effects[effect_id].SetActive(true);
    }
}
