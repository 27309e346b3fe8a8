/*
 * A timed shield that absorbs the opposing player's arrows. Activate scales it up, refills
 * current_hp from hp, and schedules Deactivate after the given life. Each enemy arrow that hits is
 * destroyed, spawns an impact effect and a burst angled toward the hit point, and, while the
 * shield is active, costs one point of current_hp until the shield collapses early.
 */
using UnityEngine;
using DG.Tweening;

public class Energy_Shield_K : MonoBehaviour
{ 
    public const float life_time = 5f;
    public int hp;
    public int current_hp;
    public bool is_active;
    public ParticleSystem EffectOnCollision;
    public ParticleSystem collition_effect;
    public AudioClip[] impact_sounds;
    public string PlayerName;
    Tween deactivation;


    void Start()
    {
        

    }

    #region MyCode
    public void Activate(float life = life_time)
    {
        current_hp = hp;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBounce);
        is_active = true;

        // Killing the earlier timer stops a stale Deactivate from cutting short a shield that has
        // just been reactivated.
        if (deactivation != null) deactivation.Kill();
        // Passing false makes the delay follow Time.timeScale, so slow motion or a pause stretches
        // the shield's lifetime.
        deactivation = DOVirtual.DelayedCall(life, () => { Deactivate(); }, false);
    }

    public void Deactivate()
    {
        is_active = false;
        // The pending timer is not killed here, so it still fires later and just scales the shield
        // to zero again.
        transform.DOScale(0f, 0.3f).SetEase(Ease.InBack);
    }
    #endregion

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log(other.transform.parent.GetComponent<Arrrow_Controller_K>().PlayerName());
        if (other.transform.parent.GetComponent<Arrrow_Controller_K>().PlayerName() == "Two" && PlayerName == "One")
        {
            CollideWithArrow(other);
            GetAngle(other.transform.position);
            return;
        }
        if (other.transform.parent.GetComponent<Arrrow_Controller_K>().PlayerName() == "One" && PlayerName == "Two")
        {
            CollideWithArrow(other);
            GetAngle(other.transform.position);
            return;
        }

    }
    private void CollideWithArrow(Collider2D other)
    {
        if (GlobalVariables.sound)

            AudioSource.PlayClipAtPoint(impact_sounds[Random.Range(0, impact_sounds.Length)], Vector3.zero);
        Instantiate(collition_effect, other.transform.position, other.transform.rotation);
        Destroy(other.transform.parent.gameObject);


        // Arrows are destroyed even while the shield is inactive; only an active shield loses hp.
        // With hp 3, for example, the third hit brings current_hp to 0 and deactivates it.
        if (!is_active) { return; }

        current_hp--;

        if (current_hp <= 0)
        {
            Deactivate();
        }
    }

     void GetAngle(Vector3 target)
    {
        // The hit point is moved into shield-local space and its angle measured from local right,
        // then negated when the point lies above. startRotation takes radians, so a hit straight
        // above gives 90, then -90 degrees, about -1.571 rad.
        Vector3 dir = transform.InverseTransformPoint(target);
        float angle = Vector3.Angle(dir, Vector3.right);
        if (dir.y > 0) { angle *= -1; }
        EffectOnCollision.startRotation = angle * Mathf.Deg2Rad;
        Instantiate(EffectOnCollision, transform.position, EffectOnCollision.transform.rotation, transform);
    }
    void LifeTimeOver()
    {
        Deactivate();
    }
}
