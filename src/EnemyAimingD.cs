/*
 * The enemy archer's aim-and-shoot loop, aimed the way ME_Aiming aims but at the player. Every
 * 1 to 3 seconds FindAngleAndPower picks a random launch angle and solves the speed an arrow
 * under gravity 9.81 needs to land on the player; Rotate turns head, arms and bow there and
 * draws the string over 0.5 seconds, and LaunchingArrow shoots the bullet prefab (an e_arrow,
 * which hurts the player through PlayerCriticalPointD). The archer stands right of the player.
 * A hit spoils the next shot (SetMissOffset). Freeze stops the loop, UnFreeze starts it again,
 * and KillEnemy stops it for good and drops the bow and the arrow.
 */
using System.Collections;
using UnityEngine;

public class EnemyAimingD : MonoBehaviour
{
    public Transform R_arm, L_arm, R_arm_part, L_arm_part, head, bow, bow_point;
    public SpriteRenderer R_arm_spr_rnd;
    public LineRenderer bowstring;
    public GameObject arrow, bullet;
    public AudioClip[] lunching_arrow_sound;

    public bool with_apple;     //  the archer carries an apple (E_dead drops it)

    Transform target;
    float k;
    float previousAngle, angle, power, distance, startTime;
    float miss_offset;
    bool is_Dead;
    bool is_frozen;

    void Start()
    {
        target = SingleGameController_1.instance.player.transform;
        k = 0.4334147f;
        angle = 0;
        bowstring.SetVertexCount(3);
        bowstring.sortingOrder = 3;
        StartShooting();
    }

    void StartShooting()
    {
        if (SingleGameController_1.instance.isPlayerDead || is_Dead || is_frozen)
            return;
        Invoke("FindAngleAndPower", Random.Range(1f, 3f));
    }

    void FindAngleAndPower()
    {
        arrow.SetActive(true);
        previousAngle = angle;
        float Xt = target.position.x, Yt = target.position.y;
        float Xs = transform.position.x, Ys = transform.position.y;
        Vector2 v2 = new Vector2(Xs - Xt, Ys - Yt);
        v2.Normalize();
        float v2_angle = Mathf.Asin(v2.y) * Mathf.Rad2Deg;
        angle = Random.Range(-60, v2_angle - 5);
        float dx = Xt - Xs;
        float sqrt = Mathf.Sqrt(2 * (Ys + dx * Mathf.Tan(angle * Mathf.Deg2Rad) - Yt) / 9.81f);
        power = dx / sqrt / Mathf.Cos(angle * Mathf.Deg2Rad);   //  < 0: the shot goes left
        distance = Mathf.Min(-power / 6, 6);                     //  how far the string is drawn
        startTime = Time.time;
        StartCoroutine(Rotate());
    }

    IEnumerator Rotate()
    {
        float t = 0;
        while (t <= 1)
        {
            if (is_Dead || is_frozen)
                yield break;
            t = (Time.time - startTime) / 0.5f;
            RotateHandsAndBow(Mathf.Lerp(previousAngle, angle, t), Mathf.Lerp(0, distance, t));
            yield return null;
        }
        Invoke("LaunchingArrow", 0.5f);
    }

    void RotateHandsAndBow(float a, float d)
    {
        if (a < 25 && a > -25)
            head.rotation = Quaternion.AngleAxis(a, Vector3.forward);

        R_arm.rotation = Quaternion.AngleAxis(a - 90, Vector3.forward);
        float asin = Mathf.Asin(k * Mathf.Sin(a * Mathf.Deg2Rad)) * Mathf.Rad2Deg;
        float b = 180 - asin - a - 90;
        L_arm.rotation = Quaternion.AngleAxis(-b, Vector3.forward);

        float offset = R_arm.InverseTransformPoint(bow_point.position).y + 1.607f;
        R_arm_part.localPosition = new Vector2(0, offset + d / 4);
        R_arm_spr_rnd.enabled = R_arm_part.localPosition.y <= 0.029f;

        bow.localRotation = Quaternion.Euler(new Vector3(0, 0, -(90 + asin)));
        bowstring.SetPosition(1, new Vector3(-0.4f - d / 4, 0.1f, 0));
    }

    void LaunchingArrow()
    {
        arrow.SetActive(false);
        float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
        float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
        power += Random.Range(-1f, 1f) + miss_offset;
        miss_offset = 0;
        GameObject arrowObj = Instantiate(bullet, arrow.transform.position, arrow.transform.rotation);
        arrowObj.GetComponent<Rigidbody2D>().AddForce(new Vector2(cos * 195 * power, sin * 195 * power));
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        ResetBowString();
        StartShooting();
    }

    void ResetBowString()
    {
        bowstring.SetPosition(0, new Vector3(-0.4f, 1.38f, 0));
        bowstring.SetPosition(1, new Vector3(-0.4f, 0.1f, 0));
        bowstring.SetPosition(2, new Vector3(-0.4f, -1.38f, 0));
    }

    //  Called on every hit: the next arrow leaves slower (power is negative) and falls short
    public void SetMissOffset()
    {
        miss_offset = Random.Range(3f, 5f);
    }

    public void Freeze()
    {
        is_frozen = true;
        CancelInvoke("FindAngleAndPower");
        CancelInvoke("LaunchingArrow");
    }

    public void UnFreeze()
    {
        is_frozen = false;
        StartShooting();
    }

    public void KillEnemy()
    {
        is_Dead = true;
        CancelInvoke("FindAngleAndPower");
        CancelInvoke("LaunchingArrow");
        R_arm_part.GetComponent<Rigidbody2D>().isKinematic = false;
        R_arm_part.GetComponent<HingeJoint2D>().enabled = true;
        ResetBowString();
        R_arm_part.localPosition = new Vector2(0, -0.76f);
        R_arm_spr_rnd.enabled = true;
        Invoke("ReleaseArrow", Random.Range(0.1f, 0.3f));
        Invoke("ReleaseBow", Random.Range(0.1f, 0.3f));
    }

    void ReleaseBow()
    {
        bow.SetParent(null);
        bow.GetComponent<Rigidbody2D>().isKinematic = false;
        bow.GetComponent<Rigidbody2D>().velocity = L_arm_part.GetComponent<Rigidbody2D>().velocity;
        Destroy(bow.gameObject, 4);
    }

    void ReleaseArrow()
    {
        arrow.transform.SetParent(null);
        arrow.GetComponent<Rigidbody2D>().isKinematic = false;
        arrow.GetComponent<Rigidbody2D>().velocity = R_arm_part.GetComponent<Rigidbody2D>().velocity;
        Destroy(arrow, 4);
    }
}
