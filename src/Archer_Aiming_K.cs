/*
 * What the two archers of the local duel share (Player_Aiming_K on the left, Player_Two_Aiming_K on
 * the right). A touch that begins on the archer's half of the screen draws the bow, moving it aims,
 * lifting it shoots an Arrrow_Controller_K arrow owned by that side. While countArrow is above 0 the
 * shot is the side's special arrow (bullets[current weapon id], bullets[0] is the plain arrow); it
 * counts down on the side's slot HUD. Player two is player one's mirror image: side is -1, the drag
 * and the shot are mirrored on x, and its prefab is flipped on x (so the arms turn by the same angles).
 */
using UnityEngine;

public abstract class Archer_Aiming_K : MonoBehaviour
{
    public Transform R_arm;            // Передняя рука
    public Transform L_arm;            // Задняя рука
    public Transform R_arm_part;       // Кисть передней руки
    public Transform L_arm_part;       // Кисть задней руки
    public Transform head;
    public Transform bow;
    public Transform bow_point;        // Точка позиции задней руки относительно лука
    public SpriteRenderer R_arm_spr_rnd;
    public LineRenderer bowstring;

    public bool isAiming;
    public bool is_Dead;
    private bool is_Frozen;
    public bool arrow_is_active;

    public GameObject arrow;           // стрела на луке
    public GameObject[] bullets;       // 0 - обычная стрела, 1..4 - особые стрелы
    public AudioClip[] lunching_arrow_sound;

    [Header("Special arrows")]
    public int countArrow;
    public GameObject[] arrowsEffect;  // эффекты особых стрел, по id оружия - 1

    private float k;
    private float angle;
    private float power;
    private float distance;
    private float offset;
    private float D;
    private float deg;
    private float required_angle;

    private int finger_id = -1;
    private Vector2 pos1, pos2;
    private Vector2 fingerVector, previous_fingerVector, vDistance, directionVector, force;

    protected abstract float side { get; }             // 1 - смотрит вправо, -1 - влево
    protected abstract string player_name { get; }     // хозяин стрелы: "One" или "Two"
    protected abstract int CurrentWeaponId();
    protected abstract void RefreshArrowSlot(int count);

    void Start()
    {
        k = 0.4334147f;
        bowstring.SetVertexCount(3);
        bowstring.sortingOrder = 3;
        ResetBowString();
    }

    void Update()
    {
        if (PauseGame.instance.isPaused)
        {
            return;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            Vector2 pos = Camera.main.ScreenToWorldPoint(t.position);

            if (t.phase == TouchPhase.Began)
            {
                if (finger_id != -1 || is_Dead || is_Frozen || pos.x * side >= 0)//палец на чужой половине экрана
                {
                    continue;
                }
                finger_id = t.fingerId;
                isAiming = true;
                pos1 = pos;
                power = 0f;
                previous_fingerVector = Vector2.zero;
            }
            else if (t.fingerId == finger_id)
            {
                if (t.phase == TouchPhase.Moved && isAiming)
                {
                    pos2 = pos;
                    RotateAimingBlog();
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    finger_id = -1;
                    if (!isAiming)
                    {
                        continue;
                    }
                    isAiming = false;
                    bowstring.SetPosition(1, new Vector3(-0.4f, -0.1f, 0f));
                    LunchArrow();
                }
            }
        }
    }

    private Vector2 Mirror(Vector2 v)
    {
        return new Vector2(v.x * side, v.y);
    }

    private void RotateAimingBlog()
    {
        fingerVector = Mirror(pos1 - pos2);
        if (previous_fingerVector == fingerVector)
        {
            return;
        }
        fingerVector.Normalize();

        vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
        power = vDistance.magnitude * 142f;

        if (power < 71)
        {
            return;
        }

        if (!arrow_is_active)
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
        offset = R_arm.InverseTransformPoint(bow_point.position).y + 1.607f;
        R_arm_part.localPosition = new Vector2(0f, offset + distance / 4f);

        if (R_arm_part.localPosition.y > 0.029f)
        {
            R_arm_spr_rnd.enabled = false;
        }
        else
        {
            R_arm_spr_rnd.enabled = true;
        }

        bowstring.SetPosition(1, new Vector3(-0.4f - distance / 4f, -0.1f, 0f));
    }

