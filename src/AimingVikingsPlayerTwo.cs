/*
 * Drives the second player's spear thrower. A drag between two points aims the head, body and arm,
 * shows an aim tip, and on release throws a spear prefab with a force scaled by the drag.
 * RotateAimingBlog stores power, vDistance and directionVector; LaunchSpear checks them, and
 * LaunchSimpleSpear or LaunchPowerArrow later use them. can_throw_spear blocks new aiming and
 * throws until ShowSpear runs after the throw animation. A two-stage hold timer arms a power spear
 * for spear ids of 10 and up, and KillPlayer gives the point to player one, sinks and destroys the
 * player, and asks for a replacement.
 */
using DG.Tweening;
using UnityEngine;

public partial class AimingVikingsPlayerTwo : MonoBehaviour
{
    Vector2 fingerVector, previous_fingerVector, vDistance, directionVector, force;
    /// <summary>
    /// Set in Start, so with several instances it refers to the one that started last.
    /// </summary>
    public static AimingVikingsPlayerTwo Instance;

    public Transform r_arm_part, head, body, r_arm_rotate;

    public bool isAiming;

    private float k;

    public GameObject arrow, spear, spear_bullet;
    private GameObject spearInstance;
    
    public bool is_Dead, spear_is_active;

    public float angle;
    private float power, distance, offset, D, deg, required_angle;

    public AudioClip[] lunching_arrow_sound;

    public Animator anim;
    public AnimationClip spear_throw_anim;
    
    private bool can_throw_spear;

    [Header("Power arrow")]
    public GameObject power_bullet;
    public float base_arrow_holding_time;
    public float second_base_arrow_holding_time;

    /// <summary>
    /// Countdowns for the two stages of the power-spear hold; both go back to their base values
    /// after a throw.
    /// </summary>
    private float current_arrow_holding_time;
    private float second_current_arrow_holding_time;
    private bool power_arrow_activated;

    private ParticleSystem power_arrow_effect;
    private ParticleSystem power_arrow_activate_effect;

    public AudioClip power_arrow_sound;

    public AimTips aiming;

    public GameObject win_Player;
    public GameObject shieldController;
    public GameObject platform;

    public bool IsBlockLevel = false;
    

    void Start()
    {
        Instance = this;
        Init();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable so the static event does not call SetPosition on a
        // disabled or destroyed player.
        Multi_Spawn_Controller.SpawnBlocked += SetPosition;
    }

    private void OnDisable()
    {
        Multi_Spawn_Controller.SpawnBlocked -= SetPosition;
    }

    public void Init()
    {
        can_throw_spear = true;
        anim.Play("Spear_idle");
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
        LoadPowerArrowEffect();
        // The aim tip is found by its scene object name, so if that object is renamed the Find
        // returns null and GetComponent throws.
        aiming = GameObject.Find("AimTips (1)").GetComponent<AimTips>();
        // Starts at y = -21, the same depth KillPlayer sinks to; SetPosition later raises the
        // player to -9.74.
        transform.position = new Vector2(Random.Range(21, 11), -21);
    }

    public void SetPosition()
    {
        transform.DOMoveY(-9.74f, 0.5f);
    }

    public void RotateAimingBlog(Vector2 pos1, Vector2 pos2)
    {
        // Ignores drags while a throw is in progress, so the values the launch methods read cannot
        // change mid-throw.
        if (!can_throw_spear) { return; }
        fingerVector = pos2 - pos1;
        if (previous_fingerVector == fingerVector) { return; }
        fingerVector.Normalize();
        // Drag length is capped at 6 units, so power ranges from 0 to 6 × 142 = 852; the 71
        // threshold below equals a drag of 0.5 units.
        vDistance = Vector2.ClampMagnitude((pos1 - pos2), 6.00f);
        power = vDistance.magnitude * 142;
        Moving(pos1, pos2);
        // Short drags still update power, vDistance and distance but leave the pose and aim tip as
        // they were; LaunchSpear refuses them with the same threshold.
        if (power < 71) { return; }
        Rotating(pos2);
        previous_fingerVector = fingerVector;
    }

