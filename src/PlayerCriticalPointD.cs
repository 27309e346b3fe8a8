/*
 * Acts as a hittable body part that forwards damage to a shared PlayerHPD, scaled by
 * damage_multiplier. It plays the impact sound chosen by sound_type and spawns blood parented to
 * the part, so the blood moves with it.
 */
using UnityEngine;

public class PlayerCriticalPointD : MonoBehaviour
{

    public PlayerHPD hp;
    public float damage_multiplier;
    public int sound_type;

    public GameObject[] blood_particles;

    // Use this for initialization
    void Start()
    {

    }

    public void TakeHit(Transform blade, float arrow_z, float damage)
    {
        hp.TakeDamage(damage_multiplier * damage);
        hp.PlayImpactSound(sound_type);
        SpawnBlood(blade.position, arrow_z);
    }

    /// <summary>
    /// The point overload ignores damage_multiplier and always deals 20.
    /// </summary>
    public void TakeHit(Vector2 point, float arrow_z)
    {
        hp.TakeDamage(20f);
        hp.PlayImpactSound(sound_type);
        SpawnBlood(point, arrow_z);
    }

    private void SpawnBlood(Vector2 point, float arrow_z)
    {
        GameObject blood = Instantiate(blood_particles[Random.Range(0, blood_particles.Length)], point, transform.rotation);
        // The blood's x rotation comes from arrow_z, replacing the rotation it was spawned with.
        blood.transform.rotation = Quaternion.Euler(new Vector3(arrow_z, -90f, 0f));
        blood.transform.SetParent(transform);
    }

    public void TakeExplosionDamage()
    {
        hp.TakeExplosionDamage();
        Invoke("TearBodyPart", Random.Range(0.05f, 0.1f));
    }

    /// <summary>
    /// Half the time, a part that has a hinge breaks off and is unparented.
    /// </summary>
    private void TearBodyPart()
    {
        if (Random.value > 0.5f && GetComponent<HingeJoint2D>() != null)
        {
            GetComponent<HingeJoint2D>().enabled = false;
            transform.parent = null;
        }
    }

}
