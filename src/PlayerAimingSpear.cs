/*
 * Drives a spear thrower from a drag gesture. RotateAimingBlog clamps the drag and derives power
 * and aim, and Rotating turns the head and body and cocks the throwing arm in proportion to power.
 * LaunchSpear only starts the throw animation and blocks further aiming. LaunchSimpleSpear does
 * the spawn, choosing the power spear if the hold timers have armed it, and ShowSpear later
 * restores the held spear and the permission to throw. Power spears exist only for spear ids of 10
 * and up and are loaded in Init.
 */
using System;
using DG.Tweening;
using UnityEngine;

public partial class PlayerAimingSpear : MonoBehaviour
{
    Vector2 fingerVector, previous_fingerVector, vDistance, directionVector, force;
    //aiming  
    
    public Transform r_arm_part;     // right arm parts
    public Transform head;           // head
    public Transform body;
    public Transform r_arm_rotate;
    
    public bool isAiming;
    
    //angle
    private float k;

    public GameObject arrow;

    public GameObject spear;
    public GameObject spear_bullet;
    private GameObject spearInstance;

    public bool is_Dead;
    public bool spear_is_active;
    public float angle;
    private float power;

    //offset
    private float distance;
    private float offset;

    private float D;
    private float deg;
    private float required_angle;

    //sound
    public AudioClip[] lunching_arrow_sound;

    //animations
    public Animator anim;
    public AnimationClip spear_throw_anim;

    /// <summary>
    /// LaunchSpear clears this and ShowSpear sets it again. While it is false, aiming and launching
    /// are ignored.
    /// </summary>
    private bool can_throw_spear;

    [Header("Power arrow")]
    public GameObject power_bullet;
    public GameObject shield;
    public GameObject shieldController;
    public float base_arrow_holding_time;
    public float second_base_arrow_holding_time;
    private float current_arrow_holding_time;
    private float second_current_arrow_holding_time;
    private bool power_arrow_activated;
    private ParticleSystem power_arrow_effect;
    private ParticleSystem power_arrow_activate_effect;
    public AudioClip power_arrow_sound;

    public int anglez;

    public void Init()
    {
        can_throw_spear = true;
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
        LoadPowerArrowEffect();
    }

    private void Update()
    {
    }

    public void RotateAimingBlog(Vector2 pos1, Vector2 pos2)
    {
        if (!can_throw_spear)
            return;

        fingerVector = pos1 - pos2;
        if (previous_fingerVector == fingerVector)
            return;
        fingerVector.Normalize();
        // Power uses 142 per unit of drag clamped to 6, so it ranges from 0 to 852. Moving runs
        // before the threshold check, so distance follows even short drags, but the pose and aim
        // tip change only at power 71 or more.
        vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
        power = vDistance.magnitude * 142f;
        Moving(pos1, pos2);

        if (power < 71) return;
        Rotating(pos2);
        previous_fingerVector = fingerVector;
    }


    private void Moving(Vector2 pos1, Vector2 pos2)
    {
        distance = Vector2.Distance(pos1, pos2);
        if (distance > 6f)
            distance = 6f;
    }