    private void Moving(Vector2 pos1, Vector2 pos2)
    {
        distance = Vector2.Distance(pos1, pos2);
        if (distance > 6f) { distance = 6f; }
    }

    private void Rotating(Vector2 pos2)
    {
        // fingerVector points from pos1 to pos2; the angle is clamped to -60..65 degrees before it
        // drives the pose.
        angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg;

        if (angle > 65f) { angle = 65f; }
        else if (angle < -60f) { angle = -60f; }

        // The head follows only within ±25 degrees and holds at the limit beyond that, e.g. an
        // angle of 40 leaves the head at 25.
        if (angle < 25f && angle > -25f)
        {
            head.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        else
        {
            if(angle >= 25f) { head.rotation = Quaternion.AngleAxis(25f, Vector3.forward); }
            else { head.rotation = Quaternion.AngleAxis(-25f, Vector3.forward); }
        }
        if (angle > 65f)
        {
            body.rotation = Quaternion.AngleAxis(35f, Vector3.forward);
        }
        else
        {
            if (angle < -60f)
            {
                body.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            }
            else
            {
                body.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            }
        }
        // Arm bend grows with power: a full 852 gives 85.2 degrees, and LaunchSpear snaps it back
        // to 0.
        r_arm_rotate.localEulerAngles = new Vector3(0f, 0f, power / 10f);

        // Built from the clamped angle, so the aim tip and the throw keep the -60..65 limits; both
        // use its negation, launching opposite to the drag.
        directionVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        
        aiming.ShowAimingTip(pos2, distance, -directionVector, arrow.transform.position);
        
    }

    public void LaunchSpear()
    {
        if (power < 71 || !can_throw_spear) { return; }

        r_arm_rotate.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.03f);

        // Only starts the animation; the projectile is spawned by LaunchSimpleSpear, and
        // can_throw_spear stays false until ShowSpear.
        anim.SetTrigger("throw_spear");
        can_throw_spear = false;
        
        // Stops only the activation effect; the power flag stays set, so the coming launch still
        // picks the power spear.
        DeactivatePowerEffects();
    }

    private void ReleaseSpearAfterDeath()
    {
        // Detaches the held spear so it falls with the arm's velocity instead of sinking with the
        // body.
        spear.transform.SetParent(null);
        if (spear.GetComponent<Rigidbody2D>())
        {
            spear.GetComponent<Rigidbody2D>().isKinematic = false;
            spear.GetComponent<Rigidbody2D>().velocity = r_arm_rotate.GetComponent<Rigidbody2D>().velocity;
        }
    }

    public void LaunchSimpleSpear()
    {
        if (power_arrow_activated)
        {
            LaunchPowerArrow();
            return;
        }
        spear.SetActive(false);
        spearInstance = Instantiate(spear_bullet, spear.transform.position, spear.transform.rotation);
        
        // Force is direction × magnitude × power, so it grows with the square of the drag: a full
        // 6-unit drag gives 6 × 852 = 5112, a 0.5-unit drag 0.5 × 71 = 35.5.
        force = -directionVector * (vDistance.magnitude * power);
        
        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);
        spearInstance.transform.localScale = new Vector2(-1, 1);

        spearInstance.GetComponentInChildren<AxeController>().isTwoPlayerInOneScreen = true;
        spearInstance.GetComponentInChildren<AxeController>().aiming = aiming;

        spearInstance.GetComponentInChildren<AxeController>().player = 2;
        spearInstance.GetComponentInChildren<AxeController>().angleBlade *= -1;

        if (GlobalVariables.sound == true)
        {
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        }

        Player_statistics.arrows_count++;
        // Shows the held spear again and re-enables throwing 0.1 s before the throw animation
        // ends.
        Invoke("ShowSpear", spear_throw_anim.length - 0.1f);

