using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AxeController_Net : NetworkBehaviour
{
	private void Start()
	{
		if (!this.isAxe)
		{
			this.rgb = base.GetComponent<Rigidbody2D>();
			this.bulletRigidbody = base.GetComponent<Rigidbody2D>();
		}
		if (this.isAxe)
		{
			this.timer = AimTips.instance.TimeAxeFlying();
		}
	}

	private void FixedUpdate()
	{
		if (this.isStack)
		{
			return;
		}
		if (this.isFollowTrajectory && this.rgb.velocity.magnitude != 0f && this.bulletRigidbody.velocity.magnitude != 0f)
		{
			float z = Mathf.Atan2(this.bulletRigidbody.velocity.y, this.bulletRigidbody.velocity.x) * 57.29578f;
			this.bulletRigidbody.MoveRotation(z);
		}
	}

	private void Update()
	{
		if (!this.isAxe)
		{
			return;
		}
		if (this.isHandle)
		{
			return;
		}
		if (this.isStack)
		{
			return;
		}
		if (this.timer <= 0.15f)
		{
			return;
		}
		if (this.timer <= 0.5f)
		{
			this.tr.Rotate(new Vector3(0f, 0f, this.angleBlade / this.timer * Time.deltaTime));
			return;
		}
		this.tr.Rotate(new Vector3(0f, 0f, this.angleBlade * 2f / this.timer * Time.deltaTime));
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (this.isHandle)
		{
			return;
		}
		if (other.GetComponent<DetectPlayer>() && other.GetComponent<DetectPlayer>().Player() == this.player)
		{
			return;
		}
		if (this.isStack)
		{
			return;
		}
		if (other.tag == "Ground")
		{
			if (!this.isStack)
			{
				this.isStack = true;
				this.isFollowTrajectory = false;
			}
			base.GetComponentInChildren<Collider2D>().enabled = false;
			this.rgb.simulated = false;
			this.blade_spr_rnd.sortingOrder = -10;
		}
		if (other.tag == "helmet")
		{
			this.CollideWithHelmet(other);
			return;
		}
		if (other.tag == "Arrow" || other.tag == "e_arrow")
		{
			if (other.GetComponent<AxeController_Net>() && other.GetComponent<AxeController_Net>().isAxe)
			{
				this.CollideWithAxe(other);
				return;
			}
		}
		else if (other.tag == "shield" || other.tag == "shield_indestructible")
		{
			this.CollideWithShield(other);
			return;
		}
		if (other.tag == "block")
		{
			this.CollideWithBlock(other);
			return;
		}
		if (other.tag == "Enemy")
		{
			if (base.tag == "Arrow" || base.tag == "e_arrow")
			{
				this.CollideWithEnemy(other);
				return;
			}
		}
		else if (other.tag == "Player" && (base.tag == "Arrow" || base.tag == "e_arrow"))
		{
			this.CollideWithPlayer(other);
		}
	}

	private void CollideWithPlayer(Collider2D other)
	{
		if (other.tag == "helmet")
		{
			this.ImpactWithHelmet(other);
			return;
		}
		if (other.tag == "Player")
		{
			this.ImpactWithFlesh(other, true);
		}
	}

	private void CollideWithEnemy(Collider2D other)
	{
		if (other.tag == "helmet")
		{
			this.ImpactWithHelmet(other);
			return;
		}
		if (other.tag == "shield" || other.tag == "shield_indestructible")
		{
			this.ImpactWithShield(other);
			return;
		}
		if (other.tag == "Enemy")
		{
			this.ImpactWithFlesh(other, false);
		}
	}

	public void Stack()
	{
		this.isStack = true;
		this.isFollowTrajectory = false;
		base.GetComponentInChildren<Collider2D>().enabled = false;
	}

	private void ImpactWithFlesh(Collider2D hit, bool isPlayer)
	{
		if (this.isStack)
		{
			return;
		}
		if (this.damage_type == 4)
		{
			this.SpawnExplotion(hit.transform.position);
			return;
		}
		if (this.damage_type != 6)
		{
			this.Stack();
			this.rgb.simulated = false;
			this.blade_spr_rnd.sortingOrder = -10;
			if (this.isSpear)
			{
				this.blade_spr_rnd.sortingOrder = -10;
			}
			if (this.isAxe)
			{
				this.handle.transform.SetParent(base.transform);
			}
			base.transform.SetParent(hit.transform);
			base.StartCoroutine(this.TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), this.rgb.velocity * 30f, hit.name, isPlayer));
			this.DeleteSmoke();
		}
		if (isPlayer)
		{
			hit.GetComponent<PlayerCriticalPointD>().TakeHit(this.blade, this.rgb.rotation, this.damage);
			return;
		}
		hit.GetComponent<E_criticalPoint>().TakeHit(this.blade, this.rgb.rotation, this.damage_type, this.damage);
	}

	private void CollideWithHelmet(Collider2D other)
	{
		if (other.tag == "helmet")
		{
			this.ImpactWithHelmet(other);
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
			this.ImpactWithAxe(other);
		}
	}

	public void ImpactWithAxe(Collider2D hit)
	{
		if (this.isStack)
		{
			return;
		}
		if (hit.GetComponent<AxeController_Net>())
		{
			this.SpawnExplotion(hit.transform.position);
			this.Stack();
			base.StartCoroutine(this.TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), this.rgb.velocity * 30f, hit.name));
			this.rgb.velocity = Vector2.zero;
			if (this.isSpear)
			{
				this.rgb.AddTorque(UnityEngine.Random.Range(-100f, 100f));
			}
			else
			{
				this.rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
			}
		}
		else
		{
			this.SpawnExplotion(hit.transform.position);
			this.Stack();
			hit.GetComponent<HelmetController>().TakeHit();
			base.StartCoroutine(this.TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), this.rgb.velocity * 30f, hit.name));
			this.rgb.velocity = Vector2.zero;
			if (this.isSpear)
			{
				this.rgb.AddTorque(UnityEngine.Random.Range(100f, 100f));
			}
			else
			{
				this.rgb.AddTorque(UnityEngine.Random.Range(500f, 500f));
			}
		}
		Effects.instance.SpawnSparks(hit.transform.position);
		UnityEngine.Object.Destroy(base.gameObject, 4f);
	}

	public void ImpactWithHelmet(Collider2D hit)
	{
		Debug.Log("ImpactWithHelmet");
		if (this.damage_type == 6)
		{
			return;
		}
		if (this.isStack)
		{
			return;
		}
		if (hit.GetComponent<HelmetController>() && hit.GetComponent<HelmetController>().is_on_player)
		{
			if (base.tag == "Arrow")
			{
				Debug.Log("player spear collider with player helmet");
			}
			this.SpawnExplotion(hit.transform.position);
			this.Stack();
			hit.GetComponent<HelmetController>().TakeHit();
			base.StartCoroutine(this.TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), this.rgb.velocity * 30f, hit.name));
			this.rgb.velocity = Vector2.zero;
			if (this.isSpear)
			{
				this.rgb.AddTorque(UnityEngine.Random.Range(-100f, 100f));
			}
			else
			{
				this.rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
			}
		}
		else
		{
			this.SpawnExplotion(hit.transform.position);
			this.Stack();
			hit.GetComponent<HelmetController>().TakeHit();
			base.StartCoroutine(this.TransferArrowImpact(hit.transform.GetComponent<Rigidbody2D>(), this.rgb.velocity * 30f, hit.name));
			this.rgb.velocity = Vector2.zero;
			if (this.isSpear)
			{
				this.rgb.AddTorque(UnityEngine.Random.Range(100f, 100f));
			}
			else
			{
				this.rgb.AddTorque(UnityEngine.Random.Range(500f, 500f));
			}
		}
		Effects.instance.SpawnSparks(hit.transform.position);
		UnityEngine.Object.Destroy(base.gameObject, 4f);
	}

	private void CollideWithShield(Collider2D other)
	{
		if (other.tag == "shield" || other.tag == "shield_indestructible")
		{
			this.ImpactWithShield(other);
		}
	}

	private void CollideWithBlock(Collider2D other)
	{
		if (other.tag == "block")
		{
			this.ImpactWithBlock(other);
		}
	}

	private void ImpactWithBlock(Collider2D hit)
	{
		if (this.damage_type == 6)
		{
			return;
		}
		this.SpawnExplotion(hit.transform.position);
		if (this.isStack)
		{
			return;
		}
		this.Stack();
		this.rgb.velocity = Vector2.zero;
		if (hit.GetComponent<DestructBlock>())
		{
			hit.GetComponent<DestructBlock>().Destructible(this.damage);
			if (hit.GetComponent<DestructBlock>().hp_block - this.damage >= 0f)
			{
				this.Stack();
				this.rgb.simulated = false;
				base.GetComponent<SpriteRenderer>().sortingOrder = 8;
				this.blade_spr_rnd.sortingOrder = -10;
				if (this.isAxe)
				{
					this.handle.transform.SetParent(base.transform);
				}
				base.transform.SetParent(hit.transform);
				this.DeleteSmoke();
				return;
			}
			this.Stack();
			base.GetComponent<SpriteRenderer>().sortingOrder = 8;
			this.blade_spr_rnd.sortingOrder = -10;
			if (this.isAxe)
			{
				this.handle.transform.SetParent(base.transform);
			}
			this.DeleteSmoke();
		}
	}

	private void ImpactWithShield(Collider2D hit)
	{
		if (this.damage_type == 6)
		{
			return;
		}
		this.SpawnExplotion(base.transform.position);
		this.Stack();
		if (hit.tag == "shield")
		{
			if (hit.GetComponent<Shield>())
			{
				this.rgb.velocity = Vector2.zero;
				this.rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
				hit.GetComponent<Shield>().TakeHit(this.damage_type, this.damage * 2f);
				Effects.instance.SpawnBigWoodChips(base.transform.position);
				return;
			}
			if (hit.GetComponent<Shield_Controller_Viking>())
			{
				this.rgb.velocity = Vector2.zero;
				this.rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
				hit.GetComponent<Shield_Controller_Viking>().TakeHit(this.damage_type, this.damage * 2f);
				Effects.instance.SpawnBigWoodChips(base.transform.position);
				return;
			}
		}
		if (hit.tag == "shield_indestructible")
		{
			this.rgb.velocity = Vector2.zero;
			this.rgb.AddTorque(UnityEngine.Random.Range(-500f, 500f));
			SoundEffects.instance.PlayMetalImpactSounds();
			this.blade_spr_rnd.sortingOrder = 8;
			Effects.instance.SpawnSparks(base.transform.position);
			if (hit.GetComponent<Shield_Controller_Viking>())
			{
				hit.GetComponent<Shield_Controller_Viking>().TakeHit(this.damage_type, this.damage);
			}
			return;
		}
		if (this.isSpear)
		{
			Effects.instance.SpawnBigWoodChips(base.transform.position);
		}
		else
		{
			Effects.instance.SpawnSmallWoodChips(base.transform.position);
		}
		if (this.isSpear)
		{
			hit.GetComponent<Shield>().TakeHit(this.damage_type, this.damage * 2f);
		}
		else if (hit.GetComponent<Shield>())
		{
			hit.GetComponent<Shield>().TakeHit(this.damage_type, this.damage);
		}
		else
		{
			hit.GetComponent<Shield_Controller_Viking>().TakeHit(this.damage_type, this.damage);
		}
		this.rgb.simulated = false;
		base.GetComponent<SpriteRenderer>().sortingOrder = 8;
		this.blade_spr_rnd.sortingOrder = -10;
		if (this.isAxe)
		{
			this.handle.transform.SetParent(base.transform);
		}
		base.transform.SetParent(hit.transform);
		this.DeleteSmoke();
	}

	public void SetStack(bool value)
	{
		this.isStack = value;
	}

	private void SpawnExplotion(Vector2 pos)
	{
		if (this.damage_type != 4 || this.isStack)
		{
			return;
		}
		UnityEngine.Object.Instantiate<GameObject>(this.explosion, pos, base.transform.rotation);
		this.isStack = true;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void DeleteSmoke()
	{
		if (this.delete_smoke_after_stack)
		{
			this.smoke.SetActive(false);
		}
		if (this.damage_type == 1)
		{
			this.particle_on_arrow.Play();
		}
	}

	private void TransferArrowImpact()
	{
	}

	public IEnumerator TransferArrowImpact(Rigidbody2D hit_body_rgb, Vector3 arrow_velocity_vector, string hit_name, bool isPlayer)
	{
		yield return new WaitForEndOfFrame();
		if (this.isSpear)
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
					Effects.instance.SpawnBloodFromSpear(hit_body_rgb.transform, this.blade, base.transform.rotation.z);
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
				base.GetComponent<SpriteRenderer>().sortingOrder = -10;
				Effects.instance.SpawnBloodFromSpear(hit_body_rgb.transform, this.blade, base.transform.rotation.z);
			}
		}
		else
		{
			hit_body_rgb.AddForce(arrow_velocity_vector);
		}
		yield break;
	}

	public IEnumerator TransferArrowImpact(Rigidbody2D hit_body_rgb, Vector3 arrow_velocity_vector, string hit_name)
	{
		yield return new WaitForEndOfFrame();
		if (this.isSpear)
		{
			hit_body_rgb.AddForce(arrow_velocity_vector * 2f);
		}
		else
		{
			hit_body_rgb.AddForce(arrow_velocity_vector);
		}
		yield break;
	}

	private void OnDestroy()
	{
		if (base.tag == "Arrow" && !this.isStack)
		{
			Player_statistics.ArrowHit(false, false, false);
		}
	}

	public IEnumerator HandleContact(GameObject pl)
	{
		Debug.Log(pl.name);
		yield return new WaitForSeconds(0.005f);
		if (this.isStack)
		{
			yield break;
		}
		if (pl.GetComponent<DetectPlayer>())
		{
			if (this.player != pl.GetComponent<DetectPlayer>().Player())
			{
				this.isHandle = true;
				Debug.Log(string.Concat(new object[]
				{
					"HandleContact ",
					pl.tag,
					" ",
					this.player,
					"  ",
					pl.GetComponent<DetectPlayer>().Player()
				}));
				this.Stack();
				this.rgb.velocity = Vector2.zero;
				this.rgb.AddTorque(UnityEngine.Random.Range(100f, 100f));
			}
		}
		else
		{
			this.isHandle = true;
			Debug.Log("HandleContact " + pl.tag + " " + pl.name);
			this.Stack();
			this.rgb.velocity = Vector2.zero;
			this.rgb.AddTorque(UnityEngine.Random.Range(100f, 100f));
		}
		yield return null;
	}

	public bool isAxe;

	public bool isSpear;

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

	private float timer;

	public float angleBlade;

	public bool isFollowTrajectory = true;

	public bool isHandle;

	public GameObject handle;

	public AimTips aiming;

	[SyncVar]
	public int player;

	public int Networkplayer
	{
		get { return player; }
		set { SetSyncVar(value, ref player, 1u); }
	}
}
