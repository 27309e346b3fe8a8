/*
 * Aims and throws player one's spear from touch drags. RotateAimingBlog clamps each drag, turns it
 * into power and an angle, poses head, body and arm, and updates the aim tip. LaunchSpear starts
 * the throw animation and blocks further aiming; LaunchSimpleSpear then spawns a projectile from
 * the stored direction and drag, or the power projectile if a charge is armed. ShowSpear
 * re-enables throwing once the animation has nearly finished. PowerArrorTimer, called repeatedly,
 * runs two countdowns before arming that charge, and KillPlayer scores for the other player, sinks
 * this object and requests a respawn.
 */
using UnityEngine;
using DG.Tweening;

public partial class AimingVikingsPlayerOne : MonoBehaviour {
    Vector2 fingerVector, previous_fingerVector, vDistance, directionVector, force;
    public static AimingVikingsPlayerOne Instance;

    public Transform r_arm_part;
    public Transform head;
    public Transform body;

    public Transform r_arm_rotate;

    public bool isAiming;
    private float k;

    public GameObject arrow;
    public GameObject spear;
    public GameObject spear_bullet;
    private GameObject spearInstance;
    public bool is_Dead;
    public bool spear_is_active;

    public float angle;
    float power;
    float distance;
    float offset;
    float D;
    float deg;
    float required_angle;
    public AudioClip[] lunching_arrow_sound;

    public Animator anim;

    public AnimationClip spear_throw_anim;

    bool can_throw_spear;

    [Header("Power arrow")]
    public GameObject power_bullet;
    public float base_arrow_holding_time;
    public float second_base_arrow_holding_time;
    float current_arrow_holding_time = 0;
    float second_current_arrow_holding_time = 0;
    bool power_arrow_activated;
    ParticleSystem power_arrow_effect;
    ParticleSystem power_arrow_activate_effect;
    public AudioClip power_arrow_sound;

    public AimTips aiming;
    public GameObject win_Player;
    public GameObject shieldController;
    public bool IsBlockLevel;
    public GameObject platform;

    void Start () {
        Init();
        // Instance is assigned only after Init, so it stays unset if Init throws, for example when
        // no AimTips object exists.
        Instance = this;
    }

    private void OnEnable() {
        // Paired with the unsubscribe in OnDisable, so a disabled or destroyed player never
        // receives SpawnBlocked.
        Multi_Spawn_Controller.SpawnBlocked += SetPosition;
    }

    private void OnDisable() {
        Multi_Spawn_Controller.SpawnBlocked -= SetPosition;
    }

    public void Init () {
        can_throw_spear = true;
        anim.Play("Spear_idle");

        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;

        aiming = GameObject.Find("AimTips").GetComponent<AimTips>();

        LoadPowerArrowEffect();
    }

    public void SetPosition()
    {
        // Tweens only the Y coordinate to a fixed height over half a second; X is left unchanged.
        transform.DOMoveY(-9.74f, 0.5f);
    }

    public void RotateAimingBlog (Vector2 pos1, Vector2 pos2) {
        if (!can_throw_spear) {
            return;
        }
        fingerVector = pos1 - pos2;
        if (previous_fingerVector == fingerVector) {
            return;
        }
        fingerVector.Normalize();
        // The drag is capped at length 6, so power tops out at 6 × 142 = 852; a 3-unit drag gives
        // 426.
        vDistance = Vector2.ClampMagnitude (pos1 - pos2, 6);
        power = vDistance.magnitude * 142f;

        Moving(pos1, pos2);

        // The 71 threshold matches a drag of 0.5 units. Shorter drags update power and distance
        // but not the pose, aim tip or previous_fingerVector, and LaunchSpear rejects them.
        if (power < 71) {
            return;
        }

        Rotating (pos2);

        previous_fingerVector = fingerVector;
	}

    void Moving(Vector2 pos1, Vector2 pos2)
    {
        distance = (Vector2.Distance(pos1, pos2));
        if (distance > 6) {
            distance = 6;
        }
    }

