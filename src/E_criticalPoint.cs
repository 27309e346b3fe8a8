/*
 * Routes hits, explosions and status effects that land on one body part to the enemy's shared
 * E_hp, scaling normal damage by a per-part multiplier. The explosion entry points also schedule,
 * after a short random delay, the part's detachment: its hinge joint is disabled and the part is
 * unparented. Status calls are forwarded only when the enemy is not already in the matching state.
 */
using UnityEngine;

public class E_criticalPoint : MonoBehaviour
{
    public E_hp hp;
    public float damage_multiplier;

    public void Test()
    {
        if (hp.isDead)
            return;

        hp.Test();
    }

    public void TakeHit(Transform blade, float arrow_z, int damage_type, float damage)//damage_type 0-nothing, 1-fire, 2-freeze, 3-poison
    {
        // Type 6 ignores the multiplier and deals exactly the current hp, so TakeDamage drops hp
        // to 0 and takes its death path. Every other type is scaled: for example, 10 damage on a
        // part with multiplier 2 deals 20.
        if (damage_type == 6)
        {
            damage = hp.hp;
        }
        else
        {
            damage *= damage_multiplier;
        }        
        hp.TakeDamage(transform, blade, arrow_z, damage, damage_type);                    
    }

    public void TakeExplosionDamage()
    {
        // The tear is scheduled even when the enemy is already dead, so a corpse can still lose
        // parts.
        Invoke("TearBodyPart", Random.Range(0.05f, 0.1f));
        if (!hp.isDead)
        {            
            hp.TakeExplosionDamage();
        }

    }

    void TearBodyPart()
    {
        // About half of these calls leave the part attached.
        if (Random.value > 0.5f)
        {
            if (GetComponent<HingeJoint2D>() != null)
            {
                GetComponent<HingeJoint2D>().enabled = false;
                transform.parent = null;
            }
        }
    }

    public void TakeExplosionDamage2()
    {
        // Unlike TearBodyPart, this variant always detaches the part when a hinge exists.
        Invoke("TearBodyPart2", Random.Range(0.05f, 0.1f));
        if (!hp.isDead)
        {
            hp.TakeExplosionDamage();
        }

    }

    void TearBodyPart2()
    {
        if (GetComponent<HingeJoint2D>() != null)
        {
            GetComponent<HingeJoint2D>().enabled = false;
            transform.parent = null;
        }
    }

    public void TakeExplosionDamageToArms()
    {
        Invoke("TearBodyPart", Random.Range(0.05f, 0.1f));        
    }

    public void BurnEnemy()
    {
        if (hp.current_state == E_hp.states.on_fire)
            return;

        hp.InstantlyBurnEnemy();
    }

    public void FreezeEnemy()
    {
        if (hp.current_state == E_hp.states.frozen)
            return;

        hp.InstantlyFreezeEnemy();
    }

    public void PoisonEnemy()
    {
        // Returns without effect while the enemy is frozen. E_hp.PoisonEnemy itself also returns
        // when the enemy is dead or already poisoned.
        if (hp.current_state == E_hp.states.frozen)
            return;

        hp.PoisonEnemy();
    }
}
