/*
 * Runs a 2D archer's drag-to-aim bow. A mouse press records an anchor point, holding updates a
 * second point every frame, and release fires. While held, the drag between the two points sets a
 * clamped draw distance and power. RotateAimingBlog turns these into poses for the hand,
 * bowstring, head, arms and bow, plus a trajectory hint, while a two-stage hold timer may arm a
 * power arrow. On release, LunchArrow spawns normal or power projectiles pushed by the last aim
 * direction and power. KillPlayer blocks further input and hands the arm, bow and arrow over to
 * physics.
 */
using UnityEngine;

public partial class PlayerAimingD : MonoBehaviour
{
    /// <summary>
    /// pos1 is where the press began and pos2 is the current pointer point; aiming uses pos1 -
    /// pos2, so the shot points away from the direction the pointer is dragged.
    /// </summary>
    protected Vector2 pos1, pos2;
    protected Vector2 fingerVector, previous_fingerVector, vDistance, directionVector, force;
    public Transform R_arm;            // Передняя рука
    public Transform L_arm;            // Задняя рука
    public Transform R_arm_part;       // Кисть передней руки
    public Transform L_arm_part;       // Кисть задней руки  
    public Transform head;             // Голова
    public Transform bow;              // Лук
    public Transform bow_point;        // Точка позиции задней руки относительно лука
    public bool isAiming;
    public SpriteRenderer R_arm_spr_rnd;
    public LineRenderer bowstring;
    /// <summary>
    /// Ratio of the arms' horizontal spacing to the back arm's spacing from bow_point, measured
    /// once in Start and used as the factor in the sine-rule step of Rotating.
    /// </summary>
    protected float k;

    public GameObject arrow;
    public GameObject[] bullets;
    private GameObject bulletInstance;


    public bool is_Dead;
    public bool arrow_is_active;


    private float angle;
    /// <summary>
    /// Clamped drag length times 142, so it ranges from 0 to 852; below 71 (a drag under 0.5 units)
    /// nothing is drawn or fired.
    /// </summary>
    protected float power;
    private float distance;
    private float offset;
    private float D;
    private float deg;
    private float required_angle;

    public AudioClip[] lunching_arrow_sound;

    [Header("Power arrow")]
    public GameObject[] power_bullets;
    /// <summary>
    /// Seconds of holding before the second stage (second_base_arrow_holding_time) starts counting;
    /// the two stages run back to back before a power arrow is armed.
    /// </summary>
    public float base_arrow_holding_time;
    public float second_base_arrow_holding_time;
    private float current_arrow_holding_time;
    private float second_current_arrow_holding_time;
    private bool power_arrow_activated;


    private ParticleSystem power_arrow_effect; //Эффект на кончике стрелы

    private ParticleSystem power_arrow_activate_effect;//Эффект активации выстрела
    public AudioClip power_arrow_sound;


    void Start()
    {

        // Three bowstring vertices, top, nock and bottom; Moving pulls only the middle one back
        // along x.
        bowstring.SetVertexCount(3);
        bowstring.sortingOrder = 3;
        bowstring.SetPosition(0, new Vector3(-0.4f, 1.38f, 0f));
        bowstring.SetPosition(1, new Vector3(-0.4f, -0.1f, 0f));
        bowstring.SetPosition(2, new Vector3(-0.4f, -1.38f, 0f));

        float edge_1 = Mathf.Abs(R_arm.transform.position.x - L_arm.transform.position.x);
        float edge_2 = Mathf.Abs(L_arm.transform.position.x - bow_point.transform.position.x);
        k = edge_1 / edge_2;

        // Both countdowns start full, so the first power arrow needs the whole base plus second
        // time of holding.
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;

        LoadPowerArrowEffect();
    }

    void Update()
    {
        // The pause check comes first, so no press, drag or release is read while paused.
        if (PauseGame.instance.isPaused == true)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            if (is_Dead == true)
                return;
            if (isAiming == false)
            {
                isAiming = true;
            }
            // Every press overwrites the anchor, so each draw is measured from where that press
            // began.
            pos1 = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        // GetMouseButton is also true on the press frame, so pos2 then equals pos1 and the zero
        // drag is rejected in RotateAimingBlog.
        if (Input.GetMouseButton(0))
        {
            if (is_Dead == true)
                return;
            if (isAiming == false)
            {
                return;
            }
            pos2 = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RotateAimingBlog();
            // The hold timer runs on every held frame, even while the drag is too short to draw
            // the arrow.
            PowerArrorTimer();
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (is_Dead == true)
                return;
            if (isAiming == false)
            {
                return;
            }
            isAiming = false;
            // The nock returns to rest before firing; the shot itself uses the power and
            // directionVector left by the last drawn frame.
            bowstring.SetPosition(1, new Vector3(-0.4f, -0.1f, 0f));
            LunchArrow();
        }
    }