    void Rotating(Vector2 pos2)
    {
        // The angle is clamped to -60..65 degrees, while the head follows only within ±25; at 40
        // degrees the head stops at 25 and the body turns the full 40.
        angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg;
        if (angle > 65) {
            angle = 65;
        }
        else if (angle < -60) {
            angle = -60;
        }

        if (angle < 25 && angle > -25) {
            head.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        else if (angle >= 25) {
            head.rotation = Quaternion.AngleAxis(25, Vector3.forward);
        }
        else {
            head.rotation = Quaternion.AngleAxis(-25, Vector3.forward);
        }

        if (angle > 65) {
            body.rotation = Quaternion.AngleAxis(35, Vector3.forward);
        }
        else if (angle < -60) {
            body.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        else {
            body.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        // The arm tilt grows with power, up to 85.2 degrees at full drag.
        r_arm_rotate.localEulerAngles = new Vector3(0, 0, (power / 10));

        // The launch direction is rebuilt from the clamped angle, so the throw stays within the
        // clamp even when the finger points further.
        directionVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

        aiming.ShowAimingTip(pos2, distance, directionVector, arrow.transform.position);
    }

    public void LaunchSpear () {
        if (power < 71 || !can_throw_spear)
        {
            return;
        }
        r_arm_rotate.DOLocalRotate(new Vector3(0, 0, 0), .03f);

        anim.SetTrigger("throw_spear");

        // This flag stays false until ShowSpear, which blocks both aiming and a second launch
        // while a throw is in progress.
        can_throw_spear = false;
        DeactivatePowerEffects();
    }

    void ReleaseSpearAfterDeath()
    {
        spear.transform.SetParent(null);
        spear.GetComponent<Rigidbody2D>().isKinematic = false;
        spear.GetComponent<Rigidbody2D>().velocity = r_arm_rotate.GetComponent<Rigidbody2D>().velocity;
    }

    public void LaunchSimpleSpear () {
        if (power_arrow_activated) {
            LaunchPowerArrow();
            return;
        }

        spear.SetActive(false);
        spearInstance = Instantiate(spear_bullet, spear.transform.position, spear.transform.rotation);
        // The drag length counts twice, once directly and once through power, so force grows with
        // its square: a 3-unit drag gives 3 × 426 = 1278 along directionVector.
        force = directionVector * vDistance.magnitude * power;

        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);
        // This assumes the spawned prefab has at least two children, with an AxeController on the
        // second.
        spearInstance.transform.GetChild(1).GetComponent<AxeController>().isTwoPlayerInOneScreen = true;
        spearInstance.GetComponentInChildren<AxeController>().aiming = aiming;
        spearInstance.GetComponentInChildren<AxeController>().tag = "e_arrow";
        spearInstance.GetComponentInChildren<AxeController>().player = 1;
        if (GlobalVariables.sound) {
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        }
        Player_statistics.arrows_count++;

        // The held spear reappears and throwing unlocks 0.1 s before the throw clip ends.
        Invoke("ShowSpear", spear_throw_anim.length - 0.1f);

        // This clears any power state and restarts both charge timers, so every throw starts a new
        // charge.
        DeactivatePowerArrow2();
    }

    void ShowSpear () {
        spear.SetActive(true);
        can_throw_spear = true;
    }

    public void KillPlayer () {
        if (!is_Dead) {
            is_Dead = true;

            anim.enabled = false;
            CancelInvoke("FindAngleAndPower");
            CancelInvoke("LaunchingArrow");

            // The point goes to "two", and only while the match is not over.
            if (!Multi_Score_Conroller.Instance.over_Game)
                Multi_Score_Conroller.Instance.AddScore("two");

            // After a one-second pause the body sinks to Y -21 over one second, then is destroyed
            // a second later as the next player one is requested.
            gameObject.transform.
                DOMoveY(-21f, 1f).
                SetDelay(1f).
                OnComplete(() => {
                    Destroy(gameObject, 1f);
                    Multi_Spawn_Controller.Instance.SpawnOne(1f);
                });

            // The random short delay lets the arm's rigidbody gain some velocity, which the
            // released spear then inherits.
            Invoke("ReleaseSpearAfterDeath", Random.Range(0.1f, 0.3f));
        }
    }

    void LaunchPowerArrow () {
        spear.SetActive(false);
        spearInstance = Instantiate(power_bullet, arrow.transform.position, arrow.transform.rotation);
        force = directionVector * vDistance.magnitude * power;

        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);
        spearInstance.GetComponentInChildren<AxeController>().player = 1;
        if (GlobalVariables.sound) {
            AudioSource.PlayClipAtPoint(power_arrow_sound, Vector3.zero);
        }

        Player_statistics.arrows_count++;

        DeactivatePowerArrow();

        Invoke("ShowSpear", spear_throw_anim.length - 0.1f);
    }

    /// <summary>
    /// Charging needs both countdowns to run out one after the other; with bases of 1 and 0.5
    /// seconds, about 1.5 seconds of calls arm the shot. Spear ids below 10 never charge.
    /// </summary>
    public void PowerArrorTimer () {
        if (power_arrow_activated) {
            return;
        }
        if (PlayerInventory.current_spear_id < 10) {
            return;
        }
        if (current_arrow_holding_time > 0) {
            current_arrow_holding_time -= Time.deltaTime;
        }
        else {
            StartPowerArrow();
        }
    }

    void StartPowerArrow () {
        if (second_current_arrow_holding_time > 0) {
            second_current_arrow_holding_time -= Time.deltaTime;
        }
        else {
            SetPowerArrow();
        }
    }

    void SetPowerArrow () {
        power_arrow_activated = true;
        // The check keeps repeated arming from restarting the particle effect.
        if (!power_arrow_activate_effect.isPlaying) {
            power_arrow_activate_effect.Play();
        }
    }

    /// <summary>
    /// Unlike DeactivatePowerArrow2, this resets the timers only when a charge was armed.
    /// </summary>
    void DeactivatePowerArrow () {
        if (!power_arrow_activated) {
            return;
        }
        power_arrow_activated = false;
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
    }

    void DeactivatePowerArrow2()
    {
        power_arrow_activated = false;
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
    }

    /// <summary>
    /// Returning early when nothing is armed also skips the effect, which is never loaded for spear
    /// ids below 10.
    /// </summary>
    void DeactivatePowerEffects () {
        if (!power_arrow_activated) {
            return;
        }
        power_arrow_activate_effect.Stop();
    }

    void LoadPowerArrowEffect () {
        if (PlayerInventory.current_spear_id < 10) {
            return;
        }
        // The power projectile and its effect are loaded by spear id, and the effect is parented
        // to the arrow at local origin so it follows the aim.
        power_bullet = Resources.Load<GameObject>("Prefabs/Spears/PowerSpears/p_spear_" + PlayerInventory.current_spear_id);
        power_arrow_activate_effect = Instantiate(Resources.Load<ParticleSystem>("Prefabs/Spears/Effects/PAAE_" + PlayerInventory.current_spear_id), arrow.transform);
        power_arrow_activate_effect.transform.localPosition = Vector2.zero;
        power_arrow_sound = Resources.Load<AudioClip> ("Prefabs/PowerArrowEffects/Sounds/PAS_" + 1);
    }

    public void Winner()
    {
        // This does nothing when no win object is assigned.
        if(!win_Player)
        {
            return;
        }
        win_Player.SetActive(true);
    }

    void DestroyAndSpawnNext()
    {
        // This matches the completion step of KillPlayer, without the sinking tween or scoring.
        Destroy(gameObject, 1.0f);
        Multi_Spawn_Controller.Instance.SpawnOne(1f);
    }
}
