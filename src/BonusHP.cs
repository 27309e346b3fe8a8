/*
 * A heart pickup (tag "bonusHP") in the single-player game. When the player's arrow hits it, it
 * plays the bonus sound, raises OnHit (PlayerHPD heals the player to full) and disappears.
 */
using UnityEngine;

public class BonusHP : MonoBehaviour
{
    public static event HelmetController.HealAction OnHit;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag != "Arrow")
            return;

        SoundEffects.instance.PlayBonusHPSound();
        if (OnHit != null)
            OnHit();
        Destroy(gameObject);
    }
}
