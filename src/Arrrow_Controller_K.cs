/*
 * Controls a thrown projectile. While it flies it turns to face its velocity; on a trigger contact
 * it linecasts from its root to the tip point to find which helmet, shield, enemy or player
 * collider the shaft crossed. A hit sets isStack, which stops rotation, ignores later triggers and
 * marks the projectile as landed. Shield, enemy and player hits also freeze the body, parent it to
 * the struck collider and pass damage to that target, while helmet hits only switch off the
 * collider. Explosive projectiles (damage_type 4) spawn an explosion and destroy themselves
 * instead, and Arrow-tagged ones destroyed without landing report a miss.
 */
using UnityEngine;

public class Arrrow_Controller_K : MonoBehaviour
{
    /// <summary>
    /// Once true, FixedUpdate and OnTriggerEnter2D bail out, SpawnExplotion does nothing and
    /// OnDestroy reports no miss.
    /// </summary>
    private bool isStack;
    public bool isFollowTrajectory;

    public Rigidbody2D bulletRigidbody;
    public Transform blade;
    public Transform point;
    public SpriteRenderer blade_spr_rnd;
    public GameObject mini_explosion;
    public GameObject explosion;

    public float damage;
    public int damage_type;//1 - огонь (всегда bouble), 2 - обычный наконечник, 3 - летающая (или куча), 4 - взрывная, 5 - двойная, 6 - мини-стрелы

    public GameObject smoke;
    public ParticleSystem particle_on_arrow;
    /// <summary>
    /// Plain string slot for the owner, set and read through PlayerNumber and PlayerName.
    /// </summary>
    public string playerNumber;

    void Start()
    {
    }

    public void PlayerNumber(string num)
    {
        playerNumber = num;
    }

    public string PlayerName()
    {
        return playerNumber;
    }

    void FixedUpdate()
    {
        if (isStack) { return; }

        if (isFollowTrajectory)
        {
            // Zero velocity would give Atan2(0, 0) = 0 and snap the projectile flat, so the
            // rotation is held instead.
            if(bulletRigidbody.velocity.magnitude != 0)
            {
                float rotation = Mathf.Atan2(bulletRigidbody.velocity.y, bulletRigidbody.velocity.x) * Mathf.Rad2Deg;
                bulletRigidbody.MoveRotation(rotation);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(isStack) { return; }
        // Ground hits do not return; the checks below still run, but with isStack now set their
        // hit handlers do nothing.
        if (other.tag == "Ground")
        {
            if (!isStack)
            {
                isStack = true;
                isFollowTrajectory = false;
                Destroy(gameObject, 5f);
            }
            GetComponentInChildren<Collider2D>().enabled = false;
            // Turning off simulation freezes it in place, and the blade is drawn behind other
            // sprites so it looks embedded until the 5 s destroy.
            bulletRigidbody.simulated = false;

            blade_spr_rnd.sortingOrder = -10;
        }

        // Each branch returns, so a collider matching several tests is handled by the first:
        // helmet, then shield, enemy, player.
        if (other.name == "Helmet" || other.tag == "helmet")
        {
            CollideWithHelmet(other);
            return;
        }

        if (other.tag == "shield")
        {
            CollideWithShield(other);
            return;
        }

        if (other.tag == "Enemy")
        {
            CollideWithEnemy(other);
            return;
        }



        if (other.tag == "Player")
        {
            CollideWithPlayer(other);
            return;
        }
        
    }

    private void CollideWithPlayer(Collider2D other)
    {
        // The trigger only tells that something was touched; the linecast from the root to point
        // lists the colliders along the shaft, and the first one that matches a branch handles the
        // hit and ends the loop.
        RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);
        for(int i=0; i< hits.Length; i++)
        {
            if(hits[i].collider == null) { continue; }
            if(hits[i].collider.tag == "helmet")
            {
                // For damage_type 4 this explodes and sets isStack, so the block below is skipped
                // and the target takes no hit.
                SpawnExplotion(hits[i].point);
                if (!isStack)
                {
                    isStack = true;
                    isFollowTrajectory = false;
                    // The collider goes off but the body stays simulated, so the arrow keeps
                    // moving without a collider until it is destroyed after 4 s.
                    GetComponentInChildren<Collider2D>().enabled = false;
                    hits[i].collider.GetComponent<HelmetController>().TakeHit();

                    GameObject m = Instantiate(mini_explosion, hits[i].point, transform.rotation);
                    Destroy(m, 0.04f);
                    Destroy(gameObject, 4f);
                    break;
                }
            }
            else if (hits[i].collider.tag == "Player")
            {
                SpawnExplotion(hits[i].point);
                if (!isStack)
                {
                    isStack = true;
                    isFollowTrajectory = false;
                    GetComponentInChildren<Collider2D>().enabled = false;
                    bulletRigidbody.simulated = false;
                    blade_spr_rnd.sortingOrder = -10;

                    // Parenting makes the stuck arrow follow the struck body part; the target gets
                    // the blade, the arrow's rotation and damage_type.
                    transform.SetParent(hits[i].collider.transform);

                    hits[i].collider.GetComponent<E_criticalPoint_K>().TakeHit(blade, bulletRigidbody.rotation, damage_type);
                    GameObject m = Instantiate(mini_explosion, hits[i].point, transform.rotation);
                    Destroy(m, 0.04f);
                    break;
                }
            }
        }
    }

    private void CollideWithEnemy(Collider2D other)
    {
        RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);
        for (int i=0; i< hits.Length; i++)
        {
            if(hits[i].collider==null) { continue; }
            // Helmets are matched by name here, while CollideWithPlayer matches the helmet tag.
            if(hits[i].collider.name == "Helmet")
            {
                SpawnExplotion(hits[i].point);
                if (!isStack)
                {
                    isStack = true;
                    isFollowTrajectory = false;
                    GetComponentInChildren<Collider2D>().enabled = false;
                    hits[i].collider.GetComponent<HelmetController>().TakeHit();

                    GameObject m = Instantiate(mini_explosion, hits[i].point, transform.rotation);
                    Destroy(m, 0.04f);
                    Destroy(gameObject, 4f);
                    break;
                }
            }
            else if (hits[i].collider.tag == "shield")
            {
                SpawnExplotion(hits[i].point);
                if (!isStack)
                {
                    isStack = true;
                    isFollowTrajectory = false;
                    GetComponentInChildren<Collider2D>().enabled = false;
                    bulletRigidbody.simulated = false;

                    // The shaft is drawn at order 8 and the blade at -10, so the head disappears
                    // behind the shield.
                    GetComponent<SpriteRenderer>().sortingOrder = 8;
                    blade_spr_rnd.sortingOrder = -10;

                    transform.SetParent(hits[i].collider.transform);
                    hits[i].collider.GetComponent<Shield>().TakeHit(damage_type, damage);

                    DeleteSmoke();
                    break;
                }
            }
            else if (hits[i].collider.tag == "Enemy")
            {
                SpawnExplotion(hits[i].point);
                if (!isStack)
                {
                    isStack = true;
                    isFollowTrajectory = false;
                    GetComponentInChildren<Collider2D>().enabled = false;
                    bulletRigidbody.simulated = false;
                    blade_spr_rnd.sortingOrder = -10;
                    transform.SetParent(hits[i].collider.transform);

                    GameObject m = Instantiate(mini_explosion, hits[i].point, transform.rotation);
                    hits[i].collider.GetComponent<E_criticalPoint_K>().TakeHit(blade, bulletRigidbody.rotation, damage_type);
                    Destroy(m, 0.04f);
                    DeleteSmoke();
                    break;
                }
            }
        }
    }

