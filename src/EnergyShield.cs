/*
 * The player's energy shield skill. Activate grows it in and keeps it up for life_time seconds;
 * meanwhile each enemy arrow (tag "e_arrow") that flies into it is stopped with sparks and a
 * metal sound: destroyed, or, once MakeReflecting was called, sent back the way it came.
 * When it goes down it tells PlayerSkills, which starts the reload.
 */
using DG.Tweening;
using UnityEngine;

public class EnergyShield : MonoBehaviour
{
    public float life_time;
    public bool is_active;
    public PlayerSkills player_skills;

    bool is_reflecting;

    public void Activate()
    {
        is_active = true;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBounce);

        DOVirtual.DelayedCall(life_time, Deactivate, false);
    }

    public void Deactivate()
    {
        is_active = false;
        transform.DOScale(0f, 0.3f).SetEase(Ease.InBack);
        Deactivated();
    }

    protected virtual void Deactivated()
    {
        player_skills.EnergyShieldDeactivated();
    }

    public void MakeReflecting()
    {
        is_reflecting = true;
    }

    // Tag of the projectiles this shield stops.
    protected virtual string ArrowTag()
    {
        return "e_arrow";
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!is_active || other.tag != ArrowTag())
            return;

        Rigidbody2D arrow_rgb = other.attachedRigidbody;
        Effects.instance.SpawnSparks(other.transform.position);
        SoundEffects.instance.PlayMetalImpactSounds();

        if (is_reflecting)
        {
            //  Back along its own path; as an e_arrow it hurts whoever stands there
            arrow_rgb.velocity = -arrow_rgb.velocity;
            other.tag = "e_arrow";
            arrow_rgb.tag = "e_arrow";
        }
        else
        {
            Destroy(arrow_rgb.gameObject);
        }
    }
}