    protected void RotateAimingBlog()
    {
        fingerVector = pos1 - pos2;
        if (previous_fingerVector == fingerVector)
            return;

        fingerVector.Normalize();

        // The drag is clamped to 6 units: a drag of 10 gives 6 and power 852, while a drag of 3
        // gives power 426.
        vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
        power = vDistance.magnitude * 142f;

        // A weak drag returns before the arrow is shown or the pose is changed, so the arms keep
        // their last pose.
        if(power < 71)
        {
            return;
        }

        // The nocked arrow is shown once, at the first strong enough frame; LunchArrow hides it
        // again.
        if(arrow_is_active == false)
        {
            arrow_is_active = true;
            arrow.SetActive(true);
        }

        Moving();
        Rotating();
        previous_fingerVector = fingerVector;
    }

    private void Moving()
    {
        distance = Vector2.Distance(pos1, pos2);
        if (distance > 6f)
        {
            distance = 6f;
        }
        // This is the hand's rest height: bow_point's y in the front arm's local space plus 1.607.
        // Reset_R_arm_part uses the same formula with no draw added.
        offset = R_arm.InverseTransformPoint(bow_point.position).y + 1.607f;
        // The hand pulls back by a quarter of the clamped distance, so the most it can move is 1.5
        // units.
        R_arm_part.localPosition = new Vector2(0f, offset + (distance) / 4f);

        // The hand sprite is hidden once the pull lifts it above local y 0.029.
        if (R_arm_part.localPosition.y > 0.029f)
        {
            R_arm_spr_rnd.enabled = false;
        }
        else
        {
            R_arm_spr_rnd.enabled = true;
        }

        // The nock moves left by the same quarter; for example, distance 4 puts it at x -1.4.
        bowstring.SetPosition(1, new Vector3(-0.4f - distance / 4f, -0.1f, 0f));
    }

    private void Rotating()
    {
        // This is the drag direction in degrees, clamped below to the range -60 to 65, so steep
        // drags aim at the limit.
        angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg;

        if (angle > 65f)
        {
            angle = 65f;
        }
        else if (angle < -60f)
        {
            angle = -60f;
        }

        // The head follows the aim only within ±25 degrees and is held at that limit beyond it.
        if (angle < 25f && angle > -25f)
        {
            head.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        else
        {
            if (angle >= 25f)
            {
                head.rotation = Quaternion.AngleAxis(25f, Vector3.forward);
            }
            else
            {
                head.rotation = Quaternion.AngleAxis(-25f, Vector3.forward);
            }
        }

        R_arm.rotation = Quaternion.AngleAxis((angle + 90f), Vector3.forward);
        // Sine-rule step for the back arm and bow. With k 0.5 and angle 30, D is 0.25, deg is
        // about 14.48, required_angle is about 225.52 and the bow's z rotation is about -104.48.
        // When k·|sin angle| exceeds 1, Asin returns NaN.
        D = k * Mathf.Sin(angle * Mathf.Deg2Rad);
        deg = Mathf.Asin(D) * Mathf.Rad2Deg;
        required_angle = 180f - deg - angle;
        required_angle = required_angle + 90f;
        L_arm.rotation = Quaternion.AngleAxis(-required_angle, Vector3.forward);
        bow.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -(90f + deg)));

        // The shot direction is rebuilt from the clamped angle, so it keeps the same limits as the
        // arm pose.
        directionVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

