/*
 * Drives a 2D archer rig from a drag gesture and fires projectiles. RotateAimingBlog turns the two
 * drag points into a clamped drag length, a power value and an aim angle. Moving then pulls the
 * right arm part and bowstring back, and Rotating turns the head, arms and bow and shows the
 * aiming tip. LunchArrow spawns either ordinary or power projectiles along the last direction and
 * force, then resets the power state. PowerArrorTimer counts two hold timers down by frame time to
 * arm the power shot, and KillPlayer hands the arm, bow and arrow to physics. Init must run first,
 * since it sets the bowstring, the ratio k and the power effect.
 */
using System;
using DG.Tweening;
using UnityEngine;

public partial class PlayerAimingBow : MonoBehaviour
{
    /// <summary>
    /// fingerVector is the normalized drag direction, vDistance is the drag clamped to length 6,
    /// directionVector is the unit vector of the clamped angle, and force is the last impulse given
    /// to a spawned projectile.
    /// </summary>
    Vector2 fingerVector, previous_fingerVector, vDistance, directionVector, force;
    //aiming  
    public Transform R_arm;          //right arm nodes
    public Transform L_arm;

    public Transform R_arm_part;     // right arm parts
    public Transform L_arm_part;

    public Transform head;           // head
    public Transform bow;
    public Transform bow_point;

    public bool isAiming;
    public SpriteRenderer R_arm_spr_rnd;
    public LineRenderer bowstring;

    //angle
    private float k;

    public GameObject arrow;
    public GameObject[] bullets;
    private GameObject bulletInstance;

    public bool is_Dead;
    public bool arrow_is_active;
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




    [Header("Power arrow")]
    public GameObject[] power_bullets;
    public float base_arrow_holding_time;
    public float second_base_arrow_holding_time;
    /// <summary>
    /// Init and DeactivatePowerArrow reset these countdowns to the base values. PowerArrorTimer
    /// runs the first one down to zero, then StartPowerArrow runs the second, and only after that
    /// is the power shot armed.
    /// </summary>
    private float current_arrow_holding_time;
    private float second_current_arrow_holding_time;
    private bool power_arrow_activated;
    private ParticleSystem power_arrow_effect;
    private ParticleSystem power_arrow_activate_effect;
    public AudioClip power_arrow_sound;

    public void Init()
    {
        // The line has three points: the top, the middle (the nock that is pulled back) and the
        // bottom of the string.
        bowstring.SetVertexCount(3);
        bowstring.sortingOrder = 3;
        bowstring.SetPosition(0, new Vector3(-0.4f, 1.38f, 0));
        bowstring.SetPosition(1, new Vector3(-0.4f, -0.1f, 0));
        bowstring.SetPosition(2, new Vector3(-0.4f, -1.38f, 0));
        // k compares the horizontal world distance between the two arm nodes with the distance
        // between L_arm and bow_point, read once here. Rotating uses it to solve the left arm
        // angle. If L_arm and bow_point share an x, the division gives infinity.
        float dlina_krajnego_zvena = Mathf.Abs(R_arm.transform.position.x - L_arm.transform.position.x);
        float dlina_sredinnogo_zvena = Mathf.Abs(L_arm.transform.position.x - bow_point.transform.position.x);
        k = dlina_krajnego_zvena / dlina_sredinnogo_zvena;
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
        LoadPowerArrowEffect();
    }


    public void RotateAimingBlog(Vector2 pos1, Vector2 pos2)
    {
        fingerVector = pos1 - pos2;
        if (previous_fingerVector == fingerVector)
            return;
        fingerVector.Normalize();
        vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
        // Power is the clamped drag length times 142, so it ranges from 0 to 852. Below 71, which
        // is a drag shorter than 0.5 units, the call stops before any pose change, and the held
        // arrow only appears once that threshold is crossed.
        power = vDistance.magnitude * 142f;
        if (power < 71) return;
        if (!arrow_is_active)
        {
            arrow_is_active = true;
            arrow.SetActive(true);
        }
        // Moving runs before Rotating because Rotating passes the updated distance to the aiming
        // tip.
        Moving(pos1, pos2);
        Rotating(pos2);
        previous_fingerVector = fingerVector;
    }


    private void Moving(Vector2 pos1, Vector2 pos2)
    {
        distance = Vector2.Distance(pos1, pos2);
        if (distance > 6f)
            distance = 6f;
        // The base offset puts R_arm_part at bow_point's height in R_arm's local space plus a
        // constant. The draw then adds a quarter of the drag, so a full 6-unit drag adds 1.5.
        offset = R_arm.InverseTransformPoint(bow_point.position).y + 1.607f;

        R_arm_part.localPosition = new Vector2(0, offset + distance / 4);


        // Once the pulled part rises past 0.029 locally, the right arm sprite is hidden. It is
        // shown again at smaller pulls.
        if (R_arm_part.localPosition.y > 0.029f)
        {
            R_arm_spr_rnd.enabled = false;
        }
        else
        {
            R_arm_spr_rnd.enabled = true;

        }
        // The string's middle point moves back by a quarter of the drag: at distance 6 its x goes
        // from -0.4 to -1.9.
        bowstring.SetPosition(1, new Vector3(-0.4f - distance / 4, -0.1f, 0));
    }


