/*
 * Keeps the bonus target recurring: every 30 to 44 seconds it reactivates the bonus and sends it
 * across the field from one side to the other at height 4, then schedules the next round.
 */
using DG.Tweening;
using UnityEngine;

public class Bonus_Spawn_Controller_K : MonoBehaviour
{
    public GameObject Bonus;
    void Start()
    {
        ActivateBonus();
    }
    void Update()
    {

    }
    //Активация бонуса. После определенного времени или перезарядки
    private void ActivateBonus()
    {
        // ChangePosition and OnComplete fire together when the delay ends; OnComplete starts a new
        // delay, so the cycle repeats for as long as this object lives.
        DOVirtual.DelayedCall(Random.Range(30, 45), ChangePosition, false).SetLink(gameObject).OnComplete(() => //"Перезарядка" 30-45 секунд
        {
            ActivateBonus();
        });
    }
    // После определенного времени, бонус изменяет позицию 
    private void ChangePosition()
    {
        Bonus.SetActive(true);//если перезапуск прошел, то бонус снова активен на игровом поле
        if (Random.value < 0.5f)//случайное число от 0 до 1
        {
            Bonus.transform.position = new Vector2(-26, 4);
            Bonus.transform.DOMoveX(26, 10).OnComplete(() =>
            {
                // Guards against the bonus having been destroyed during the 10 second move.
                if (Bonus)
                {
                    Bonus.SetActive(false);
                }
            });
        }
        else
        {
            Bonus.transform.position = new Vector2(26, 4);
            Bonus.transform.DOMoveX(-26, 10).OnComplete(() =>
            {
                if (Bonus)
                {
                    Bonus.SetActive(false);
                }
            });
        }
    }
}
