/*
 * Runs a networked thrown weapon (axe, spear or arrow) from flight to impact. In flight it turns
 * to face its velocity or spins at a rate fixed by the aim's flight time. On trigger contact it
 * picks an impact routine from the other collider's tag. Most impacts "stack" the weapon: isStack
 * is set, its collider is turned off, and it often stops simulating and is parented to what it
 * hit. From then on, isStack makes the Update, FixedUpdate and trigger handlers return early.
 * damage_type 4 explodes on contact, and damage_type 6 passes through helmets, blocks and shields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AxeController_Net : NetworkBehaviour
{
	/// <summary>
	/// Only non-axes fetch both rigidbody references here, and both point to the same Rigidbody2D;
	/// for axes, rgb and bulletRigidbody must already be set on the component. Axes instead read
	/// their flight time once, which sets their spin rate in Update.
	/// </summary>
	private void Start()
	{
		if (!isAxe)
		{
			rgb = GetComponent<Rigidbody2D>();
			bulletRigidbody = GetComponent<Rigidbody2D>();
		}
		if (isAxe)
		{
			timer = AimTips.instance.TimeAxeFlying();
		}
	}

	private void FixedUpdate()
	{
		if (isStack)
		{
			return;
		}
		// Both speeds must be non-zero because Atan2(0,0) returns 0 and would snap the sprite
		// flat. A velocity of (1,1) gives 45 degrees, so the tip points along the flight path.
		if (isFollowTrajectory && rgb.velocity.magnitude != 0f && bulletRigidbody.velocity.magnitude != 0f)
		{
			float z = Mathf.Atan2(bulletRigidbody.velocity.y, bulletRigidbody.velocity.x) * Mathf.Rad2Deg;
			bulletRigidbody.MoveRotation(z);
		}
	}

	private void Update()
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
		// The spin rate is set by timer, which is never reduced, so the rate stays the same for
		// the whole flight. Example with angleBlade 360: timer 0.1 gives no spin, timer 0.4 gives
		// 360/0.4 = 900 deg/s, and timer 1 gives 720/1 = 720 deg/s.
		if (timer <= 0.15f)
		{
			return;
		}
		if (timer <= 0.5f)
		{
			tr.Rotate(new Vector3(0f, 0f, angleBlade / timer * Time.deltaTime));
			return;
		}
		tr.Rotate(new Vector3(0f, 0f, angleBlade * 2f / timer * Time.deltaTime));
	}

	/// <summary>
	/// The order of checks matters: handle contact, the owner's own colliders and an already
	/// stacked state all end the call before any tag is looked at.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (isHandle)
		{
			return;
		}
		// The owner is matched through the synced player index, so a weapon never hits the player
		// who threw it.
		if (other.GetComponent<DetectPlayer>() && other.GetComponent<DetectPlayer>().Player() == player)
		{
			return;
		}
		if (isStack)
		{
			return;
		}
		// After sticking into the ground there is no return, so the later tag checks still run,
		// but none of them match "Ground".
		if (other.tag == "Ground")
		{
			if (!isStack)
			{
				isStack = true;
				isFollowTrajectory = false;
			}
			GetComponentInChildren<Collider2D>().enabled = false;
			rgb.simulated = false;
			blade_spr_rnd.sortingOrder = -10;
		}
		if (other.tag == "helmet")
		{
			CollideWithHelmet(other);
			return;
		}
		if (other.tag == "Arrow" || other.tag == "e_arrow")
		{
			if (other.GetComponent<AxeController_Net>() && other.GetComponent<AxeController_Net>().isAxe)
			{
				CollideWithAxe(other);
				return;
			}
		}
		else if (other.tag == "shield" || other.tag == "shield_indestructible")
		{
			CollideWithShield(other);
			return;
		}
		if (other.tag == "block")
		{
			CollideWithBlock(other);
			return;
		}
		// Only weapons tagged Arrow or e_arrow damage enemies and players.
		if (other.tag == "Enemy")
		{
			if (tag == "Arrow" || tag == "e_arrow")
			{
				CollideWithEnemy(other);
				return;
			}
		}
		else if (other.tag == "Player" && (tag == "Arrow" || tag == "e_arrow"))
		{
			CollideWithPlayer(other);
		}
	}

	/// <summary>
	/// From OnTriggerEnter2D this is reached only with a Player-tagged collider, so only the flesh
	/// branch runs from there.
	/// </summary>
	private void CollideWithPlayer(Collider2D other)
	{
		if (other.tag == "helmet")
		{
			ImpactWithHelmet(other);
			return;
		}
		if (other.tag == "Player")
		{
			ImpactWithFlesh(other, true);
		}
	}

	private void CollideWithEnemy(Collider2D other)
	{
		if (other.tag == "helmet")
		{
			ImpactWithHelmet(other);
			return;
		}
		if (other.tag == "shield" || other.tag == "shield_indestructible")
		{
			ImpactWithShield(other);
			return;
		}
		if (other.tag == "Enemy")
		{
			ImpactWithFlesh(other, false);
		}
	}

	/// <summary>
	/// This does not stop physics; callers that make the weapon stick also set rgb.simulated to
	/// false.
	/// </summary>
	public void Stack()
	{
		isStack = true;
		isFollowTrajectory = false;
		GetComponentInChildren<Collider2D>().enabled = false;
	}

	/// <summary>
	/// Explosive weapons deal no TakeHit damage here, because SpawnExplotion destroys them first.
	/// Type 6 never sticks but still deals damage. All other types stop, reparent onto the body and
	/// push it.
	/// </summary>
	private void ImpactWithFlesh(Collider2D hit, bool isPlayer)
	{
		if (isStack)
		{
			return;
		}
		if (damage_type == 4)
		{
			SpawnExplotion(hit.transform.position);
			return;
		}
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
				handle.transform.SetParent(transform);
			}
			transform.SetParent(hit.transform);
			// The stored velocity is scaled by 30 to become a force. For a velocity of (10,0) that
			// gives (300,0), which becomes 900 on a spear's body hit.
			StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30f, hit.name, isPlayer));
			DeleteSmoke();
		}
		if (isPlayer)
		{
			// Players and enemies take hits through different components; only enemies also
			// receive damage_type.
			hit.GetComponent<PlayerCriticalPointD>().TakeHit(blade, rgb.rotation, damage);
			return;
		}
		hit.GetComponent<E_criticalPoint>().TakeHit(blade, rgb.rotation, damage_type, damage);
	}

	private void CollideWithHelmet(Collider2D other)
	{
		if (other.tag == "helmet")
		{
			ImpactWithHelmet(other);
		}
	}

	private void CollideWithAxe(Collider2D other)
	{
		if (other == null)
		{
			return;
		}
		if (other.tag == "Arrow" || other.tag == "e_arrow")
		{
			ImpactWithAxe(other);
		}
	}

	/// <summary>
	/// The hit object is either another weapon, which gets a random spin direction, or a helmet,
	/// which takes a hit and always spins one way. In both cases sparks spawn and the weapon is
	/// destroyed after 4 seconds.
	/// </summary>
	public void ImpactWithAxe(Collider2D hit)
	{
		if (isStack)
		{
			return;
		}
		// For damage_type 4 SpawnExplotion already calls Destroy, but Unity delays destruction to
		// the end of the frame, so the following lines still run.
		if (hit.GetComponent<AxeController_Net>())
		{
			SpawnExplotion(hit.transform.position);
			Stack();
			StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30f, hit.name));
			rgb.velocity = Vector2.zero;
			if (isSpear)
			{
				rgb.AddTorque(UnityEngine.Random.Range(-100f, 100f));
			}
			else
			{
				rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
			}
		}
		else
		{
			SpawnExplotion(hit.transform.position);
			Stack();
			hit.GetComponent<HelmetController>().TakeHit();
			StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30f, hit.name));
			rgb.velocity = Vector2.zero;
			if (isSpear)
			{
				rgb.AddTorque(UnityEngine.Random.Range(100f, 100f));
			}
			else
			{
				rgb.AddTorque(UnityEngine.Random.Range(500f, 500f));
			}
		}
		Effects.instance.SpawnSparks(hit.transform.position);
		Destroy(gameObject, 4f);
	}

	/// <summary>
	/// Helmets worn by a player give a random spin direction, while other helmets give a fixed
	/// positive torque. Either way the helmet takes a hit and the weapon is removed after 4
	/// seconds.
	/// </summary>
	public void ImpactWithHelmet(Collider2D hit)
	{
		Debug.Log("ImpactWithHelmet");
		if (damage_type == 6)
		{
			return;
		}
		if (isStack)
		{
			return;
		}
		if (hit.GetComponent<HelmetController>() && hit.GetComponent<HelmetController>().is_on_player)
		{
			if (tag == "Arrow")
			{
				Debug.Log("player spear collider with player helmet");
			}
			SpawnExplotion(hit.transform.position);
			Stack();
			hit.GetComponent<HelmetController>().TakeHit();
			StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30f, hit.name));
			rgb.velocity = Vector2.zero;
			if (isSpear)
			{
				rgb.AddTorque(UnityEngine.Random.Range(-100f, 100f));
			}
			else
			{
				rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
			}
		}
		else
		{
			SpawnExplotion(hit.transform.position);
			Stack();
			hit.GetComponent<HelmetController>().TakeHit();
			StartCoroutine(TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), rgb.velocity * 30f, hit.name));
			rgb.velocity = Vector2.zero;
			if (isSpear)
			{
				rgb.AddTorque(UnityEngine.Random.Range(100f, 100f));
			}
			else
			{
				rgb.AddTorque(UnityEngine.Random.Range(500f, 500f));
			}
		}
		Effects.instance.SpawnSparks(hit.transform.position);
		Destroy(gameObject, 4f);
	}

	private void CollideWithShield(Collider2D other)
	{
		if (other.tag == "shield" || other.tag == "shield_indestructible")
		{
			ImpactWithShield(other);
		}
	}

	private void CollideWithBlock(Collider2D other)
	{
		if (other.tag == "block")
		{
			ImpactWithBlock(other);
		}
	}

	/// <summary>
	/// The explosion check comes before the isStack guard. The hp check reads hp_block after
	/// Destructible has run. If it reads 10 with damage 4, 6 &gt;= 0, so the weapon sticks into the
	/// block. If it reads 3, the result is -1, so the weapon keeps simulating, is not parented, and
	/// drops.
	/// </summary>
	private void ImpactWithBlock(Collider2D hit)
	{
		if (damage_type == 6)
		{
			return;
		}
		SpawnExplotion(hit.transform.position);
		if (isStack)
		{
			return;
		}
		Stack();
		rgb.velocity = Vector2.zero;
		if (hit.GetComponent<DestructBlock>())
		{
			hit.GetComponent<DestructBlock>().Destructible(damage);
			if (hit.GetComponent<DestructBlock>().hp_block - damage >= 0f)
			{
				Stack();
				rgb.simulated = false;
				GetComponent<SpriteRenderer>().sortingOrder = 8;
				blade_spr_rnd.sortingOrder = -10;
				if (isAxe)
				{
					handle.transform.SetParent(transform);
				}
				transform.SetParent(hit.transform);
				DeleteSmoke();
				return;
			}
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

	/// <summary>
	/// Destructible shields take double damage and bounce the weapon off. Indestructible shields
	/// give sparks and a metal sound, and only Viking shields take damage. The final path makes the
	/// weapon stick into the shield.
	/// </summary>
	private void ImpactWithShield(Collider2D hit)
	{
		if (damage_type == 6)
		{
			return;
		}
		// Effects here use the weapon's own position, not the shield's.
		SpawnExplotion(transform.position);
		Stack();
		if (hit.tag == "shield")
		{
			if (hit.GetComponent<Shield>())
			{
				rgb.velocity = Vector2.zero;
				rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
				hit.GetComponent<Shield>().TakeHit(damage_type, damage * 2f);
				Effects.instance.SpawnBigWoodChips(transform.position);
				return;
			}
			if (hit.GetComponent<Shield_Controller_Viking>())
			{
				rgb.velocity = Vector2.zero;
				rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
				hit.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage * 2f);
				Effects.instance.SpawnBigWoodChips(transform.position);
				return;
			}
		}
		if (hit.tag == "shield_indestructible")
		{
			rgb.velocity = Vector2.zero;
			rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
			SoundEffects.instance.PlayMetalImpactSounds();
			blade_spr_rnd.sortingOrder = 8;
			Effects.instance.SpawnSparks(transform.position);
			if (hit.GetComponent<Shield_Controller_Viking>())
			{
				hit.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage);
			}
			return;
		}
		if (isSpear)
		{
			Effects.instance.SpawnBigWoodChips(transform.position);
		}
		else
		{
			Effects.instance.SpawnSmallWoodChips(transform.position);
		}
		if (isSpear)
		{
			hit.GetComponent<Shield>().TakeHit(damage_type, damage * 2f);
		}
		else if (hit.GetComponent<Shield>())
		{
			hit.GetComponent<Shield>().TakeHit(damage_type, damage);
		}
		else
		{
			hit.GetComponent<Shield_Controller_Viking>().TakeHit(damage_type, damage);
		}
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

	public void SetStack(bool value)
	{
		isStack = value;
	}

	/// <summary>
	/// Only damage_type 4 explodes, and only once. Setting isStack keeps OnDestroy from counting
	/// the shot as a miss.
	/// </summary>
	private void SpawnExplotion(Vector2 pos)
	{
		if (damage_type != 4 || isStack)
		{
			return;
		}
		Instantiate(explosion, pos, transform.rotation);
		isStack = true;
		Destroy(gameObject);
	}

	/// <summary>
	/// Fire arrows (type 1) start their particle effect once they stick.
	/// </summary>
	private void DeleteSmoke()
	{
		if (delete_smoke_after_stack)
		{
			smoke.SetActive(false);
		}
		if (damage_type == 1)
		{
			particle_on_arrow.Play();
		}
	}

	private void TransferArrowImpact()
	{
	}

	/// <summary>
	/// Waiting until the end of the frame lets reparenting and physics changes settle before the
	/// force is applied. Spears push bodies ×3 and other parts ×1.5 and spawn blood. Frozen enemies
	/// get only the base force and no blood, and other weapons always push with the base force.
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
					{
						hit_body_rgb.AddForce(arrow_velocity_vector * 3f);
					}
					else
					{
						hit_body_rgb.AddForce(arrow_velocity_vector * 1.5f);
					}
					Effects.instance.SpawnBloodFromSpear(hit_body_rgb.transform, blade, transform.rotation.z);
				}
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
				GetComponent<SpriteRenderer>().sortingOrder = -10;
				Effects.instance.SpawnBloodFromSpear(hit_body_rgb.transform, blade, transform.rotation.z);
			}
		}
		else
		{
			hit_body_rgb.AddForce(arrow_velocity_vector);
		}
		yield break;
	}

	/// <summary>
	/// Used for weapon and helmet impacts; spears push twice as hard.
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
		yield break;
	}

	/// <summary>
	/// An Arrow-tagged weapon destroyed without ever stacking is reported with all three flags
	/// false.
	/// </summary>
	private void OnDestroy()
	{
		if (tag == "Arrow" && !isStack)
		{
			Player_statistics.ArrowHit(false, false, false);
		}
	}

	/// <summary>
	/// After a 0.005 s delay, contact with anything other than the owner's player marks the weapon
	/// as a handle hit. The weapon then stops with a fixed positive torque, and isHandle blocks
	/// further spin and trigger handling.
	/// </summary>
	public IEnumerator HandleContact(GameObject pl)
	{
		Debug.Log(pl.name);
		yield return new WaitForSeconds(0.005f);
		if (isStack)
		{
			yield break;
		}
		if (pl.GetComponent<DetectPlayer>())
		{
			if (player != pl.GetComponent<DetectPlayer>().Player())
			{
				isHandle = true;
				Debug.Log("HandleContact " + pl.tag + " " + player + "  " + pl.GetComponent<DetectPlayer>().Player());
				Stack();
				rgb.velocity = Vector2.zero;
				rgb.AddTorque(UnityEngine.Random.Range(100f, 100f));
			}
		}
		else
		{
			isHandle = true;
			Debug.Log("HandleContact " + pl.tag + " " + pl.name);
			Stack();
			rgb.velocity = Vector2.zero;
			rgb.AddTorque(UnityEngine.Random.Range(100f, 100f));
		}
		yield return null;
	}

	public bool isAxe;

	public bool isSpear;

	/// <summary>
	/// Once true, this short-circuits nearly every handler; SetStack is the only way to clear it.
	/// </summary>
	public bool isStack;

	public Rigidbody2D bulletRigidbody;

	public Transform blade;

	public SpriteRenderer blade_spr_rnd;

	public GameObject explosion;

	public int damage_type;

	public float damage;

	public bool delete_smoke_after_stack;

	public GameObject smoke;

	public GameObject blood;

	public ParticleSystem particle_on_arrow;

	public Rigidbody2D rgb;

	public Transform tr;

	/// <summary>
	/// Flight time read in Start; it is only ever read afterwards, never counted down.
	/// </summary>
	private float timer;

	public float angleBlade;

	public bool isFollowTrajectory = true;

	public bool isHandle;

	public GameObject handle;

	public AimTips aiming;

	/// <summary>
	/// Index of the owning player, synced from server to clients.
	/// </summary>
	[SyncVar]
	public int player;

	public int Networkplayer
	{
		get { return player; }
		// Dirty bit 1 marks this SyncVar for sending when it changes.
		set { SetSyncVar(value, ref player, 1u); }
	}
}