    private void Rotating()
    {
        angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg;
        if (angle > 65f)
        {
            angle = 65f;
        }
        else if (angle < -60f)
        {
            angle = -60f;
        }

        if (angle < 25f && angle > -25f)
        {
            head.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        else if (angle > 25f)
        {
            head.rotation = Quaternion.AngleAxis(25f, Vector3.forward);
        }
        else
        {
            head.rotation = Quaternion.AngleAxis(-25f, Vector3.forward);
        }

        R_arm.rotation = Quaternion.AngleAxis(angle + 90f, Vector3.forward);
        D = k * Mathf.Sin(angle * Mathf.Deg2Rad);
        deg = Mathf.Asin(D) * Mathf.Rad2Deg;
        required_angle = 180f - deg - angle + 90f;
        L_arm.rotation = Quaternion.AngleAxis(-required_angle, Vector3.forward);
        bow.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -(90f + deg)));

        directionVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
    }

    private void LunchArrow()
    {
        if (power < 71)
        {
            return;
        }
        arrow.SetActive(false);
        arrow_is_active = false;

        int id = 0;
        if (countArrow > 0)//особая стрела
        {
            id = CurrentWeaponId();
        }
        GameObject bulletInstance = Instantiate(bullets[id], arrow.transform.position, arrow.transform.rotation);
        force = Mirror(directionVector) * vDistance.magnitude * power;
        bulletInstance.GetComponent<Rigidbody2D>().AddForce(force);
        bulletInstance.GetComponent<Arrrow_Controller_K>().PlayerNumber(player_name);

        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        }
        Player_statistics.arrows_count++;

        if (countArrow > 0)
        {
            countArrow--;
            RefreshArrowSlot(countArrow);
            if (countArrow == 0)
            {
                ArrowEffect();
            }
        }
    }

    public void ArrowEffect()//Показать эффект особой стрелы, пока они есть
    {
        for (int i = 0; i < arrowsEffect.Length; i++)
        {
            arrowsEffect[i].SetActive(false);
        }
        if (countArrow == 0)
        {
            return;
        }
        arrowsEffect[CurrentWeaponId() - 1].SetActive(true);
    }

    public void Freeze()
    {
        is_Frozen = true;
        isAiming = false;
    }

    public void UnFreeze()
    {
        is_Frozen = false;
    }

    private void ResetBowString()
    {
        bowstring.SetPosition(0, new Vector3(-0.4f, 1.38f, 0f));
        bowstring.SetPosition(1, new Vector3(-0.4f, 0.1f, 0f));
        bowstring.SetPosition(2, new Vector3(-0.4f, -1.38f, 0f));
    }

    public void KillPlayer()
    {
        is_Dead = true;
        isAiming = false;
        R_arm_part.GetComponent<Rigidbody2D>().isKinematic = false;
        R_arm_part.GetComponent<HingeJoint2D>().enabled = true;

        ResetBowString();
        R_arm_part.localPosition = new Vector2(0f, -0.76f);
        R_arm_spr_rnd.enabled = true;

        RefreshArrowSlot(0);//the special arrows go with the dead archer

        Invoke("ReleaseBowAfterDeath", Random.Range(0.1f, 0.3f));
        Invoke("ReleaseArrowAfterDeath", Random.Range(0.1f, 0.3f));
        Destroy(gameObject, 4f);//after the respawned archer has taken its place in Player_Spawner_K
    }

    private void ReleaseBowAfterDeath()
    {
        bow.transform.SetParent(null);
        bow.GetComponent<Rigidbody2D>().isKinematic = false;
        bow.GetComponent<Rigidbody2D>().velocity = L_arm_part.GetComponent<Rigidbody2D>().velocity;
        Destroy(bow.gameObject, 4f);
    }

    private void ReleaseArrowAfterDeath()
    {
        arrow.transform.SetParent(null);
        arrow.GetComponent<Rigidbody2D>().isKinematic = false;
        arrow.GetComponent<Rigidbody2D>().velocity = R_arm_part.GetComponent<Rigidbody2D>().velocity;
        Destroy(arrow, 4f);
    }
}
