/*
 * Tracks player one's current weapon id and slot and keeps the matching arrow effect visible, with
 * id 0 meaning no weapon and no effect.
 */
using UnityEngine;

public class Current_Weapon_Player_One_K : MonoBehaviour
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

    public static Current_Weapon_Player_One_K instance { get; set; }

    void Awake()//Сохранение ссылки на экземпляр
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
            // The effect index is id minus one, so arrow_effects needs an entry for every id in
            // use; negative ids fall through both branches and change nothing.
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

    private void SwitchArrowEffects(int effect_id)//"Сменить эффекты стрелы"
    {
        // Compares against the old id, since callers update current_weapon_id afterwards; for
        // example, id 0 while already at 0 gives -1 equal to -1 and returns without touching any
        // effect.
        if (effect_id == current_weapon_id - 1)//Если эффект стрелы "Текущий ID-оружия", то ничего не происходит
        {
            return;
        }

        for (int i = 0; i < arrow_effects.Length; i++)
        {//Выключить эффект стрелы
            arrow_effects[i].SetActive(false);
        }

        if (effect_id == -1)//Если оружия нет, эффект не включается
        {
            return;
        }
        arrow_effects[effect_id].SetActive(true);//Это будет включенным эффектом стрелы
    }
}