    private void CollideWithHelmet(Collider2D other)
    {
        RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider == null) { continue; }
            if (hits[i].collider.name == "Helmet")
            {
                SpawnExplotion(hits[i].point);
                if (!isStack)
                {
                    isStack = true;
                    isFollowTrajectory = false;
                    GetComponentInChildren<Collider2D>().enabled = false;
                    hits[i].collider.GetComponent<HelmetController>().TakeHit();

                    GameObject m = Instantiate(mini_explosion, hits[i].point, transform.rotation);
                    Destroy(m, 0.04f);
                    Destroy(gameObject, 4f);
                    break;
                }
            }
        }
    }

    private void CollideWithShield(Collider2D other)
    {
        RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider == null) { continue; }
            if (hits[i].collider.tag == "shield")
            {
                SpawnExplotion(hits[i].point);
                if (!isStack)
                {
                    isStack = true;
                    isFollowTrajectory = false;
                    GetComponentInChildren<Collider2D>().enabled = false;
                    bulletRigidbody.simulated = false;

                    GetComponent<SpriteRenderer>().sortingOrder = 8;
                    blade_spr_rnd.sortingOrder = -10;

                    transform.SetParent(hits[i].collider.transform);
                    // The shield receives damage_type and damage rather than the blade and
                    // rotation that body hits pass.
                    hits[i].collider.GetComponent<Shield>().TakeHit(damage_type, damage);

                    DeleteSmoke();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Lets other code mark the projectile as landed or flying, which also decides whether
    /// OnDestroy reports a miss.
    /// </summary>
    public void SetStack(bool value)
    {
        isStack = value;
    }

    private void SpawnExplotion(Vector2 pos)
    {
        // Only explosive projectiles that are still flying explode; setting isStack first keeps
        // later hits and OnDestroy from acting on this one.
        if (damage_type != 4 || isStack) { return; }
        
        Instantiate(explosion, pos, transform.rotation);
        isStack = true;
        Destroy(gameObject);
    }

    private void DeleteSmoke()
    {
        // Types 1 and 3 lose their smoke object on a shield or enemy hit; type 1 also starts its
        // particle effect.
        if (damage_type ==1 || damage_type == 3)
        {
            smoke.SetActive(false);
        }
        if(damage_type == 1)
        {
            particle_on_arrow.Play();
        }
    }

    private void OnDestroy()
    {
        // Only Arrow-tagged projectiles that never landed count as misses; every hit, ground
        // included, sets isStack first.
        if (tag != "Arrow" || isStack) { return; }
        Player_statistics.ArrowHit(false, false, false);
    }
}
