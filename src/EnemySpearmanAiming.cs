/*
 * Runs an enemy's repeating throw at the player. StartShooting waits minShotDelay to maxShotDelay, then
 * FindAngleAndPower picks a random launch angle and solves the speed a projectile under gravity
 * 9.81 needs to reach the target. Rotate then turns the body to that angle over 0.3 seconds.
 * LaunchSpear fires the throw animation, and LaunchSimpleSpear spawns the flying spear with a
 * random speed offset and restarts the cycle; ShowSpear re-arms throwing. Once KillEnemy sets
 * is_Dead, each step returns early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class EnemySpearmanAiming : MonoBehaviour
{
    Vector2 directionVector;
    public Transform r_arm_part;
    public Transform head;
    public Transform body;

    public bool isAiming;
    public GameObject spear;
    public GameObject bullet;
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

    Transform target;

    bool can_throw_spear;

    private void Start()
    {
        target = SingleGameController_1.instance.player.transform;
        angle = 0;
        can_throw_spear = true;
        StartShooting();
    }

    float time_between_shots;
    public float minShotDelay;
    public float maxShotDelay;
    float startTime;
    float previousAngle;
    void StartShooting()
    {
        if(SingleGameController_1.instance.isPlayerDead || is_Dead)
        {
            return;
        }

        time_between_shots = Random.Range(minShotDelay, maxShotDelay);
        Invoke("FindAngleAndPower", time_between_shots);
    }

    void FindAngleAndPower()
    {
        if (is_Dead)
        {
            return;
        }

        spear.SetActive(true);
        previousAngle = angle;
        float otherX = target.position.x;
        float otherY = target.position.y;
        float myX = transform.position.x;
        float myY = transform.position.y;

        Vector2 rotatingDistance = new Vector2(myX - otherX, myY - otherY);
        rotatingDistance.Normalize();
        // Angle in degrees of the line from the target to this enemy; an enemy at (10,0) and a
        // target at (0,0) give 0.
        required_angle = Mathf.Asin(rotatingDistance.y)*Mathf.Rad2Deg;

        // After two deaths the upper bound drops from 5 to 15 degrees below required_angle; with
        // required_angle 0 the angle is drawn from −60 to −15.
        if(GlobalVariables.deaths_from_first_enemy_count >= 2)
        {
            angle = Random.Range(-60, required_angle - 15f);
        }
        else
        {
            angle = Random.Range(-60, required_angle - 5f);
        }


        float dx = otherX - myX;
        // Flight time squared, from myY + dx·tan(angle) − 9.81·t²/2 = otherY; in the example with
        // angle −45, dx = −10 and dt = 2·10/9.81 ≈ 2.04. A negative result makes Sqrt, and so
        // power, NaN.
        float dt = (2 * (myY + ((otherX - myX) * Mathf.Tan(angle * Mathf.Deg2Rad)) - otherY)) / 9.81f;
        float sqrt_dt = Mathf.Sqrt(dt);

        // Launch speed is (dx/t)/cos(angle): −10/1.43/0.707 ≈ −9.9, and the negative sign turns
        // the force toward a target on the left.
        power = (dx / sqrt_dt) / Mathf.Cos(angle * Mathf.Deg2Rad);
        distance = power / 6;

        if(distance > 6f)
        {
            distance = 6f;
        }

        startTime = Time.time;
        StartCoroutine("Rotate");
    }

    IEnumerator Rotate()
    {
        if (is_Dead)
        {
            StopCoroutine("Rotate");
            yield return null;
        }

        float current_angle = -500;
        float t = 0;
        // t passes 1 after 0.3 seconds; Lerp clamps it, so the body ends exactly at angle before
        // the throw is queued.
        while (t <= 1)
        {
            t = (Time.time - startTime) / 0.3f;
            current_angle = Mathf.Lerp(previousAngle, angle, t);
            RotateHandsAndBow(current_angle);
            yield return null;
        }
        Invoke("LaunchSpear", 0.3f);
    }

    void RotateHandsAndBow(float a)
    {
        if (is_Dead)
        {
            return;
        }

        // The head follows the final angle, held within ±25 degrees, while the body follows the
        // interpolated a.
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


        body.rotation = Quaternion.AngleAxis(a, Vector3.forward);
        directionVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
    }

    void LaunchSpear()
    {
        if (is_Dead)
        {
            return;
        }

        anim.SetTrigger("throw_spear");
        can_throw_spear = false;

    }


    public void KillEnemy()
    {
        is_Dead = true;
        CancelInvoke("FindAngleAndPower");
        CancelInvoke("LaunchingArrow");
        // The held spear is then detached and given the arm's velocity, so it falls with the body.
        Invoke("ReleaseSpearAfterDeath", Random.Range(0.1f, 0.3f));
    }

    void ReleaseSpearAfterDeath()
    {
        spear.transform.SetParent(null);
        spear.GetComponent<Rigidbody2D>().isKinematic = false;
        spear.GetComponent<Rigidbody2D>().velocity = r_arm_part.GetComponent<Rigidbody2D>().velocity;
        return;
    }

    void LaunchSimpleSpear()
    {
        if (is_Dead)
        {
            return;
        }

        spear.SetActive(false);

        float x = Mathf.Cos(angle * Mathf.Deg2Rad);
        float y = Mathf.Sin(angle * Mathf.Deg2Rad);

        spearInstance = Instantiate(bullet, spear.transform.position, spear.transform.rotation);

        power = power + GetPowerOffset();
        // With power −9.9 at −45 degrees the force is about (−1365, 1365), up and to the left.
        Vector2 force = new Vector2(x * 195 * power, y * 195 * power);

        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);


        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        }

        // Schedules the next aim unless the player or this enemy is dead.
        StartShooting();

        Invoke("ShowSpear", spear_throw_anim.length - 0.8f);
        

    }

    void ShowSpear()
    {
        spear.SetActive(true);
        can_throw_spear = true;
    }

    float GetPowerOffset()
    {
        float result = 0;
        // Spread by time_between_shots: up to 1.5 s gives ±4, up to 2 s ±3.5, up to 3 s ±2.5, and
        // anything longer ±4; so 2.4 s gives an offset in [−2.5, 2.5].
        if (time_between_shots <= 1.5f)
        {
            result = Random.Range(-4f, 4f);
        }
        else if (time_between_shots > 1.5f && time_between_shots <= 2f)
        {
            result = Random.Range(-3.5f, 3.5f);
        }
        else if (time_between_shots > 2f && time_between_shots <= 3f)
        {
            result = Random.Range(-2.5f, 2.5f);
        }
        else
        {
            result = Random.Range(-4f, 4f);
        }

        return result;
    }

}