        ShowAimingTip();
    }

    /// <summary>
    /// Virtual so a subclass can replace the hint; it passes the pointer point, clamped distance,
    /// shot direction and arrow position.
    /// </summary>
    protected virtual void ShowAimingTip()
    {
        AimTips.instance.ShowAimingTip(pos2, distance, directionVector, arrow.transform.position); //Показывает траекторию стрелы
    }

    protected void LunchArrow()
    {
        // A weak release only hides the arrow; nothing is fired, and the power timer and any armed
        // power arrow are kept for the next draw.
        if (power < 71)
        {
            arrow.SetActive(false);
            arrow_is_active = false;
            return;
        }

        arrow.SetActive(false);
        arrow_is_active = false;

        if(power_arrow_activated == false) //Выстрелить обычную стрелу
        {
            LaunchSimpleArrow();
        }

        else //Выстрелить силовую стрелу
        {
            LaunchPowerArrow();
        }
    }

    protected void ResetBowString()
    {
        bowstring.SetPosition(0, new Vector3(-0.4f, 1.38f, 0f));
        bowstring.SetPosition(1, new Vector3(-0.4f, 0.1f, 0f));
        bowstring.SetPosition(2, new Vector3(-0.4f, -1.38f, 0f));
    }

    private void Reset_R_arm_part()
    {
        float height = R_arm.InverseTransformPoint(bow_point.position).y + 1.607f;
        R_arm_part.localPosition = new Vector2(0f, height);
        R_arm_spr_rnd.enabled = true;
    }

    /// <summary>
    /// Setting is_Dead makes Update ignore all mouse input from then on; the two named pending
    /// invokes are cancelled first.
    /// </summary>
    public virtual void KillPlayer()
    {
        is_Dead = true;
        CancelInvoke("FindAngleAndPower");
        CancelInvoke("LaunchingArrow");
        // The hand becomes a dynamic body on an enabled hinge, so it swings instead of following
        // the aim.
        R_arm_part.GetComponent<Rigidbody2D>().isKinematic = false;
        R_arm_part.GetComponent<HingeJoint2D>().enabled = true;

        ResetBowString();
        R_arm_part.localPosition = new Vector2(0f, -0.76f);
        R_arm_spr_rnd.enabled = true;

        // The bow and the arrow are each released after their own random delay of 0.1 to 0.3
        // seconds.
        Invoke("ReleaseBowAfterDeath", Random.Range(0.1f, 0.3f));
        Invoke("ReleaseArrowAfterDeath", Random.Range(0.1f, 0.3f));
    }

    protected virtual void ReleaseBowAfterDeath()
    {
        // The bow is unparented and given the back hand's velocity, so it keeps the arm's motion
        // as it falls.
        bow.transform.SetParent(null);
        bow.GetComponent<Rigidbody2D>().isKinematic = false;
        bow.GetComponent<Rigidbody2D>().velocity = L_arm_part.GetComponent<Rigidbody2D>().velocity;
    }

    protected virtual void ReleaseArrowAfterDeath()
    {
        arrow.transform.SetParent(null);
        arrow.GetComponent<Rigidbody2D>().isKinematic = false;
        arrow.GetComponent<Rigidbody2D>().velocity = R_arm_part.GetComponent<Rigidbody2D>().velocity;
    }

    protected virtual void LaunchSimpleArrow()
    {
        bulletInstance = Instantiate(bullets[CurrentWeapon.instance.current_weapon_id], arrow.transform.position, arrow.transform.rotation);
        // Since power is the clamped drag times 142, the force is 142·d² along the aim: d 3 gives
        // 1278 and d 6 gives 5112.
        force = directionVector * vDistance.magnitude * power;
        bulletInstance.GetComponent<Rigidbody2D>().AddForce(force);

        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        }

        // Weapon id 5 adds two more copies whose force is raised or lowered by 400 in y, fanning
        // three arrows.
        if (CurrentWeapon.instance.current_weapon_id == 5) //3 стрелы
        {
            GameObject bulletInstance_1 = Instantiate(bullets[CurrentWeapon.instance.current_weapon_id], arrow.transform.position, arrow.transform.rotation);
            GameObject bulletInstance_2 = Instantiate(bullets[CurrentWeapon.instance.current_weapon_id], arrow.transform.position, arrow.transform.rotation);
            bulletInstance_1.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 400f));
            bulletInstance_2.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 400f));

        }

        if (CurrentWeapon.instance.current_weapon_id == 5) //3 стрелы
        {
            Player_statistics.arrows_count += 3;
        }
        else
            Player_statistics.arrows_count++;

        // SpendArrow is called once per shot with the weapon id, including for the three-arrow
        // shot.
        GameInventoryPanel.instance.SpendArrow(CurrentWeapon.instance.current_weapon_id); //При выстреле, игрок теряет 1 стрелу
        // This resets the power countdowns, so the next draw starts the hold time over.
        DeactivatePowerArrow();
    }


    #region PowerArrow

    private void LaunchPowerArrow()
    {
        // The prefab index is bow id minus 1, so bow ids 1 to 6 use power_bullets[0] to [5];
        // PowerArrorTimer arms only for those ids.
        bulletInstance = Instantiate(power_bullets[(PlayerInventory.current_bow_id - 1)], arrow.transform.position, arrow.transform.rotation); //Выстрелить силовую стрелу
        force = directionVector * vDistance.magnitude * power;
        bulletInstance.GetComponent<Rigidbody2D>().AddForce(force);

        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(power_arrow_sound, Vector3.zero);
        }

        // The extra arrows depend on the bow: bow 1 adds two at ±400, bow 5 adds four at ±250 and
        // ±450, and bows 2 and 3 add one, randomly up or down by 400.
        if (PlayerInventory.current_bow_id == 1) //Выстрелить силовую стрелу - Тройной выстрел
        {
            GameObject bulletInstance_1 = Instantiate(power_bullets[(PlayerInventory.current_bow_id - 1)], arrow.transform.position, arrow.transform.rotation); //Выстрелить силовую стрелу
            GameObject bulletInstance_2 = Instantiate(power_bullets[(PlayerInventory.current_bow_id - 1)], arrow.transform.position, arrow.transform.rotation); //Выстрелить силовую стрелу
            bulletInstance_1.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 400f));
            bulletInstance_2.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 400f));
        }

        if (PlayerInventory.current_bow_id == 5) //Ещё четыре стрелы
        {
            GameObject bulletInstance_1 = Instantiate(power_bullets[(PlayerInventory.current_bow_id - 1)], arrow.transform.position, arrow.transform.rotation); //Выстрелить верхнюю силовую стрелу
            GameObject bulletInstance_2 = Instantiate(power_bullets[(PlayerInventory.current_bow_id - 1)], arrow.transform.position, arrow.transform.rotation); //Выстрелить нижнюю силовую стрелу
            GameObject bulletInstance_3 = Instantiate(power_bullets[(PlayerInventory.current_bow_id - 1)], arrow.transform.position, arrow.transform.rotation); //Выстрелить удаленную верхнюю силовую стрелу
            GameObject bulletInstance_4 = Instantiate(power_bullets[(PlayerInventory.current_bow_id - 1)], arrow.transform.position, arrow.transform.rotation); //Выстрелить удаленную нижнюю силовую стрелу
            bulletInstance_1.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 250f));
            bulletInstance_2.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 250f));
            bulletInstance_3.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 450f));
            bulletInstance_4.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 450f));
        }

        if (PlayerInventory.current_bow_id == 2 || PlayerInventory.current_bow_id == 3) //Выстрелить силовую стрелу - Двойной выстрел со случайным разлетом
        {
            GameObject bulletInstance_1 = Instantiate(power_bullets[(PlayerInventory.current_bow_id - 1)], arrow.transform.position, arrow.transform.rotation); //Выстрелить силовую стрелу

            if (Random.value > 0.5f)
            {
                bulletInstance_1.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y + 400f));
            }
            else
            {
                bulletInstance_1.GetComponent<Rigidbody2D>().AddForce(new Vector2(force.x, force.y - 400f));
            }
        }
        

        // The statistics count one arrow here however many projectiles were spawned.
        Player_statistics.arrows_count++;
        DeactivatePowerArrow();
        // This stops the activation effect that SetPowerArrow started.
        DeactivatePowerEffects();
    }

    private void PowerArrorTimer() //Отсчёт времени удержания стрелы
    {
        if (power_arrow_activated == true)
            return;

        // Only bow ids 1 to 6 with weapon id 0 can arm a power arrow. For example, base 1 and
        // second 0.5 arm it after about 1.5 seconds held.
        if (PlayerInventory.current_bow_id == 0 || PlayerInventory.current_bow_id >= 7)
            return;

        if (CurrentWeapon.instance.current_weapon_id != 0)
            return;


        if (current_arrow_holding_time > 0f)
        {
            current_arrow_holding_time -= Time.deltaTime;
        }
        else
        {
            StartPowerArrow();
        }
    }

    private void StartPowerArrow() //Запускает таймер до выстрела силовыой стрелой
    {

        if (second_current_arrow_holding_time > 0f)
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
        // The flag stays latched until the next shot, and the activation effect starts only if it
        // is not already playing.
        power_arrow_activated = true;

        if (power_arrow_activate_effect.isPlaying == false)
        {
            power_arrow_activate_effect.Play();
        }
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

    #endregion PowerArrow
    private void LoadPowerArrowEffect()
    {
        // Bow ids 0 and 7 or more load no effect; they never reach SetPowerArrow, so the null
        // effect is never touched.
        if (PlayerInventory.current_bow_id == 0 || PlayerInventory.current_bow_id >= 7)
            return;

        // The effect is spawned under bow_point at local zero and turned 90 degrees about x.
        power_arrow_activate_effect = Instantiate(Resources.Load<ParticleSystem>("Prefabs/PowerArrowEffects/BowEffects/PAAE_" + PlayerInventory.current_bow_id), bow_point);
        power_arrow_activate_effect.transform.localPosition = Vector2.zero;
        power_arrow_activate_effect.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);

        // The sound is looked up by bow id and replaces any clip assigned in the inspector.
        power_arrow_sound = Resources.Load<AudioClip>("Prefabs/PowerArrowEffects/Sounds/PAS_" + PlayerInventory.current_bow_id);
    }


    
    
}
