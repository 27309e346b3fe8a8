/*
 * Drives a mage enemy. It triggers an attack animation over and over at random intervals and fires
 * fireballs on a computed ballistic arc toward the player. It can also defend itself with an
 * energy shield or a teleport. Each PlayAttackAnim schedules the next one through StartAttack, so
 * the Invoke chain runs until the player dies or KillEnemy cancels it. Using the shield or
 * teleport cancels the pending attack and schedules a new one. Attack, which aims and fires, is
 * public and is not called here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E_mageAttack : MonoBehaviour
{
    Transform target;
    public Transform fireball_spawn_point;
    public GameObject fireball;
    float angle;
    float power;
    float offset;
    float distance;
    float time_between_shots;

    [Header("Attack")]
    public float minShotDelay;
    public float maxShotDelay;
    public bool make_two_shots;
    bool is_attacking;

    [Header("Arrow_detector")]
    public E_ArrowDetector arrow_detector;

    [Header("Energy_Shield")]
    public bool use_shield;
    public E_EnergyShield e_energy_shield;
    public float shield_life_time;
    public float shield_reload_time;
    bool shield_is_reload;
    public bool shield_is_reflects_arrows;

    [Header("Teleport")]
    public bool use_teleport;
    public float teleport_reload_time;
    bool teleport_is_reload;
    public bool use_continuous_teleport;
    public float continuous_teleport_reload_time;
    public float continuous_teleport_duraction;
    float continuous_teleport_time;
    public GameObject teleport_start_particles;

    [Header("HP")]
    E_hp hp;

    [Header("Staff")]
    public Rigidbody2D staff_rgb;
    public Rigidbody2D L_arm_part_rgb;

    bool is_mage_make_first_attack;

    void Start()
    {
        target = SingleGameController_1.instance.player.transform;
        hp = transform.GetComponent<E_hp>();

        // The detector is told which of the two defences this mage has.
        arrow_detector.SetProtectValues(use_shield, use_teleport);

        e_energy_shield.SetLifeTime(shield_life_time);
        if(shield_is_reflects_arrows)
            e_energy_shield.MakeReflecting();
        // The shield starts out usable.
        ReloadShield();

        teleport_is_reload = true;

        continuous_teleport_time = continuous_teleport_duraction;

        StartAttack();
        // The shield's life time is added after ReloadShield has already run directly, so every
        // later cooldown counts from activation and covers both active time and reload. For
        // example, life 3 and reload 5 gives 8 seconds between activations.
        shield_reload_time += shield_life_time;
    }

    public void StartAttack()
    {
        if (SingleGameController_1.instance.isPlayerDead)
            return;

        // The first attack comes early, after 0.2 to 1 second, with about 30% chance. Otherwise,
        // and for every later attack, the delay is random between minShotDelay and maxShotDelay.
        if (!is_mage_make_first_attack)
        {
            is_mage_make_first_attack = true;
            if (Random.value > 0.7f)
            {
                Invoke("PlayAttackAnim", Random.Range(0.2f, 1f));
            }
            else
            {
                Invoke("PlayAttackAnim", Random.Range(minShotDelay, maxShotDelay));
            }
        }
        else
        {
            Invoke("PlayAttackAnim", Random.Range(minShotDelay, maxShotDelay));
        }
    }

    void PlayAttackAnim()
    {
        if (SingleGameController_1.instance.isPlayerDead)
            return;

        SoundEffects.instance.PlayFireballSound();

        hp.anim.SetTrigger("attack");
        // Scheduling the next attack here keeps the chain going. UseShield cancels it and then
        // reschedules, a completed Teleport reschedules after UseTeleport cancels, and KillEnemy
        // only cancels.
        StartAttack();
        is_attacking = true;

        // is_attacking stays true for one second, which blocks the shield and teleport during the
        // cast.
        Invoke("IsAttackingSetFalse", 1f);
    }

    void IsAttackingSetFalse()
    {
        is_attacking = false;
    }

    public void Attack()
    {
        if (SingleGameController_1.instance.isPlayerDead)
            return;

        FindAngleAndPower();
        LaunchingArrow();
    }

    void FindAngleAndPower()
    {
        float x1 = target.position.x;
        float y1 = target.position.y;
        float x0 = transform.position.x;
        float y0 = transform.position.y;
        // This is the unit vector from the player to the mage, so ang is positive when the mage is
        // higher; for example, a mage 10 units to the side and 10 units above gives 45 degrees.
        Vector2 v = new Vector2(x0 - x1, y0 - y1);
        v.Normalize();
        float ang = Mathf.Asin(v.y) * Mathf.Rad2Deg;
        // The launch angle is random between -40 degrees and 20 degrees below that line; the float
        // second argument selects the float overload of Random.Range.
        angle = Random.Range(-40,ang - 20);
        float dist = x1 - x0;
        // This is the projectile formula with g = 9.81: t is the squared flight time, 2(y0 +
        // dx·tan a − y1)/g, and power = dx / (sqrt(t)·cos a). Here dx = x1 − x0, and its sign sets
        // the horizontal direction; t must be positive for the square root to be real.
        float t = ((y0 + (x1 - x0) * Mathf.Tan(angle * Mathf.Deg2Rad) - y1) * 2) / 9.81f;
        float tt = Mathf.Sqrt(t);
        power = dist / tt / Mathf.Cos(angle * Mathf.Deg2Rad);
    }

    void LaunchingArrow()
    {
        if (hp.isDead)
            return;

        float cos_a = Mathf.Cos(angle * Mathf.Deg2Rad);
        float sin_a = Mathf.Sin(angle * Mathf.Deg2Rad);
        GameObject f_ball = Instantiate(fireball, fireball_spawn_point.position, fireball_spawn_point.rotation);
        // The random offset is added to the stored power, so the changed value is kept until
        // FindAngleAndPower runs again.
        power += GetPowerOffset();
        // The speed components are multiplied by 90 and applied once with AddForce in its default
        // Force mode, so the actual launch speed also depends on the fireball's mass and the
        // physics step.
        Vector2 start_velocity = new Vector2(cos_a * 90 * power, sin_a * 90 * power);
        f_ball.GetComponent<Rigidbody2D>().AddForce(start_velocity);

        if (make_two_shots)
        {
            GameObject f_ball2 = Instantiate(fireball, fireball_spawn_point.position, fireball_spawn_point.rotation);
            // The second fireball gets the same force plus 400 upward, so it flies on a higher
            // arc.
            Vector2 start_velocity2 = new Vector2(start_velocity.x, start_velocity.y + 400);
            f_ball2.GetComponent<Rigidbody2D>().AddForce(start_velocity2);
        }
    }

    float GetPowerOffset()
    {
        float off = 0;
        // Double shots spread more widely: ±2 compared with ±0.5.
        if (make_two_shots)
        {
            off = Random.Range(-2f, 2f);
        }
        else
        {
            off = Random.Range(-0.5f, 0.5f);
        }
        
        return off;
    }

    public void UseShield()
    {
        // The shield cannot start while one is already active, during the one-second attack
        // window, after death, or before its cooldown ends.
        if (e_energy_shield.is_active || hp.isDead || is_attacking || !shield_is_reload )
            return;

        e_energy_shield.Activate();
        shield_is_reload = false;
        // Activating the shield delays the pending attack: the attack is cancelled and a fresh
        // random delay is scheduled.
        CancelInvoke("PlayAttackAnim");
        hp.anim.SetTrigger("activate_shield");
        StartAttack();

        Invoke("ReloadShield", shield_reload_time);
    }

    void ReloadShield()
    {
        shield_is_reload = true;
    }

    public void UseTeleport()
    {
        if (e_energy_shield.is_active || hp.isDead || is_attacking || !teleport_is_reload)
            return;

        CancelInvoke("PlayAttackAnim");
        hp.anim.SetTrigger("activate_teleport");
        Instantiate(teleport_start_particles, new Vector2(transform.position.x + 0.5f, transform.position.y + 2f), transform.rotation);
        // The move itself happens 0.12 seconds later, after the particles and the animation
        // trigger; Teleport checks death and is_attacking again before moving.
        Invoke("Teleport", 0.12f);
    }

    public void Teleport()
    {
        if (hp.isDead || is_attacking)
            return;

        Vector2 new_pos = SpawnPosition.GetTeleportPosForMage(transform.position);
        transform.position = new_pos;

        SoundEffects.instance.PlayTeleportSound();

        // The arrow detector recomputes its positions for the new location.
        arrow_detector.SetStartAndEndPos();
        StartAttack();
        StartReloadTeleport();
    }

    void StartReloadTeleport()
    {
        // In continuous mode the coroutine starts only while the timer is full, which means on the
        // first teleport of a window. During the window teleport_is_reload stays true, so the mage
        // can keep teleporting; when the window ends, it waits continuous_teleport_reload_time.
        if (use_continuous_teleport)
        {
            if (continuous_teleport_time == continuous_teleport_duraction)
            {
                StartCoroutine(ReloadContinuousTeleportCoroutine());
            }
        }
        else
        {
            teleport_is_reload = false;
            Invoke("ReloadTeleport", teleport_reload_time);
        }
    }

    IEnumerator ReloadContinuousTeleportCoroutine()
    {
        while (continuous_teleport_time > 0)
        {
            continuous_teleport_time -= Time.deltaTime;
            yield return null;
        }

        teleport_is_reload = false;
        continuous_teleport_time = continuous_teleport_duraction;
        Invoke("ReloadContinuousTeleport", continuous_teleport_reload_time);
    }

    void ReloadContinuousTeleport()
    {
        teleport_is_reload = true;
    }

    void ReloadTeleport()
    {
        teleport_is_reload = true;
    }

    public void KillEnemy()
    {
        CancelInvoke("PlayAttackAnim");

        // The shield is turned off only if this mage uses shields.
        if (use_shield && e_energy_shield.is_active)
        {
            e_energy_shield.Deactivate();
        }

        Invoke("ReleaseStaff", Random.Range(0.1f,0.2f));
    }

    void ReleaseStaff()
    {
        if (staff_rgb == null)
            return;
        staff_rgb.GetComponent<Transform>().SetParent(null);
        staff_rgb.isKinematic = false;
        // The freed staff takes the left arm segment's velocity, so it keeps moving with the
        // falling body.
        staff_rgb.velocity = L_arm_part_rgb.velocity;
    }
}
