/*
 * Stops arrows from the opposing player. When an arrow whose controller reports the other player's
 * name enters the trigger, the ball spawns an impact effect, plays a sound if sound is on, and
 * destroys the arrow. The sprite flashes fully opaque for 0.2 seconds, then drops back to partial
 * alpha.
 */
using UnityEngine;

public class Energy_Ball_K : MonoBehaviour
{
    public ParticleSystem collition_effect;
    public AudioClip[] impact_sounds;
    private SpriteRenderer spr;
    public string PlayerName;
    private void Start()
    {
        spr = GetComponent<SpriteRenderer>();

        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The colliding object is expected to have a parent carrying Arrrow_Controller_K; arrows
        // from the ball's own player pass through unchanged.
        if (other.transform.parent.GetComponent<Arrrow_Controller_K>().PlayerName() == "Two" && PlayerName == "One")
        {
            CollideWithArrow(other);
            return;
        }
        if (other.transform.parent.GetComponent<Arrrow_Controller_K>().PlayerName() == "One" && PlayerName == "Two")
        {
            CollideWithArrow(other);
            return;
        }
    }

    private void CollideWithArrow(Collider2D other)
    {
        Instantiate(collition_effect, other.transform.position, other.transform.rotation);
        spr.color = new Color32(255, 255, 255, 255);
        Destroy(other.transform.parent.gameObject);
        // Test sets alpha back to 168 of 255, ending the flash.
        Invoke("Test", 0.2f);
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(impact_sounds[Random.Range(0, impact_sounds.Length)], Vector3.zero);
    }

    void Test()
    {
        spr.color = new Color32(255, 255, 255, 168);
    }
}
