/*
 * Tracks hits on a helmet worn by an enemy or by the player. Each hit plays a sound and removes
 * one point of helmet_hp. At zero or below, the helmet is unparented, made dynamic, knocked away
 * and destroyed after 5 seconds. Helmets of type 1 raise the static OnHit event on every hit that
 * arrives before ReleseHelmet has been called.
 */
using UnityEngine;

public class HelmetController : MonoBehaviour
{
    public delegate void HealAction();
    public static event HealAction OnHit;

    public AudioClip[] impact_sounds;
    public AudioClip knock_down_sound;
    public int helmet_hp;
    bool isDead;
    public bool is_on_player;
    public int helmet_type;//0-firemage, 1-swordsman

    public void TakeHit()
    {
        // After ReleseHelmet, hits only play the impact sound.
        if (isDead)
        {
            if (GlobalVariables.sound)
            {
                AudioSource.PlayClipAtPoint(impact_sounds[Random.Range(0, impact_sounds.Length)], Vector3.zero);
            }
            return;
        }

        helmet_hp -= 1;

        if (helmet_hp <= 0)
        {
            if (GlobalVariables.sound)
            {
                AudioSource.PlayClipAtPoint(knock_down_sound, Vector3.zero);
            }

            transform.SetParent(null);
            GetComponent<Rigidbody2D>().isKinematic = false;
            // The int Random.Range(-1, 1) yields -1 or 0, so the force is applied either at the
            // helmet's x or one unit to its right, where it also adds spin.
            Vector2 new_dir_pos = new Vector2(transform.position.x - Random.Range(-1, 1), transform.position.y);
            // Player helmets fly up and to the left; enemy helmets fly up and to the right.
            if (is_on_player)
            {
                gameObject.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(-400, 400), new_dir_pos);
            }
            else
            {
                gameObject.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(400, 400), new_dir_pos);
            }
            Destroy(gameObject, 5);
        }
        else
        {
            if (GlobalVariables.sound)
            {
                AudioSource.PlayClipAtPoint(impact_sounds[Random.Range(0, impact_sounds.Length)], Vector3.zero);
            }
        }

        if (helmet_type == 1)
        {
            if (OnHit != null)
                OnHit();
        }
    }

    public void ReleseHelmet()
    {
        // Setting isDead stops later hits from reducing helmet_hp or raising OnHit.
        isDead = true;
        transform.SetParent(null);
        GetComponent<Rigidbody2D>().isKinematic = false;
        Destroy(gameObject, 6);
    }
}
