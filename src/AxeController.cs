/*
 * Controls a thrown projectile in Unity 2D, whether an axe, a spear or an arrow-type shot. In
 * flight it turns to face its velocity each physics step, and axes also spin. Trigger contacts are
 * routed by tag from OnTriggerEnter2D through the CollideWith methods to the ImpactWith methods.
 * Those either embed the projectile (simulation off, parented to the target, drawn behind it),
 * deflect it (velocity zeroed, torque added, destroyed after 4 seconds), or, for damage_type 4,
 * spawn an explosion and destroy the hierarchy. isStack is the shared state: once Stack sets it,
 * movement, spinning, trigger handling and most impact methods stop, and force on the hit body is
 * applied a frame later by the TransferArrowImpact coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AxeController : MonoBehaviour 
{
    /// <summary>
    /// Selects axe behaviour: the flight time is read in Start, Update spins the object, and the
    /// handle object is re-parented under this one when it embeds.
    /// </summary>
    public bool isAxe;
    public bool isSpear;
    /// <summary>
    /// Stuck or spent flag. While it is true, FixedUpdate, Update, OnTriggerEnter2D and the guarded
    /// impact methods return early, and OnDestroy records nothing.
    /// </summary>
    public bool isStack;

    /// <summary>
    /// Flight time from AimTips.TimeAxeFlying, set once in Start for axes and used by Update to
    /// pick the spin speed.
    /// </summary>
    private float timer;

    public bool isFollowTrajectory = true;

    public Rigidbody2D bulletRigidbody;

    public Transform blade;
    /// <summary>
    /// Base spin angle in degrees, scaled by 1/timer in Update.
    /// </summary>
    public float angleBlade;

    public SpriteRenderer blade_spr_rnd;

    /// <summary>
    /// Set by HandleContact; makes Update and OnTriggerEnter2D ignore this object.
    /// </summary>
    public bool isHandle;

    public GameObject handle;

    public GameObject explosion;

    /// <summary>
    /// Case values handled here: 4 explodes on impact, 6 ignores helmets, blocks and shields and
    /// does not stick in flesh but still deals damage, and 1 plays particle_on_arrow when
    /// embedding.
    /// </summary>
    public int damage_type;

    public float damage;

    public bool delete_smoke_after_stack;

    public GameObject smoke;

    public GameObject blood;

    public ParticleSystem particle_on_arrow;

    /// <summary>
    /// For non-axes, Start fills rgb and bulletRigidbody with this object's own Rigidbody2D. For
    /// axes, Start leaves both as assigned in the Inspector.
    /// </summary>
    public Rigidbody2D rgb;

    public Transform tr;



    /// <summary>
    /// When true, Start uses the aiming reference already assigned instead of AimTips.instance, and
    /// an object tagged 'Arrow' can also hit a 'Player'.
    /// </summary>
    public bool isTwoPlayerInOneScreen;//два чувака в одном экране

    public AimTips aiming;


    /// <summary>
    /// Owner index compared with DetectPlayer.Player(), so colliders of the thrower are ignored in
    /// OnTriggerEnter2D and HandleContact.
    /// </summary>
    public int player;


    void Start()
    {
        if (!isAxe)
        {
            rgb = GetComponent<Rigidbody2D>();
            bulletRigidbody = GetComponent<Rigidbody2D>();
        }

        if (isAxe)
        {

            if (isTwoPlayerInOneScreen)//два чувака в одном экране
            {
                timer = aiming.TimeAxeFlying();
            }
            else
            {
                aiming = AimTips.instance;
                timer = aiming.TimeAxeFlying();
            }
        }
    }



    /// <summary>
    /// Points the body along its flight path while it is neither stuck nor released from following
    /// the trajectory.
    /// </summary>
    void FixedUpdate()
    {
        if (isStack)
        {
            return;
        }
        {
            if (isFollowTrajectory)
            {
                if (rgb.velocity.magnitude != 0)
                {
                    if (bulletRigidbody.velocity.magnitude != 0)
                    {
                        // Atan2 gives the heading of the velocity, e.g. velocity (1, 1) gives 45
                        // degrees and (0, -1) gives -90, which MoveRotation applies through
                        // physics.
                        float angle = Mathf.Atan2(bulletRigidbody.velocity.y, bulletRigidbody.velocity.x) * Mathf.Rad2Deg; // Angle in degrees

                        bulletRigidbody.MoveRotation(angle);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Spins only thrown axes that are neither grabbed nor stuck.
    /// </summary>
    void Update()
    {
        if (!isAxe)
        {
            return;
        }
        if (isHandle)
        {
            return;
        }
        if (isStack)
        {
            return;
        }

        // Very short throws (0.15 s or less) do not spin. For example, with angleBlade 360 a timer
        // of 0.4 turns 360/0.4 = 900 degrees per second, and a timer of 1 turns 720/1 = 720
        // degrees per second.
        if (timer <= 0.15f)
        {

        }
        else if (timer <= 0.5f)
        {
            tr.Rotate(new Vector3(0, 0, angleBlade / timer * Time.deltaTime));
        }
        else
        {
            tr.Rotate(new Vector3(0, 0, angleBlade * 2f / timer * Time.deltaTime));
        }
    }
    /// <summary>
    /// The order of the checks matters: grabbed, own-player and stuck contacts are dropped before
    /// any tag is examined.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (isHandle)
        {
            return;
        }
        // Skips colliders that belong to the same player number as this projectile.
        if (other.GetComponent<DetectPlayer>() && other.GetComponent<DetectPlayer>().Player() == player)
        {
            return;
        }
        if (isStack)
        {
            return;
        }

        // столкновение с землей
        if (other.tag == "Ground")//земля
        {
            if (!isStack)
            {
                isStack = true;
                isFollowTrajectory = false;
            }
            // GetComponentInChildren checks this object before its children. There is no return
            // after this block, but none of the later tag checks can match 'Ground', so nothing
            // else runs.
            GetComponentInChildren<Collider2D>().enabled = false;
            rgb.simulated = false;
            blade_spr_rnd.sortingOrder = -10;
        }


        //столкновение со шлемом
        if (other.tag == "helmet")
        {

            CollideWithHelmet(other);
            return;
        }

        //стокновение со стрелами
        if (other.tag == "Arrow" || other.tag == "e_arrow")
        {

            // Of other projectiles, only axes cause a reaction; plain arrows are passed through
            // either way.
            if (other.GetComponent<AxeController>() && other.GetComponent<AxeController>().isAxe)
            {
                CollideWithAxe(other);

            }
            return;
        }

        //стрелы в щиты
        if (other.tag == "shield" || other.tag == "shield_indestructible")//щиты
        {
            CollideWithShield(other);
            return;
        }

        if (other.tag == "block")
        {
            CollideWithBlock(other);
            return;
        }

        //player hits
        if (other.tag == "Enemy")
        {
            if(tag == "Arrow" || tag == "e_arrow")
            {
                CollideWithEnemy(other);
                return;
           }
        }

        // Enemy projectiles hit players in every mode. In two-player mode the check below also
        // lets 'Arrow' objects hit a player.
        if (other.tag == "Player" && tag == "e_arrow")
        {
            CollideWithPlayer(other);
            return;
        }


        ////два чувака в одном экране
        if (isTwoPlayerInOneScreen)
        {
            if (other.tag == "Player")
            {
                if (tag == "Arrow" || tag == "e_arrow")
                {
                    CollideWithPlayer(other);
                    return;
                }
            }
        }
    }




    /// <summary>
    /// From OnTriggerEnter2D this is only reached with a 'Player' tag, so it ends in
    /// ImpactWithFlesh with isPlayer true.
    /// </summary>
    void CollideWithPlayer(Collider2D other)
    {
        if (other.tag == "helmet")
        {
            ImpactWithHelmet(other);
        }
        else
        if (other.tag == "Player")
        {
            ImpactWithFlesh(other, true);
        }
    }

    /// <summary>
    /// From OnTriggerEnter2D this is only reached with an 'Enemy' tag, which leads to
    /// ImpactWithFlesh with isPlayer false.
    /// </summary>
    void CollideWithEnemy(Collider2D other)
    {
        if (other.tag == "helmet")
        {
            ImpactWithHelmet(other);
        }
        else
        if (other.tag == "shield" || other.tag == "shield_indestructible")
        {
            ImpactWithShield(other);
        }
        else if (other.tag == "Enemy")
        {
            ImpactWithFlesh(other, false);
        }
    }

    /// <summary>
    /// Marks the projectile stuck and stops the rotation sync in FixedUpdate. It can be called
    /// repeatedly with the same result.
    /// </summary>
    public void Stack()
    {
        isStack = true;
        isFollowTrajectory = false;
    }

    //Освновные методы коллизии стрелы
    void ImpactWithFlesh(Collider2D hit, bool  isPlayer)
    {
        // A projectile that is already stuck deals no further flesh damage.
        if (isStack )
        {
            return;
        }
        // Fire arrows only explode: SpawnExplotion destroys the hierarchy, so no damage call
        // follows.
        if(damage_type == 4)
        {
            SpawnExplotion(hit.transform.position);
            return;
        }
        // Every type except 6 embeds: it is parented under the hit transform so it moves with the
        // body part, and the push is queued for the end of the frame.
        if (damage_type != 6)
        {
            Stack();
            rgb.simulated = false;
            blade_spr_rnd.sortingOrder = -10;
            if (isSpear)
            {
                blade_spr_rnd.sortingOrder = -10;
            }
            if (isAxe)
            {
                handle.transform.SetParent (transform);
            }
            transform.SetParent(hit.transform);
            // The velocity is scaled by 30 into a force, e.g. (10, 0) becomes (300, 0) before the
            // spear multipliers in the coroutine.
            StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), (rgb.velocity * 30f), hit.name, isPlayer));
            DeleteSmoke();
        }

        // Damage is applied for every type that gets here, including 6, which passes through
        // without sticking.
        if (isPlayer)
        {
            hit.GetComponent<PlayerCriticalPointD>().TakeHit(blade, rgb.rotation, damage);
        }
        else
        {
            hit.GetComponent<E_criticalPoint>().TakeHit(blade, rgb.rotation, damage_type, damage);
        }
    }


    void CollideWithHelmet(Collider2D other)
    {
        if(other == null)
        {
        }
        if (other.tag == "helmet")
    {
            ImpactWithHelmet(other);
        }
    }

    /// <summary>
    /// Reached from OnTriggerEnter2D only for 'Arrow' or 'e_arrow' objects that carry an axe
    /// AxeController.
    /// </summary>
    void CollideWithAxe(Collider2D other)
    {
        if (other == null)
        {
        }
        else if (other.tag == "Arrow" || other.tag == "e_arrow")
        {
            ImpactWithAxe(other);
        }
    }

    /// <summary>
    /// Deflection: the projectile is marked stuck but stays simulated, so the torque spins it away
    /// until it is destroyed 4 seconds later.
    /// </summary>
    public void ImpactWithAxe(Collider2D hit)
    {
        if (isStack)
        {
            return;
        }

        if (hit.GetComponent<AxeController>())
        {
            SpawnExplotion(hit.transform.position);
            Stack();
            StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), (rgb.velocity * 30f), hit.name));
            rgb.velocity = Vector2.zero;
            if (isSpear)
            {
                // Spears get a random torque in ±100 and other weapons in ±500. In the else branch
                // below, Random.Range with equal bounds always gives exactly 100 or 500.
                rgb.AddTorque(Random.Range(-100f, 100f));
            }
            else
            {
                rgb.AddTorque(Random.Range(-500f, 500f));
            }
        }
        else
        {
            // This path expects a HelmetController on the hit object.
            SpawnExplotion(hit.transform.position);
            Stack();
            hit.GetComponent<HelmetController>().TakeHit();
            StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), (rgb.velocity * 30f), hit.name));
            rgb.velocity = Vector2.zero;
            if (isSpear)
            {
                rgb.AddTorque(Random.Range(100f, 100f));
            } else
            {
                rgb.AddTorque(Random.Range(500f, 500f));
            }
        }
        Effects.instance.SpawnSparks(hit.transform.position);

        // Deferred destruction; because isStack is already set, OnDestroy records no stat for it.
        Destroy(gameObject, 4f);

    }

    /// <summary>
    /// Type 6 passes through helmets. The rest bounce off, damage the helmet and spark.
    /// </summary>
    public void ImpactWithHelmet(Collider2D hit)
    {
        if (damage_type == 6)
        {
            return;
        }

        if (isStack)
        {
            return;
        }

        if((hit.GetComponent<HelmetController>() && hit.GetComponent<HelmetController>().is_on_player))
        {
            // Objects tagged 'Arrow' ignore helmets worn by a player; only other tags bounce off
            // them.
            if(tag == "Arrow")
            {
                Debug.Log("player spear collider with player helmet");
                return;
            }
            SpawnExplotion(hit.transform.position);
            Stack();
            hit.GetComponent<HelmetController>().TakeHit();
            StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), (rgb.velocity * 30f), hit.name));
            rgb.velocity = Vector2.zero;
            if (isSpear)
            {
                rgb.AddTorque(Random.Range(-100f, 100f));
            }
            else
            {
                rgb.AddTorque(Random.Range(-500f, 500f));
            }
        }
        else
        {
            SpawnExplotion(hit.transform.position);
            Stack();
            hit.GetComponent<HelmetController>().TakeHit();
            StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), (rgb.velocity * 30f), hit.name));
            rgb.velocity = Vector2.zero;
            if (isSpear)
            {
                rgb.AddTorque(Random.Range(100f, 100f));
            } else
            {
                rgb.AddTorque(Random.Range(500f, 500f));
            }
        }
        Effects.instance.SpawnSparks(hit.transform.position);

        // Removes the deflected projectile after 4 seconds, as in ImpactWithAxe.
        Destroy(gameObject, 4f);

    }

    void CollideWithShield(Collider2D other)
    {
        if (other.tag == "shield" || other.tag == "shield_indestructible")
        {
            // стрелы в щитах

            ImpactWithShield(other);
            Debug.Log("dmkjhbgsjkals");
        }
    }

    void CollideWithBlock(Collider2D other)
    {
        if (other.tag == "block")
        {
            // Only 'block' tags arrive here, so the hit always goes to ImpactWithBlock.
            ImpactWithBlock(other);
        }
    }

    void ImpactWithBlock(Collider2D hit)
    {
        if (damage_type == 6)
        {
            return;
        }
        // A fire arrow explodes here and sets isStack, so the guard below then returns.
        SpawnExplotion(hit.transform.position);
        if (isStack)
        {
            return;
        }
        Stack();
        rgb.velocity = Vector2.zero;
        // A block without DestructBlock leaves the projectile stuck with zero velocity but still
        // simulated.
        if (hit.GetComponent<DestructBlock>())
        {
            hit.GetComponent<DestructBlock>().Destructible(damage);
            // hp_block is read after Destructible has run. For example, 10 - 4 = 6 is at least 0,
            // so the projectile embeds; a negative result lets it drop loose.
            if (hit.GetComponent<DestructBlock>().hp_block - damage >= 0)
            {
                Stack();
                rgb.simulated = false;
                GetComponent<SpriteRenderer>().sortingOrder = 8;
                blade_spr_rnd.sortingOrder = -10;
                if (isAxe)
                {
                    handle.transform.SetParent(transform);
                }
                // The parent of this object, not the object itself, is attached to the block, so
                // this path needs the projectile to have a parent.
                transform.parent.SetParent(hit.transform);
                DeleteSmoke();
            }
            else
            {
                Stack();
                GetComponent<SpriteRenderer>().sortingOrder = 8;
                blade_spr_rnd.sortingOrder = -10;
                if (isAxe)
                {
                    handle.transform.SetParent(transform);
                }
                DeleteSmoke();
            }
         
        }
          
    }

    /// <summary>
    /// Called from CollideWithShield. The projectile is marked stuck even when it only bounces off.
    /// </summary>
    void ImpactWithShield(Collider2D hit)
    {
        if (damage_type == 6)
        {
            return;
        }
        SpawnExplotion(transform.position);
        Stack();

        // Breakable shields take double damage and the projectile bounces off with random spin,
        // without being parented.
        if (hit.tag == "shield")
        {
            if(hit.GetComponent<Shield>())
            {
                rgb.velocity = Vector2.zero;
                rgb.AddTorque(Random.Range(-500f, 500f));
                hit.GetComponent<Shield>().TakeHit(damage_type, damage * 2f);
                Effects.instance.SpawnBigWoodChips(transform.position);
                return;
            } else if (hit.GetComponent<Shield_Controller_Viking>())
            {
                rgb.velocity = Vector2.zero;
                rgb.AddTorque(Random.Range(-500f, 500f));
                hit.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage * 2f);
                Effects.instance.SpawnBigWoodChips(transform.position);
                return;
            }
       
        }

        // Indestructible shields deflect with metal sound and sparks, and draw the blade in front.
        // Only a Viking shield controller takes damage here.
        if (hit.tag == "shield_indestructible")
        {
            rgb.velocity = Vector2.zero;
            rgb.AddTorque(Random.Range(-500f, 500f));
            SoundEffects.instance.PlayMetalImpactSounds();
            blade_spr_rnd.sortingOrder = 8;
            Effects.instance.SpawnSparks(transform.position);
            if (hit.GetComponent<Shield_Controller_Viking>())
            {
                hit.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage);
            }
            return;
        }
        else
        {
            // Reached by a 'shield' collider with neither shield component; the wood chips depend
            // on weapon type, and the projectile then embeds below.
            if (isSpear)
            {
                Effects.instance.SpawnBigWoodChips(transform.position);

            } else
            {
                Effects.instance.SpawnSmallWoodChips(transform.position);
            }
            if (isSpear)
            {
                hit.GetComponent<Shield>().TakeHit(damage_type, damage * 2f);
            } else
            if (hit.GetComponent<Shield>())
            {
                hit.GetComponent<Shield>().TakeHit(damage_type, damage);
            }
            else
            {
                hit.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage);
            }
        }

        // Embedding: physics off, the sprite drawn over the blade, then parented to the shield so
        // it moves with it.
        rgb.simulated = false;
        GetComponent<SpriteRenderer>().sortingOrder = 8;
        blade_spr_rnd.sortingOrder = -10;
        if (isAxe)
        {
            handle.transform.SetParent(transform);
        }
        transform.SetParent(hit.transform);
        DeleteSmoke();
    }
        
    //Эти методы нужны для сбитии стрелы при ударе -- (Оружие с ударом)
    public void SetStack(bool value)
    {
        // Unlike Stack, this can also clear the flag, and it leaves isFollowTrajectory unchanged.
        isStack = value;
    }

    //Взрыв зажженной стрелы (лука)
    void SpawnExplotion(Vector2 pos)
    {
        // Only damage_type 4 explodes. The isStack guard allows a single explosion, and setting it
        // makes later guarded calls in the same frame return. The root of the hierarchy is
        // destroyed, and every caller reaches this before re-parenting.
        if(damage_type == 4)
        {
            if (isStack)
            {
                return;
            }
            Instantiate(explosion, pos, transform.rotation);
            isStack = true;
            Destroy(gameObject.transform.root.gameObject);
        }
    }


    void DeleteSmoke()
    {
        // Hides the trail smoke when configured to, and plays the impact particles for type 1.
        if (delete_smoke_after_stack)
        {
            smoke.SetActive(false);
        }
        if (damage_type == 1)
        {
            particle_on_arrow.Play();
        }
    }

    void TransferArrowImpact()
    {
        
    }


    /// <summary>
    /// Force for flesh hits, applied at the end of the frame with ForceMode2D.Force.
    /// </summary>
    public IEnumerator TransferArrowImpact(Rigidbody2D hit_body_rgb, Vector3 arrow_velocity_vector, string hit_name, bool isPlayer)
    {
        yield return new WaitForEndOfFrame();
        if (isSpear)
        {
            if (!isPlayer)
            {
                // A frozen enemy gets only the plain force and no blood. Otherwise a spear hit on
                // 'body' pushes 3 times as hard (300 becomes 900) and other parts 1.5 times as
                // hard (450).
                if (hit_body_rgb.GetComponent<E_criticalPoint>().hp.current_state == E_hp.states.frozen)
                {

                    hit_body_rgb.AddForce(arrow_velocity_vector);
                }
                else
                {
                    if (hit_name == "body")
                    {
                        hit_body_rgb.AddForce(arrow_velocity_vector * 3f);
                    }
                    else
                    {
                        hit_body_rgb.AddForce(arrow_velocity_vector * 1.5f);
                    }
                    Effects.instance.SpawnBloodFromSpear(hit_body_rgb.transform, blade, transform.rotation.z);
                }
            } else
            {
                if (hit_name == "body")
                {
                    hit_body_rgb.AddForce(arrow_velocity_vector * 3f);
                }
                else
                {
                    hit_body_rgb.AddForce(arrow_velocity_vector * 1.5f);
                }
                // When a spear hits a player, its own sprite is also sent behind the body.
                transform.GetComponent<SpriteRenderer>().sortingOrder = -10;
                Effects.instance.SpawnBloodFromSpear(hit_body_rgb.transform, blade, transform.rotation.z);
            }
        }
        else
        {
            hit_body_rgb.AddForce(arrow_velocity_vector);
        }
    }

    /// <summary>
    /// Variant for deflections: a spear pushes the hit body with double force, other weapons with
    /// the plain force.
    /// </summary>
    public IEnumerator TransferArrowImpact(Rigidbody2D hit_body_rgb, Vector3 arrow_velocity_vector, string hit_name)
    {
        yield return new WaitForEndOfFrame();
        if (isSpear)
        {
            hit_body_rgb.AddForce(arrow_velocity_vector * 2f);
        }
        else
        {
            hit_body_rgb.AddForce(arrow_velocity_vector);
        }
    }






    /// <summary>
    /// An 'Arrow' destroyed without ever being stuck is reported to Player_statistics.ArrowHit.
    /// Explosions and deflections set isStack first, so they are not reported.
    /// </summary>
    void OnDestroy()
    {
        if (tag == "Arrow")
        {
            if (!isStack)
            {
                Player_statistics.ArrowHit(false, false, false);
            }
        }
    }

    /// <summary>
    /// Stops a projectile on contact with a grabbing object after 0.01 seconds, unless it is
    /// already stuck.
    /// </summary>
    public IEnumerator HandleContact(GameObject pl)
    {
        yield return new WaitForSeconds(0.01f);
        if (isStack)
        {
            yield break;
        }

        if (pl.GetComponent<DetectPlayer>())
        {
            // Contact from the same player is ignored; another player, or an object without
            // DetectPlayer, marks this as grabbed and stuck.
            if (player != pl.GetComponent<DetectPlayer>().Player())
            {
                isHandle = true;
                    Stack();
                rgb.velocity = Vector2.zero;
                // Random.Range(100f, 100f) always returns 100, so the spin is fixed.
                rgb.AddTorque(Random.Range(100f, 100f));
            }
        }
        else
        {
            isHandle = true;
            Stack();
            rgb.velocity = Vector2.zero;
            rgb.AddTorque(Random.Range(100f, 100f));
            
        }
        yield return null;
    }

}
