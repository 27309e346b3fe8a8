/*
 * Moves a flying enemy with DOTween in an endless chain: each finished tween calls NextMove, which
 * picks at random between gliding to a random point and shooting. Shooting stops the current
 * tween, starts a short 4-unit hop to the right and launches a fireball. The fireball uses the
 * same arc calculation as the mage's, aiming up to 10 degrees below the line to the player.
 */
using UnityEngine;
using DG.Tweening;

public class FlyingEnemy_1 : MonoBehaviour
{
    public GameObject fireball;
    private float angle;
    private float power;
    public AudioClip[] lunching_fireball_sound;
    public Transform fireball_spawn_point;
    E_hp hp;
    Transform target;

    void Start()
    {
        target = SingleGameController_1.instance.player.transform;
        SpawnFlyingEnemy();
    }

    void SpawnFlyingEnemy()
    {
        // The entry tween goes to a random integer x from 0 to 13 (the int overload of
        // Random.Range excludes 14) at height 11.
        Vector2 new_pos = new Vector2(Random.Range(0, 14), 11);
        transform.DOMove(new_pos, 0.5f).OnComplete(NextMove);
    }

    void NextMove()
    {
        if (Random.value > 0.5f)
        {
            MoveFlyingEnemy();
        }
        else
        {
            Shoot();
        }
    }

    void MoveFlyingEnemy()
    {
        Vector2 new_pos = GetTargetPos();
        // Duration is distance divided by 8, which gives a constant speed of 8 units per second;
        // for example, 16 units takes 2 seconds.
        float move_time = Vector2.Distance(transform.position, new_pos) / 8;
        transform.DOMove(new_pos, move_time).SetEase(Ease.Linear).OnComplete(NextMove);
    }

    Vector2 GetTargetPos()
    {
        return new Vector2(Random.Range(-3f, 14f), Random.Range(-10f, 10f));
    }

    void Shoot()
    {
        Debug.Log("Shoot");
        // DOKill stops the running tween without completing it, so its OnComplete does not also
        // call NextMove and start a second chain.
        transform.DOKill();
        Vector2 new_pos = new Vector2(transform.position.x + 4, transform.position.y);
        transform.DOMove(new_pos, 0.2f).OnComplete(NextMove);
        FindAngleAndPower();
        LaunchingArrow();
    }

    void FindAngleAndPower()
    {
        float x1 = target.position.x;
        float y1 = target.position.y;
        float x0 = transform.position.x;
        float y0 = transform.position.y;
        Vector2 v = new Vector2(x0 - x1, y0 - y1);
        v.Normalize();
        float ang = Mathf.Asin(v.y) * Mathf.Rad2Deg;
        angle = Random.Range(-40, ang - 10);
        float dist = x1 - x0;
        float t = ((y0 + (x1 - x0) * Mathf.Tan(angle * Mathf.Deg2Rad) - y1) * 2) / 9.81f;
        float tt = Mathf.Sqrt(t);
        power = dist / tt / Mathf.Cos(angle * Mathf.Deg2Rad);
    }

    void LaunchingArrow()
    {
        float cos_a = Mathf.Cos(angle * Mathf.Deg2Rad);
        float sin_a = Mathf.Sin(angle * Mathf.Deg2Rad);
        GameObject f_ball = Instantiate(fireball, fireball_spawn_point.position, fireball_spawn_point.rotation);
        power += GetPowerOffset();
        Vector2 start_velocity = new Vector2(cos_a * 90 * power, sin_a * 90 * power);
        f_ball.GetComponent<Rigidbody2D>().AddForce(start_velocity);
        if (GlobalVariables.sound)
        {
            // A random launch clip plays at the world origin when sound is enabled.
            AudioSource.PlayClipAtPoint(lunching_fireball_sound[Random.Range(0, lunching_fireball_sound.Length)], Vector3.zero);
        }
    }

    float GetPowerOffset()
    {
        float off = 0;
        off = Random.Range(-1f, 1f);
        return off;
    }
}