        DeactivatePowerArrow2();
    }

    private void ShowSpear()
    {
        spear.SetActive(true);
        can_throw_spear = true;
    }

    public void KillPlayer()
    {
        if (!is_Dead)
        {
            // is_Dead makes repeat kills do nothing, so the score is added and the despawn started
            // only once.
            is_Dead = true;
            anim.enabled = false;
            if (!Multi_Score_Conroller.Instance.over_Game)
                Multi_Score_Conroller.Instance.AddScore("one");

            // Waits 1 s, sinks to y = -21 over 1 s, then destroys this object 1 s later and
            // requests a new second player.
            transform.DOMoveY(-21, 1f).SetDelay(1f).OnComplete(() =>
            {
                Destroy(gameObject, 1f);
                Multi_Spawn_Controller.Instance.SpawnTwo(1f);
            });

            CancelInvoke("FindAngleAndPower");
            CancelInvoke("LaunchingArrow");
            
            Invoke("ReleaseSpearAfterDeath", Random.Range(0.1f, 0.3f));
        }
    }

    private void LaunchPowerArrow()
    {
        spear.SetActive(false);
        // Spawns at the arrow transform, without the mirroring and shared-screen fields the normal
        // spear gets.
        spearInstance = Instantiate(power_bullet, arrow.transform.position, arrow.transform.rotation);
        force = -directionVector * (vDistance.magnitude * power);
        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);

        spearInstance.GetComponentInChildren<AxeController>().player = 2;

        if (GlobalVariables.sound == true)
        {
            AudioSource.PlayClipAtPoint(power_arrow_sound, Vector3.zero);
        }

        Player_statistics.arrows_count++;

        DeactivatePowerArrow();
        Invoke("ShowSpear", spear_throw_anim.length - 0.1f);
    }

    public void PowerArrorTimer()
    {
        // Counts down by Time.deltaTime, so each call advances the hold by one frame; nothing
        // happens once armed or for spear ids below 10.
        if (power_arrow_activated) { return; }
        if (PlayerInventory.current_spear_id < 10) { return; }
        if (current_arrow_holding_time > 0)
        {
            current_arrow_holding_time -= Time.deltaTime;
        }
        else
        {
            // After the first stage runs out, each call feeds the second: bases of 1 s and 0.5 s
            // arm the power spear after about 1.5 s of calls.
            StartPowerArrow();
        }
    }

    private void StartPowerArrow()
    {
        if(second_current_arrow_holding_time > 0)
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
        {
            power_arrow_activate_effect.Play();
        }
    }

    private void DeactivatePowerArrow()
    {
        if (!power_arrow_activated) { return; }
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
        // The effect exists only for spear ids of 10 or more, which the flag also requires, so the
        // flag check keeps Stop off a missing effect.
        if (!power_arrow_activated) { return; }
        power_arrow_activate_effect.Stop();
    }

    private void LoadPowerArrowEffect()
    {
        if(PlayerInventory.current_spear_id < 10) { return; }
        // Prefab and effect paths are built from the spear id, so each power spear id needs
        // matching resources; the sound path is fixed.
        power_bullet = Resources.Load<GameObject>("Prefabs/Spears/PowerSpears/p_spear_" + PlayerInventory.current_spear_id);
        // Parented to the arrow transform at its origin, so the effect moves with the held spear.
        power_arrow_activate_effect = Instantiate(Resources.Load<ParticleSystem>("Prefabs/Spears/Effects/PAAE_" + PlayerInventory.current_spear_id), arrow.transform);
        power_arrow_activate_effect.transform.localPosition = Vector2.zero;
        power_arrow_sound = Resources.Load<AudioClip>("Prefabs/PowerArrowEffects/Sounds/PAS_1");
    }

    public void Winner()
    {
        win_Player.SetActive(true);
    }

    /// <summary>
    /// Same steps as KillPlayer's tween callback, without the sinking or scoring.
    /// </summary>
    private void DestroyAndSpawnNext()
    {
        Destroy(gameObject, 1f);
        Multi_Spawn_Controller.Instance.SpawnTwo(1f);
    }
}