    private void Rotating(Vector2 pos2)
    {
        // The aim angle is clamped to [-60, 65] degrees. The head follows it only within ±25 and
        // holds at the limit beyond that.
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
        // The right arm points along the aim with a 90 degree offset. The left arm comes from D =
        // k·sin(angle) and deg = asin(D). At angle 0, D and deg are 0, required_angle is 270, the
        // left arm is set to -270 and the bow's local z is -90. Asin only gives a number while |D|
        // ≤ 1.
        R_arm.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
        D = k * Mathf.Sin(angle * 0.01745329f);
        deg = Mathf.Asin(D) * Mathf.Rad2Deg;
        required_angle = 180 - deg - angle;
        required_angle = required_angle + 90;
        L_arm.rotation = Quaternion.AngleAxis(-required_angle, Vector3.forward);
        bow.localRotation = Quaternion.Euler(new Vector3(0, 0, -(90 + deg)));
        // The direction is built from the clamped angle, so it differs from fingerVector when the
        // drag lies outside [-60, 65].
        directionVector =
            new Vector2(Mathf.Cos(angle * 0.01745329f), Mathf.Sin(angle * 0.01745329f));
        AimTips.instance.ShowAimingTip(pos2,distance,directionVector,arrow.transform.position);
    }


    public void LunchArrow()
    {
        // A release with power under 71 spawns nothing. Otherwise the string midpoint snaps back,
        // the held arrow is hidden, and the power flag picks the launch path.
        if (power < 71) return;
        bowstring.SetPosition(1, new Vector3(-0.4f, -0.1f, 0));
        arrow.SetActive(false);
        arrow_is_active = false;
        if (!power_arrow_activated)
        {
            LaunchSimpleArrow();
        }
        else
        {
            LaunchPowerArrow();
        }
    }

    public void ResetBowString()
    {
        bowstring.SetPosition(0, new Vector3(-0.4f, 1.38f, 0));
        bowstring.SetPosition(1, new Vector3(-0.4f, 0.1f, 0));
        bowstring.SetPosition(2, new Vector3(-0.4f, -1.38f, 0));
    }

    private void Reset_R_arm_part()
    {
        float offset = R_arm.InverseTransformPoint(bow_point.position).y + 1.607f;

        R_arm_part.localPosition = new Vector2(0,offset);
        R_arm_spr_rnd.enabled = true;
    }

    public void KillPlayer()
    {
        is_Dead = true;
        CancelInvoke("FindAngleAndPower");
        CancelInvoke("LaunchingArrow");

        // The right arm part becomes a physics body on its hinge. The string and arm are reset
        // before the bow and arrow drop after independent random delays of 0.1 to 0.3 seconds.
        R_arm_part.GetComponent<Rigidbody2D>().isKinematic = false;
        R_arm_part.GetComponent<HingeJoint2D>().enabled = true;
        ResetBowString();
        R_arm_part.localPosition = new Vector2(0,-0.76f);
        R_arm_spr_rnd.enabled = true;
        Invoke("ReleaseBowAfterDeath",UnityEngine.Random.Range(0.1f,0.3f));
        Invoke("ReleaseArrowAfterDeath",UnityEngine.Random.Range(0.1f,0.3f));
    }

    private void ReleaseBowAfterDeath()
    {
        // Unparenting lets the bow fall freely, carrying the left arm part's current velocity.
        bow.transform.SetParent(null);
        bow.GetComponent<Rigidbody2D>().isKinematic = false;
        bow.GetComponent<Rigidbody2D>().velocity = L_arm_part.GetComponent<Rigidbody2D>().velocity;
    }
    private void ReleaseArrowAfterDeath()
    {
        // The arrow falls with the right arm part's current velocity.
        arrow.transform.SetParent(null);
        arrow.GetComponent<Rigidbody2D>().isKinematic = false;
        arrow.GetComponent<Rigidbody2D>().velocity = R_arm_part.GetComponent<Rigidbody2D>().velocity;
    }

