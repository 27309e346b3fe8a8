/*
 * Handles the bonus target being shot: the arrow that hits it is removed, the bonus goes inactive,
 * and the arrow's owner gets a reward. DropBonus picks arrows about 70% of the time and a shield
 * otherwise. The arrow reward refills that player's count to 10 and picks a weapon id, while the
 * shield reward picks one of three shields by a roll. Player state is reached through the static
 * Instance or instance properties of the aiming, weapon and slot classes, so those objects must
 * exist in the scene.
 */
using DG.Tweening;
using UnityEngine;

public class Bonus_K : MonoBehaviour
{
    [Header("Щиты первого игрока")]
    public GameObject energy_shield_One_Player;
    public GameObject flying_shield_One_Player;
    public GameObject bow_shield_One_Player;
    [Header("Щиты второго игрока")]
    public GameObject energy_shield_Two_Player;
    public GameObject flying_shield_Two_Player;
    public GameObject bow_shield_Two_Player;

    void Start()
    {
        // Instance is assigned in Start, so other scripts can reach this object through it only
        // after Start has run.
        Instance = this;
    }

    public static Bonus_K Instance { get; set; }//Ссылка на экземпляр

    public void OnTriggerEnter2D(Collider2D other) //Если коллайдер зашел в соприкосновение с другим коллайдером
    {
        // Destroy takes effect at the end of the frame, so the next line can still read the
        // arrow's controller to learn who shot.
        Destroy(other.transform.parent.gameObject);//Уничтожение попавшей стрелы
        DropBonus(other.transform.parent.GetComponent<Arrrow_Controller_K>().PlayerName());
        gameObject.SetActive(false);
    }
    public void DropBonus(string player_number)//Генерация бонуса для определенного игрока
    {
        if (Random.value <= 0.7f)//Если случайное число в диапазоне от 0 до 1 не больше 0.7
        {
            DropArrow(player_number);//Каждый игрок получит определенные бонусы
        }
        else
        {
            DropShield(player_number);//Поднятие того или иного щита
        }
    }

    public void DropArrow(string player_number)//Бонус для генерации стрел
    {
        if (player_number == "One")
        {
            foreach (GameObject arrow_one in Player_Aiming_K.Instance.arrowsEffect)
            {
                arrow_one.SetActive(false);
            }
            Player_Aiming_K.Instance.countArrow = 10;//Сколько стрел выдается игроку (в данном случае одному)
            // Random.Range with ints excludes the upper bound, so the id is 1 to 4; the field is
            // set directly, not through ChangeCurrentWeapon.
            Current_Weapon_Player_One_K.instance.current_weapon_id = Random.Range(1, 5);//Выбор оружия
            Weapons_Slots_K_One_Player.Instance.RefreshArrow(Player_Aiming_K.Instance.countArrow);
            Player_Aiming_K.Instance.ArrowEffect();
        }
        else if (player_number == "Two")//Второй игрок
        {
            foreach (GameObject arrow_two in Player_Two_Aiming_K.Instance.arrowsEffect)
            {
                arrow_two.SetActive(false);
            }
            Player_Two_Aiming_K.Instance.countArrow = 10;
            Current_Weapon_Player_Two_K.instance.current_weapon_id = Random.Range(1, 5);
            Weapons_Slots_K_Two_Player.Instance.RefreshArrow(Player_Two_Aiming_K.Instance.countArrow);
            Player_Two_Aiming_K.Instance.ArrowEffect();
        }
    }

    public void DropShield(string player_number)//Бонус щита
    {
        // Yields 0, 1 or 2, one value for each shield kind below.
        var number = Random.Range(0, 3);
        if (player_number == "One")
        {
            if (number == 0)
            {
                energy_shield_One_Player.GetComponent<Energy_Shield_K>().Activate(Energy_Shield_K.life_time);
            }
            else if (number == 1)
            {
                flying_shield_One_Player.SetActive(true);
                // The flying shield stays on for 10 seconds, then this delayed call hides it
                // again.
                DOVirtual.DelayedCall(10, () =>
                {
                    flying_shield_One_Player.SetActive(false);
                });
            }
            else if (number == 2)
            {
                bow_shield_One_Player.GetComponent<Bow_Shield_K>().Activate();
            }
        }
        else if (player_number == "Two")//у второго
        {
            if (number == 0)
            {
                energy_shield_Two_Player.GetComponent<Energy_Shield_K>().Activate(Energy_Shield_K.life_time);
            }
            else if (number == 1)
            {
                flying_shield_Two_Player.SetActive(true);
                DOVirtual.DelayedCall(10, () =>
                {
                    flying_shield_Two_Player.SetActive(false);
                });
            }
            else if (number == 2)
            {
                bow_shield_Two_Player.GetComponent<Bow_Shield_K>().Activate();
            }
        }
    }
}
