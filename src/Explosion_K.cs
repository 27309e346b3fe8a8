/*
 * On spawn it calls TakeExplosionDamage on the E_criticalPoint_K component of every collider
 * within radius 3 tagged Enemy, e_arms, Player or p_arms. It also spawns a particle effect and
 * destroys itself a tenth of a second later.
 */
using UnityEngine;

public class Explosion_K : MonoBehaviour
{
    public GameObject explosion_particle;


    void Start()
    {
        DoDamage();
        Instantiate(explosion_particle, transform.position, transform.rotation);
        Destroy(gameObject, 0.1f);
    }

    void DoDamage()
    {
        // All colliders within 3 world units of the explosion's position.
        Collider2D[] contacts = Physics2D.OverlapCircleAll(transform.position, 3);
        foreach(Collider2D contact in contacts)
        {
            // Enemy and player tags lead to the same call, so any object with one of these four
            // tags must carry E_criticalPoint_K.
            if(contact.tag == "Enemy" || contact.tag == "e_arms")
            {
                contact.GetComponent<E_criticalPoint_K>().TakeExplosionDamage();
            }
            else if (contact.tag == "Player" || contact.tag == "p_arms")
            {
                contact.GetComponent<E_criticalPoint_K>().TakeExplosionDamage();
            }
        }
    }
}
