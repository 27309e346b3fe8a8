/*
 * Turns a mouse drag into the player's spear throw. Update records the press point, refreshes the
 * current point while the button is held, and calls LaunchSpear on release. RotateAimingBlog
 * derives aim direction and power from the drag, and Rotating turns head and body and shows the
 * aiming hint. LaunchSpear only triggers the throw animation; LaunchSimpleSpear spawns the flying
 * spear, and ShowSpear later re-arms can_throw_spear. Pausing skips all input, and KillPlayer
 * stops aiming and drops the held spear.
 */
using UnityEngine;


public partial class SpearAiming : MonoBehaviour {
    Vector2 pos1, pos2;
    Vector2 fingerVector, previous_fingerVector, vDistance, directionVector;

    public Transform r_arm_part;
    public Transform head;
    public Transform body;

    public bool isAiming;
    float k;
    public GameObject spear;
    public GameObject[] spears;
    GameObject spearInstance;
    public bool is_Dead;
    public bool spear_is_active;
    float angle;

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

    // Use this for initialization
    void Start () {
        can_throw_spear = true;
    }


    private void Update()
    {
        if (PauseGame.instance.isPaused)
        {
            return;
        }


        if (Input.GetMouseButtonDown(0))
        {
            if (is_Dead)
            {
                return;
            }

            if (!isAiming)
            {
                isAiming = true;
            }

            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos1 = new Vector2(pos.x, pos.y);
        }
        // GetMouseButton is also true on the press frame, so pos2 equals pos1 there, and a tap
        // without a drag leaves power at 0.
        if (Input.GetMouseButton(0))
        {
            if (is_Dead)
            {
                return;
            }

            if (!isAiming)
            {
                return;
            }

            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos2 = new Vector2(pos.x, pos.y);

            RotateAimingBlog();
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (is_Dead)
            {
                return;
            }

            if (!isAiming)
            {
                return;
            }

            isAiming = false;
            LaunchSpear();
        }
        
    }

    void RotateAimingBlog()
    {
        if (!can_throw_spear)
        {
            return;
        }

        // Press point minus current point, so the throw points opposite the drag direction.
        fingerVector = pos1 - pos2;        
        if (previous_fingerVector == fingerVector)
        {
            return;
        }

        fingerVector.Normalize();

        vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6);
        // Drag length is capped at 6 units, so power runs from 0 to 852; a 3-unit drag gives 426.
        power = vDistance.magnitude * 142;

        Moving();
        // Below 71, which is a drag under 0.5 units, the pose and the hint stay unchanged.
        if (power < 71)
        {
            return;
        }        
        Rotating();

        previous_fingerVector = fingerVector;
    }

    void Moving()
    {
        distance = Vector2.Distance(pos1, pos2);
        if (distance > 6f)
        {
            distance = 6f;
        }
    }

    void Rotating()
    {        
        angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg - 0;

        // Aim is limited to −60..65 degrees, and the head to ±25 within that.
        if (angle > 65)
        {
            angle = 65;
        }
        else if (angle < -60)
        {
            angle = -60;
        }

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


        body.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        directionVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

        AimTips.instance.ShowAimingTip(pos2, distance, directionVector, spear.transform.position);
    }

    void LaunchSpear()
    {
        // Release throws only if the last drag reached 71 and no throw is in progress.
        if (power < 71 || !can_throw_spear)
        {
            return;
        }


        anim.SetTrigger("throw_spear");
        can_throw_spear = false;
        
    }

    public void KillPlayer()
    {
        anim.enabled = false;
        is_Dead = true;
        CancelInvoke("FindAngleAndPower");
        CancelInvoke("LaunchingArrow");
        ResetBowString();
        // After 0.1 to 0.3 seconds the held spear drops free with the arm's velocity.
        Invoke("ReleaseSpearAfterDeath", Random.Range(0.1f, 0.3f));
    }

    void ResetBowString()
    {
    }

    void ReleaseSpearAfterDeath()
    {
        spear.transform.SetParent(null);
        spear.GetComponent<Rigidbody2D>().isKinematic = false;
        spear.GetComponent<Rigidbody2D>().velocity = r_arm_part.GetComponent<Rigidbody2D>().velocity;
        return;
    }

    public void LaunchSimpleSpear()
    {
        spear.SetActive(false);
        spearInstance = Instantiate(spears[0], spear.transform.position, spear.transform.rotation);
        // The force is always 6·852 = 5112 along the aim, whatever the drag length.
        Vector2 force = new Vector2(directionVector.x * 6 * 852, directionVector.y * 6 * 852);
        
        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);

        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        }

        Player_statistics.arrows_count++;
        
        // can_throw_spear stays false until 0.1 seconds before the throw clip ends.
        Invoke("ShowSpear", spear_throw_anim.length - 0.1f);

    }

    void ShowSpear()
    {
        spear.SetActive(true);
        can_throw_spear = true;
    }
}