    private void LaunchSimpleArrow()
    {
        // The prefab comes from bullets at the current weapon id. The impulse is directionVector ×
        // magnitude × power, which is 142·m² per unit of direction: a full 6-unit drag gives 5112,
        // and the minimum 0.5-unit drag gives 35.5.
        bulletInstance = Instantiate(bullets[CurrentWeapon.instance.current_weapon_id], arrow.transform.position, arrow.transform.rotation);
        force = directionVector * vDistance.magnitude*power;
        bulletInstance.GetComponent<Rigidbody2D>().AddForce(force);
        //sound---
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[UnityEngine.Random.Range(0, lunching_arrow_sound.Length)],Vector3.zero);
        // Weapon id 5 adds two more copies pushed 400 up and 400 down. Statistics count all three,
        // while SpendArrow below is called once.
        if (CurrentWeapon.instance.current_weapon_id == 5)
        {
            GameObject add_arrow01 = Instantiate(bullets[CurrentWeapon.instance.current_weapon_id], arrow.transform.position, arrow.transform.rotation);
            GameObject add_arrow02 = Instantiate(bullets[CurrentWeapon.instance.current_weapon_id], arrow.transform.position, arrow.transform.rotation);
            add_arrow01.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 400));
            add_arrow02.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 400));
        }
        if (CurrentWeapon.instance.current_weapon_id == 5)
        {
            Player_statistics.arrows_count += 3;
        }
        else
        {
            Player_statistics.arrows_count++;
        }

        GameInventoryPanel.instance.SpendArrow(CurrentWeapon.instance.current_weapon_id);
        // This reset means every ordinary shot restarts both hold timers.
        DeactivatePowerArrow();
    }

    private void LaunchPowerArrow()
    {
        // Power prefabs are indexed from bow id 1, so bow 1 uses power_bullets[0]. Extra copies
        // depend on the bow: bow 1 adds two at ±400, bow 5 adds four at ±250 and ±450, bows 2 and
        // 3 add one randomly up or down 400, and the rest fire one. Statistics count one arrow in
        // every case, and SpendArrow is not called.
        bulletInstance = Instantiate(power_bullets[PlayerInventory.current_bow_id - 1], arrow.transform.position, arrow.transform.rotation);

        force = directionVector * vDistance.magnitude * power;
        bulletInstance.GetComponent<Rigidbody2D>().AddForce(force);

        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(power_arrow_sound, Vector3.zero);
        if (PlayerInventory.current_bow_id == 1)
        {
            GameObject add_arrow01 = Instantiate(power_bullets[PlayerInventory.current_bow_id - 1], arrow.transform.position, arrow.transform.rotation);
            GameObject add_arrow02 = Instantiate(power_bullets[PlayerInventory.current_bow_id - 1], arrow.transform.position, arrow.transform.rotation);
            add_arrow01.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 400));
            add_arrow02.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 400));
        }
        if (PlayerInventory.current_bow_id == 5)
        {
            GameObject add_arrow01 = Instantiate(power_bullets[PlayerInventory.current_bow_id - 1], arrow.transform.position, arrow.transform.rotation);
            GameObject add_arrow02 = Instantiate(power_bullets[PlayerInventory.current_bow_id - 1], arrow.transform.position, arrow.transform.rotation);
            GameObject add_arrow03 = Instantiate(power_bullets[PlayerInventory.current_bow_id - 1], arrow.transform.position, arrow.transform.rotation);
            GameObject add_arrow04 = Instantiate(power_bullets[PlayerInventory.current_bow_id - 1], arrow.transform.position, arrow.transform.rotation);

            add_arrow01.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 250));
            add_arrow02.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 250));
            add_arrow03.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 450));
            add_arrow04.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 450));
        }
        if (PlayerInventory.current_bow_id == 2 || PlayerInventory.current_bow_id == 3)
        {
            GameObject add_arrow01 = Instantiate(power_bullets[PlayerInventory.current_bow_id - 1], arrow.transform.position, arrow.transform.rotation);
            if (UnityEngine.Random.value > 0.5f)
            {
                add_arrow01.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 400));
            }
            else
            {
                add_arrow01.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 400));
            }
        }
        Player_statistics.arrows_count++;
        DeactivatePowerArrow();
        // The activation particles stop only here, after a power shot.
        DeactivatePowerEffects();
    }

    public void PowerArrorTimer()
    {
        if (power_arrow_activated)
            return;
        // Power shots exist only for bow ids 1 to 6 while weapon id 0 is selected.
        // LoadPowerArrowEffect uses the same id range, so while the bow id is unchanged since
        // Init, SetPowerArrow only runs when the effect was loaded.
        if (PlayerInventory.current_bow_id == 0 || PlayerInventory.current_bow_id >= 7 || CurrentWeapon.instance.current_weapon_id != 0)
            return;
        // Each call subtracts the frame time, so if called once per frame the shot arms after
        // about base plus second holding time.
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
        // Play is skipped if the effect is already playing, so arming does not restart running
        // particles.
        if(!power_arrow_activate_effect.isPlaying)
            power_arrow_activate_effect.Play();
    }

    private void DeactivatePowerArrow()
    {
        power_arrow_activated = false;
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
    }


    private void DeactivatePowerEffects()
    {
        power_arrow_activate_effect.Stop();
    }

    private void LoadPowerArrowEffect()
    {
        if (PlayerInventory.current_bow_id == 0 || PlayerInventory.current_bow_id >= 7)
            return;

        // The effect prefab and the sound are loaded from Resources paths ending in the bow id.
        // The effect is parented to bow_point at its origin and turned 90 degrees about x.
        power_arrow_activate_effect = Instantiate(Resources.Load<ParticleSystem>("Prefabs/PowerArrowEffects/BowEffects/PAAE_"
            + PlayerInventory.current_bow_id),bow_point);
        power_arrow_activate_effect.transform.localPosition = Vector2.zero;
        power_arrow_activate_effect.transform.localRotation = Quaternion.Euler(90, 0, 0);
        power_arrow_sound = Resources.Load<AudioClip>("Prefabs/PowerArrowEffects/Sounds/PAS_" + PlayerInventory.current_bow_id );
    }

}
