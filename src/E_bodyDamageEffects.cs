/*
 * Caches, on wake, the enemy's E_dead component and every HingeJoint2D found under its main body
 * rigidbody.
 */
using UnityEngine;

public class E_bodyDamageEffects : MonoBehaviour
{
    float birning_time;
    float freezing_time;
    float poisoning_time;
    HingeJoint2D[] hinge_joins;
    E_dead e_dead;
    void Awake()
    {
        e_dead = transform.GetComponent<E_dead>();
        hinge_joins = e_dead.body_rgd.GetComponentsInChildren<HingeJoint2D>();
    }
}
