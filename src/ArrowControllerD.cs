/*
 * Drives a thrown arrow, spear or axe in 2D. In flight, FixedUpdate turns the rigidbody to face
 * its velocity, and Update spins an axe at a rate set from AimTips.TimeAxeFlying. On a trigger
 * contact, the other object's tag picks a Collide method. That method casts a line from the
 * transform to point and passes each matching collider to an Impact method. Impact methods call
 * Stack, and may stop simulation and parent the projectile to what it hit. A coroutine then pushes
 * the hit rigidbody at the end of the frame. isStack is the shared flag that turns off steering,
 * spinning and further hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ArrowControllerD : MonoBehaviour {
  public bool isAxe;
  public bool isSpear;
  /// <summary>
  /// Once true, FixedUpdate, Update and OnTriggerEnter2D do nothing, and most Impact methods return
  /// early.
  /// </summary>
  public bool isStack;

  public Rigidbody2D bulletRigidbody;
  public bool isFollowTrajectory = true;

  public Transform blade; // передняя точка стрелы, не наконечник, а именно точка, которая является концом спрайта
  public Transform point; // точка, которая передвигается на наконечник
  public SpriteRenderer blade_spr_rnd;
  public GameObject explosion;
  /// <summary>
  /// Compared against 4 (explode instead of sticking), 6 (skip helmets, shields and blocks, and
  /// damage flesh without sticking) and 1 (play particle_on_arrow when it sticks).
  /// </summary>
  public int damage_type;
  public float damage;

  public bool delete_smoke_after_stack;
  public GameObject smoke;

  public GameObject blood;

  public ParticleSystem particle_on_arrow;

  /// <summary>
  /// For non-axes Start sets rgb and bulletRigidbody to the same component; for axes Start leaves
  /// both as they are.
  /// </summary>
  public Rigidbody2D rgb;
  public Transform tr;
  /// <summary>
  /// Only set for axes, as the flight time from AimTips; Update divides angleBlade by it and never
  /// changes it.
  /// </summary>
  private float timer;
  public float angleBlade;

  public bool isHandle = false;
  public GameObject handle;

  /// <summary>
  /// In this mode an axe keeps the aiming it already has instead of AimTips.instance, and
  /// Arrow-tagged projectiles can also hit Player colliders.
  /// </summary>
  public bool isTwoPlayerInOneScreen;

  public AimTips aiming;

  /// <summary>
  /// Compared with DetectPlayer.Player() so a projectile ignores the colliders of its own side.
  /// </summary>
  public int player;

  void Start () {
    if (!isAxe)
    {
      rgb = GetComponent<Rigidbody2D>();
      bulletRigidbody = GetComponent<Rigidbody2D>();
    }

    if (isAxe)
    {
      // The int overload of Random.Range excludes its max, so the offset is -20..19; for example,
      // 180 becomes anything from 160 to 199.
      angleBlade += Random.Range(-20, 20);
      // aiming is used as it stands here, so it has to be assigned before Start runs.
      if (isTwoPlayerInOneScreen)
      timer = aiming.TimeAxeFlying();
      else
      {
      aiming = AimTips.instance;
      timer = aiming.TimeAxeFlying();
      }
    }
  }

  void FixedUpdate()
  {
    if (isStack)
    {
      return;
    }

    // -------------- угол наклона стрелы -------
    if (isFollowTrajectory)
    {
      // Zero velocity is skipped because Atan2(0,0) gives 0 and would snap the projectile flat;
      // velocity (1,1) gives 45 degrees.
      if (rgb.velocity.magnitude != 0f)
      {
        if (bulletRigidbody.velocity.magnitude != 0f)
        {
          float angle = Mathf.Atan2(bulletRigidbody.velocity.y, bulletRigidbody.velocity.x) * Mathf.Rad2Deg;

          bulletRigidbody.MoveRotation(angle);
        }
      }
    }
    // ------------------------------------------
  }

  void Update()
  {
    if (!isAxe)
    return;

    if (isHandle)
    return;

     if (isStack)
     return;

    // Spin rate in degrees per second. Flights of 0.15 s or less don't spin. Up to 0.5 s the rate
    // is angleBlade/timer, for about angleBlade in total. Longer flights use twice that:
    // angleBlade 300 and timer 1 gives 600 deg/s.
    if (timer <= 0.15f)
    {

    }
    else
    if (timer <= 0.5f)
    tr.Rotate(new Vector3(0f, 0f, angleBlade/timer * Time.deltaTime));
    else
    tr.Rotate(new Vector3(0f, 0f, (angleBlade*2f) / timer * Time.deltaTime));
  }

  void OnTriggerEnter2D(Collider2D other)
  {
    if (isHandle)
    return;

    // Colliders belonging to the thrower's own player are ignored.
    if (other.GetComponent<DetectPlayer>())
    if (other.GetComponent<DetectPlayer>().Player() == player)
    return;

    if (isStack)
    return;

    // Ground sticks the projectile in place. There is no return, but the tag chain below has no
    // Ground branch.
    if (other.tag == "Ground")
    {
      if (!isStack)
      {
      isStack = true;
      isFollowTrajectory = false;
      }

      // GetComponentInChildren checks this object itself before its children.
      GetComponentInChildren<Collider2D>().enabled = false;


      rgb.simulated = false;
      blade_spr_rnd.sortingOrder = -10;
    }

    // Only the first matching tag is handled. Enemies are hit only by Arrow/e_arrow projectiles.
    // Players are hit by e_arrow, or by either tag in two-player mode.
    if (other.tag == "helmet")
    {
      CollideWithHelmet(other);
    }
    else
    if (other.tag == "Arrow" || other.tag == "e_arrow")
    {
      // Only another axe makes a projectile react to Arrow/e_arrow colliders.
      if (other.GetComponent<AxeController>())
      if (other.GetComponent<AxeController>().isAxe)
      CollideWithAxe(other);
    }
    else
    if (other.tag == "shield" || other.tag == "shield_indestructible")
    {
      CollideWithShield(other);
    }
    else
    if (other.tag == "block")
    {
      CollideWithBlock(other);
    }
    else
    if (other.tag == "Enemy" && (tag == "Arrow" || tag == "e_arrow"))
    {
      CollideWithEnemy(other);
    }
    else
    if (other.tag == "Player" && tag == "e_arrow")
    {
        CollideWithPlayer(other);
    }
    else
    if (isTwoPlayerInOneScreen && other.tag == "Player" && (tag == "Arrow"|| tag == "e_arrow"))
    {
      CollideWithPlayer(other);
    }
  }

  void CollideWithPlayer(Collider2D other)
  {
        // Linecasting along the shaft to the tip finds every collider it overlaps. Once an Impact
        // call sets isStack, later hits in the loop return early. The exception is damage_type 6,
        // whose flesh hits never stack, so every part on the line takes damage.
        RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);

        foreach (RaycastHit2D hit in hits)
        {
          if (hit.collider.tag == "helmet")
            ImpactWithHelmet(hit);
          else
          if (hit.collider.tag == "Player")
            ImpactWithFlesh(hit, true);
        }
  }

  void CollideWithEnemy(Collider2D other)
  {
    RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);

    foreach (RaycastHit2D hit in hits)
    {
      if (hit.collider.tag == "helmet")
        ImpactWithHelmet(hit);
      else
      if (hit.collider.tag == "shield" || hit.collider.tag == "shield_indestructible")
        ImpactWithShield(hit);
      else
      if (hit.collider.tag == "Enemy")
        ImpactWithFlesh(hit, false);
    }
  }

  /// <summary>
  /// Sets the flags and disables the first collider but leaves physics running; each caller decides
  /// whether to stop simulation or let the projectile tumble.
  /// </summary>
  public void Stack()
  {
       isStack = true;
                   isFollowTrajectory = false;
                 GetComponentInChildren<Collider2D>().enabled = false;
  }

  void ImpactWithFlesh(RaycastHit2D hit, bool isPlayer)
  {
    if (isStack)
    return;

    // An exploding projectile deals no flesh damage here; SpawnExplotion replaces it.
    if (damage_type == 4)
    {
      SpawnExplotion(hit.point);
      return;
    }
    else
    if (damage_type != 6)
    {

    // Stopping simulation and parenting to the hit collider makes the projectile ride along with
    // that body part.
    Stack();
      rgb.simulated = false;
      blade_spr_rnd.sortingOrder = -10;
      if (isSpear)
      blade_spr_rnd.sortingOrder = -10;

      if (isAxe)
      handle.transform.SetParent(transform);

      transform.SetParent(hit.collider.transform);
      // The push is 30 times the current velocity: (10,0) becomes (300,0) before the coroutine
      // scales it further.
      StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30, hit.collider.name, isPlayer));
      DeleteSmoke();
    }

    // Damage is applied both when the projectile sticks and when damage_type 6 passes through.
    if (isPlayer)
    hit.collider.GetComponent<PlayerCriticalPointD>().TakeHit(blade, rgb.rotation, damage);
    else
    hit.collider.GetComponent<E_criticalPoint>().TakeHit(blade, rgb.rotation, damage_type, damage);
  }

  void CollideWithHelmet(Collider2D other)
  {
    RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);

    foreach (RaycastHit2D hit in hits)
    {
      if (hit.collider == null)
      {
        continue;
      }
        if (hit.collider.tag == "helmet")
          ImpactWithHelmet(hit);
    }
  }

  void CollideWithAxe(Collider2D other)
  {
    RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);

    foreach (RaycastHit2D hit in hits)
    {
      if (hit.collider == null)
      {
        continue;
      }
        if ((hit.collider.tag == "Arrow" || hit.collider.tag == "e_arrow") && hit.collider.GetComponent<AxeController>())
          ImpactWithAxe(hit);
    }
  }

  public void ImpactWithAxe(RaycastHit2D hit)
  {
    if (isStack)
    return;

    if (hit.collider.GetComponent<AxeController>())
    {
    // SpawnExplotion must come before Stack, because it only acts while isStack is false.
    SpawnExplotion(hit.point);
    Stack();

    StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30, hit.collider.name));

    // Simulation stays on here, so with velocity cleared and a torque added, the projectile
    // tumbles and falls; it is destroyed 4 s later.
    rgb.velocity = Vector2.zero;
    if (isSpear)
    rgb.AddTorque(Random.Range(-100f, 100f));
    else
    rgb.AddTorque(Random.Range(-500f, 500f));

    }
    else
    {
      SpawnExplotion(hit.point);
      Stack();
      // This branch runs when the collider has no AxeController and calls HelmetController.TakeHit
      // on it. It spins with a fixed torque of 500, or 100 for spears.
      hit.collider.GetComponent<HelmetController>().TakeHit();
      StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30, hit.collider.name));

      rgb.velocity = Vector2.zero;
      if (isSpear)
      rgb.AddTorque(Random.Range(100f, 100f));
      else
      rgb.AddTorque(Random.Range(500f, 500f));
    }
    Effects.instance.SpawnSparks(hit.point);
    Destroy(gameObject, 4f);
  }

  public void ImpactWithHelmet(RaycastHit2D hit)
  {
    if (damage_type == 6)
    return;

    if (isStack)
    return;

    if (hit.collider.GetComponent<HelmetController>() && hit.collider.GetComponent<HelmetController>().is_on_player)
    {
      // An Arrow-tagged projectile passes through a helmet whose is_on_player is set.
      if (tag == "Arrow")
      {
      return;
      }
    SpawnExplotion(hit.point);
    Stack();

    hit.collider.GetComponent<HelmetController>().TakeHit();
    StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30, hit.collider.name));

    rgb.velocity = Vector2.zero;
    if (isSpear)
    rgb.AddTorque(Random.Range(-100f, 100f));
    else
    rgb.AddTorque(Random.Range(-500f, 500f));

    }
    else
    {
      // Same as above except that the torque is fixed at 500, or 100 for spears, instead of
      // random.
      SpawnExplotion(hit.point);
      Stack();
      hit.collider.GetComponent<HelmetController>().TakeHit();
      StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30, hit.collider.name));

      rgb.velocity = Vector2.zero;
      if (isSpear)
      rgb.AddTorque(Random.Range(100f, 100f));
      else
      rgb.AddTorque(Random.Range(500f, 500f));
    }
    Effects.instance.SpawnSparks(hit.point);
    Destroy(gameObject, 4f);
  }

  void CollideWithShield(Collider2D other)
  {
    RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);

    foreach (RaycastHit2D hit in hits)
    {
        if (hit.collider.tag == "shield" || hit.collider.tag == "shield_indestructible")
          ImpactWithShield(hit);
    }
  }

  void CollideWithBlock(Collider2D other)
  {
    RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, point.position);

    foreach (RaycastHit2D hit in hits)
    {
        if (hit.collider.tag == "block")
          ImpactWithBlock(hit);
    }
  }

  void ImpactWithBlock(RaycastHit2D hit)
  {
   if (damage_type == 6)
   return;

    // The explosion check comes before the isStack check, so it only depends on SpawnExplotion's
    // own guard.
    SpawnExplotion(hit.point);
    if (isStack)
    return;

    if (hit.collider.GetComponent<DestructBlock>())
    {
       hit.collider.GetComponent<DestructBlock>().Destructible(damage);

      // Uses hp_block as read after Destructible. For example, 10 - 4 = 6 ≥ 0, so the projectile
      // sticks and stays fixed; a negative result leaves it stacked but still simulated, so it
      // drops.
      if (hit.collider.GetComponent<DestructBlock>().hp_block - damage >= 0)
      {
      Stack();
        rgb.simulated = false;
        GetComponent<SpriteRenderer>().sortingOrder = 8;
        blade_spr_rnd.sortingOrder = -10;

        if (isAxe)
        handle.transform.SetParent(transform);

        transform.parent.SetParent(hit.collider.transform); // так-как стрелы сразу родитель arrow, а потом flying_arrow, то здесь добавлен parent
        DeleteSmoke();
    }
 else
    {
      Stack();
      GetComponent<SpriteRenderer>().sortingOrder = 8;
      blade_spr_rnd.sortingOrder = -10;
      if (isAxe)
      handle.transform.SetParent(transform);
      DeleteSmoke();
    }

  }
  }

  void ImpactWithShield(RaycastHit2D hit)
  {
    if (damage_type == 6)
    return;

    SpawnExplotion(hit.point);
    if (hit.collider.GetComponent<Shield>())
    {
      // A spear that would break the shield (hp 8 ≤ 5*2) deals double damage and returns without
      // stacking, so it keeps flying through.
      if (isSpear)
      if (hit.collider.GetComponent<Shield>().hp <= damage*2)
      {
          hit.collider.GetComponent<Shield>().TakeHit(damage_type, damage*2);
          Effects.instance.SpawnBigWoodChips(hit.point);
          return;
      }
    }
    else
    if (hit.collider.GetComponent<Shield_Controller_Viking>())
      if (isSpear)
      if (hit.collider.GetComponent<Shield_Controller_Viking>().hp <= damage*2)
      {
          hit.collider.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage*2);
          Effects.instance.SpawnBigWoodChips(hit.point);
          return;
      }


    if (isStack)
    return;
        Stack();
    // Indestructible shields bounce the projectile with a random spin and sparks, and a Viking
    // shield controller still takes the hit.
    if (hit.collider.tag == "shield_indestructible")
    {
        rgb.velocity = Vector2.zero;
        rgb.AddTorque(Random.Range(-500f, 500f));
        SoundEffects.instance.PlayMetalImpactSounds();
        blade_spr_rnd.sortingOrder = 8;

        if (hit.collider.GetComponent<Shield_Controller_Viking>())
        hit.collider.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage);

        Effects.instance.SpawnSparks(hit.point);
    }
    else
    {
    if (isSpear)
    Effects.instance.SpawnBigWoodChips(hit.point);
    else
    Effects.instance.SpawnSmallWoodChips(hit.point);

    if (isSpear)
    {
      // Without a Shield component the collider is expected to have Shield_Controller_Viking.
      if (hit.collider.GetComponent<Shield>())
      hit.collider.GetComponent<Shield>().TakeHit(damage_type, damage*2);
      else
      hit.collider.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage*2);
    }
    else
    if (hit.collider.GetComponent<Shield>())
    hit.collider.GetComponent<Shield>().TakeHit(damage_type, damage);
    else
    hit.collider.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage);

      rgb.simulated = false;
      GetComponent<SpriteRenderer>().sortingOrder = 8;
      blade_spr_rnd.sortingOrder = -10;

      if (isAxe)
      handle.transform.SetParent(transform);

      transform.SetParent(hit.collider.transform);
      DeleteSmoke();
    }

  }

  /// <summary>
  /// Changes only the flag; colliders and physics are left as they are.
  /// </summary>
  public void SetStack(bool value)
  {
    isStack = value;
  }

  void SpawnExplotion(Vector2 pos)
  {
    // Setting isStack before the deferred Destroy blocks further impacts this frame and keeps
    // OnDestroy from reporting the arrow.
    if (damage_type == 4 && !isStack)
    {
      Instantiate(explosion, pos, transform.rotation);
      isStack = true;
      Destroy(gameObject);
    }
  }

  /// <summary>
  /// Runs whenever a projectile sticks: hides smoke if configured and starts the on-arrow particles
  /// for damage_type 1.
  /// </summary>
  void DeleteSmoke()
  {
    if (delete_smoke_after_stack)
      smoke.SetActive(false);

      if (damage_type == 1)
      particle_on_arrow.Play();
  }

  void TransferArrowImpact()
  {
  }

  /// <summary>
  /// After the frame ends, a spear hitting an unfrozen enemy or a player pushes "body" by ×3 and
  /// other parts by ×1.5 and spawns spear blood. Frozen enemies and non-spears get the vector
  /// unchanged: (300,0) on a body becomes (900,0).
  /// </summary>
  public IEnumerator TransferArrowImpact(Rigidbody2D hit_body_rgb, Vector3 arrow_velocity_vector, string hit_name, bool isPlayer)
  {
     yield return new WaitForEndOfFrame();
       if (isSpear)
       {
         if (!isPlayer)
         {
           if (hit_body_rgb.GetComponent<E_criticalPoint>().hp.current_state == E_hp.states.frozen)
           {
             hit_body_rgb.AddForce(arrow_velocity_vector);
           }
           else
           {
             if (hit_name == "body")
             hit_body_rgb.AddForce(arrow_velocity_vector * 3);
             else
             hit_body_rgb.AddForce(arrow_velocity_vector * 1.5f);
             Effects.instance.SpawnBloodFromSpear(hit_body_rgb.transform, blade, transform.rotation.z);
           }
         }
         else
         {
           if (hit_name == "body")
           hit_body_rgb.AddForce(arrow_velocity_vector * 3);
           else
           hit_body_rgb.AddForce(arrow_velocity_vector * 1.5f);
           GetComponent<SpriteRenderer>().sortingOrder = -10; // чтобы перед телом персонажа была стрела
           Effects.instance.SpawnBloodFromSpear(hit_body_rgb.transform, blade, transform.rotation.z);
         }
       }
       else
       hit_body_rgb.AddForce(arrow_velocity_vector);

  }

  /// <summary>
  /// Variant without flesh handling: spears push at ×2, others at ×1.
  /// </summary>
  public IEnumerator TransferArrowImpact(Rigidbody2D hit_body_rgb, Vector3 arrow_velocity_vector, string hit_name)
  {
     yield return new WaitForEndOfFrame();
       if (isSpear)
       {
       hit_body_rgb.AddForce(arrow_velocity_vector * 2);
       }
       else
       hit_body_rgb.AddForce(arrow_velocity_vector);
  }

  void OnDestroy()
  {
    // An Arrow-tagged projectile destroyed without having stuck calls ArrowHit with all flags
    // false.
    if (tag == "Arrow" && !isStack)
    Player_statistics.ArrowHit(false, false, false);
  }

  /// <summary>
  /// When contact comes from another player, or from something without DetectPlayer, the projectile
  /// is stacked at the end of the frame and dropped with a fixed torque; simulation stays on.
  /// </summary>
  public IEnumerator HandleContact(GameObject pl)
  {
    if (pl.GetComponent<DetectPlayer>())
    {
      if (player!= pl.GetComponent<DetectPlayer>().Player())
      {
        yield return new WaitForEndOfFrame();
        Stack();
        rgb.velocity = Vector2.zero;
        rgb.AddTorque(Random.Range(100f, 100f));
      }
    }
    else
    {
      yield return new WaitForEndOfFrame();
      Stack();
      rgb.velocity = Vector2.zero;
      rgb.AddTorque(Random.Range(100f, 100f));
    }
  }

}