    private void Rotating(Vector2 pos2)
    {
        angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg;

        if (angle > 65)
        {
            angle = 65;
        }
        else if (angle < -60)
        {
            angle = -60;
        }
        //голова крутится куда надо
        if (angle < 25 && angle > -25)
        {
            head.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        else if (angle >= 25)
        {
            head.rotation = Quaternion.AngleAxis(25, Vector3.forward);
        }
        else
        {
            head.rotation = Quaternion.AngleAxis(-25, Vector3.forward);
        }
        // The body turns with the full clamped angle, while the head stops at ±25.
        if (angle > 65)
        {
            body.rotation = Quaternion.AngleAxis(65, Vector3.forward);
        }
        else if (angle < -60)
        {
            body.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        else body.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        // The arm cocks back by power/10 degrees: 7.1 at the threshold and 85.2 at a full drag.
        r_arm_rotate.localEulerAngles = new Vector3(0,0, power/10f);
        directionVector =
            new Vector2(Mathf.Cos(angle * 0.01745329f), Mathf.Sin(angle * 0.01745329f));
        AimTips.instance.ShowAimingTip(pos2, distance, directionVector, arrow.transform.position);
    }


    public void LaunchSpear()
    {
        if (power < 71 || !can_throw_spear) return;
        // DOTween returns the arm to 0 over 0.03 seconds as the animator trigger fires. The power
        // effect is stopped here, before the spawn, and only if a power shot is armed.
        r_arm_rotate.DOLocalRotate(new Vector3(0, 0, 0), 0.03f);
        anim.SetTrigger("throw_spear");
        can_throw_spear = false;
        DeactivatePowerEffects();
    }

    private void ReleaseSpearAfterDeath()
    {
        spear.transform.SetParent(null);
        spear.GetComponent<Rigidbody2D>().isKinematic = false;
        // The dropped spear carries r_arm_rotate's current velocity.
        spear.GetComponent<Rigidbody2D>().velocity = r_arm_rotate.GetComponent<Rigidbody2D>().velocity;
    }


    public void LaunchSimpleSpear()
    {
        if (power_arrow_activated)
        {
            LaunchPowerArrow();
            return;
        }

        spear.SetActive(false);

        // The impulse is directionVector·m·power, which is 142·m² per unit of direction, for
        // example 5112 at a full 6-unit drag. The AxeController on the spawned spear gets player
        // 1.
        spearInstance = Instantiate(spear_bullet, spear.transform.position, spear.transform.rotation);

        force = directionVector * vDistance.magnitude * power;
        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);
        spearInstance.GetComponentInChildren<AxeController>().player = 1;
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[UnityEngine.Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        Player_statistics.arrows_count++;
        // The held spear reappears, and throwing is allowed again, 0.1 seconds before the throw
        // clip ends.
        Invoke("ShowSpear",spear_throw_anim.length-0.1f);
        GameInventoryPanel.instance.SpendArrow(CurrentWeapon.instance.current_weapon_id);
        // This reset runs unconditionally, unlike DeactivatePowerArrow, which does nothing unless
        // a power shot is armed.
        DeactivatePowerArrow2();
    }

    private void ShowSpear()
    {
        spear.SetActive(true);
        can_throw_spear = true;
    }

    public void KillPlayer()
    {
        is_Dead = true;
        CancelInvoke("FindAngleAndPower");
        CancelInvoke("LaunchingArrow");

        // Only the spear is released, after a random 0.1 to 0.3 second delay. The arms and body
        // keep their pose.
        Invoke("ReleaseSpearAfterDeath", UnityEngine.Random.Range(0.1f, 0.3f));
    }

    private void LaunchPowerArrow()
    {
        spear.SetActive(false);
        // The power spear spawns at the arrow transform, where the activation effect is also
        // parented, not at the held spear.
        spearInstance = Instantiate(power_bullet, arrow.transform.position, arrow.transform.rotation);

        force = directionVector * vDistance.magnitude * power;
        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);
        spearInstance.GetComponentInChildren<AxeController>().player = 1;

        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(power_arrow_sound, Vector3.zero);

        Player_statistics.arrows_count++;
        DeactivatePowerArrow();
        Invoke("ShowSpear", spear_throw_anim.length - 0.1f);
    }

    public void PowerArrorTimer()
    {
        if (power_arrow_activated)
            return;
        // Arming needs spear id 10 or more, the same test that gates loading power_bullet and the
        // effect.
        if (PlayerInventory.current_spear_id < 10)
            return;
        // Two countdowns run in turn, each reduced by the frame time per call, before
        // SetPowerArrow arms the shot.
        if (current_arrow_holding_time > 0)
        {
            current_arrow_holding_time -= Time.deltaTime;
        }
        else
        {
            StartPowerArrow();
        }
    }

    private void StartPowerArrow()
    {
        if (second_current_arrow_holding_time > 0)
        {
            second_current_arrow_holding_time -= Time.deltaTime;
        }
        else
        {
            SetPowerArrow();
        }
    }

    private void SetPowerArrow()
    {
        power_arrow_activated = true;
        if (!power_arrow_activate_effect.isPlaying)
            power_arrow_activate_effect.Play();
    }

    private void DeactivatePowerArrow()
    {
        if (!power_arrow_activated)
            return;
        power_arrow_activated = false;
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
    }


    private void DeactivatePowerArrow2()
    {
        power_arrow_activated = false;
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
    }

    private void DeactivatePowerEffects()
    {
        if (!power_arrow_activated)
            return;
        power_arrow_activate_effect.Stop();
    }

    private void LoadPowerArrowEffect()
    {
        if (PlayerInventory.current_spear_id < 10)
            return;
        // The prefab and effect paths end in the spear id, while the sound path has a fixed
        // suffix.
        power_bullet = Resources.Load<GameObject>("Prefabs/Spears/PowerSpears/p_spear_" + PlayerInventory.current_spear_id);
        power_arrow_activate_effect = Instantiate(Resources.Load<ParticleSystem>("Prefabs/Spears/Effects/PAAE_"
            + PlayerInventory.current_spear_id), arrow.transform);
        power_arrow_activate_effect.transform.localPosition = Vector2.zero;
        power_arrow_sound = Resources.Load<AudioClip>("Prefabs/PowerArrowEffects/Sounds/PAS_" + 1);
    }
}
