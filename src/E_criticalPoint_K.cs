/*
 * A hit zone on a body that forwards arrow hits, explosions and poison to the shared E_HP_K,
 * passing its own transform and damage value; explosions can also tear the part off.
 */
using UnityEngine;

public class E_criticalPoint_K : MonoBehaviour //Критическая точка
{
    public E_HP_K hp; //здоровье
    public float damage; //переменная для урона

    public void TakeHit(Transform blade, float arrow_z, int damage_type) //ф-ия попадания, на какую часть попала и какое ранение
    {
        hp.TakeDamage(transform, blade, arrow_z, damage, damage_type);
    }

    public void TakeExplosionDamage()//ф-ия получения урона от взрыва
    {
        hp.TakeExplosionDamage();
        Invoke("TearBodyPart", Random.Range(0.05f, 0.1f));//отрыв части тела с небольшой задержкой
    }

    private void TearBodyPart()
    {
        // Tearing needs a HingeJoint2D; disabling it and clearing the parent lets the part fall
        // free.
        if (Random.value > 0.5f && GetComponent<HingeJoint2D>() != null)//с вероятностью 50% часть тела отрывается
        {
            GetComponent<HingeJoint2D>().enabled = false;
            transform.parent = null;
        }
    }

    public void TakeExplosionDamageToArms()//ф-ия взрыва от урона наносимая в конечности
    {
        // Limbs only risk tearing; unlike TakeExplosionDamage, no health damage is dealt.
        Invoke("TearBodyPart", Random.Range(0.05f, 0.1f));
    }

    public void PoisonEnemy()//ф-ия нанесения отравления
    {
        hp.PoisonEnemy();
    }
}
