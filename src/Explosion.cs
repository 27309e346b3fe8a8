/*
 * Spawns its particle effect, removes itself after 0.1 seconds, and applies one kind of area hit
 * picked by its flags. Fire, ice, poison and black hole are checked in that order and the first
 * set flag wins, so later flags and is_lightning are then ignored. Each element pairs a status
 * effect on enemies in a wide circle with a small radius-1 blast; with no element flag, a radius-3
 * blast hits enemies and the player alike.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	public GameObject explosion_particle;
	public bool is_lightning;
	public bool is_fire_explosion;
	public bool is_ice_explosion;
	public bool is_poison_explosion;
	public bool is_black_hole_explosion;
	


	private void Start () 
	{
		Instantiate(explosion_particle, transform.position, transform.rotation);
		Destroy(gameObject,0.1f);

		if (is_fire_explosion)
		{
			DoFireExplosionDamage(5);
			return;
		}
		if (is_ice_explosion)
		{
			DoIceExplosionDamage(8);
			return;
		}
		if (is_poison_explosion)
		{
			DoPoisonExplosionDamage(5);
			return;
		}
		if (is_black_hole_explosion)
		{
			DoExplosionDamage2(6);
			return;
		}

			// This is the plain blast with no element flag set; is_lightning only chooses which
			// explosion sound plays.
			DoExplosionDamage(3);

			if (is_lightning)
			{ 
				SoundEffects.instance.PlayExplosionSound_lightning();
			}
			else
			{
				SoundEffects.instance.PlayExplosionSound();
			}
	}

	/// <summary>
	/// Sorts everything in the circle by tag: Enemy and e_arms are hit through E_criticalPoint,
	/// Player and p_arms through PlayerCriticalPointD, and other tags are skipped.
	/// </summary>
	void DoExplosionDamage (float radius)
	{
		Collider2D[] overlapColls = Physics2D.OverlapCircleAll(transform.position, radius);
		foreach (Collider2D overlapCollider in overlapColls)
		{
			if (overlapCollider.tag == "Enemy" || overlapCollider.tag == "e_arms")
			{
				overlapCollider.GetComponent<E_criticalPoint>().TakeExplosionDamage();
			}
			else if (overlapCollider.tag == "Player" || overlapCollider.tag == "p_arms")
			{
				overlapCollider.GetComponent<PlayerCriticalPointD>().TakeExplosionDamage();
			}
		}
	}
	void DoFireExplosionDamage (float radius)
	{
		// This radius-1 blast also reaches the player, unlike the burn that follows, which only
		// touches enemies within 5 units.
		DoExplosionDamage(1);

		Collider2D[] overlapColls = Physics2D.OverlapCircleAll(transform.position, radius);
		foreach (Collider2D overlapCollider in overlapColls)
		{
			if ((overlapCollider.tag == "Enemy" || overlapCollider.tag == "e_arms"))
			{
				overlapCollider.GetComponent<E_criticalPoint>().BurnEnemy();
			}
		}

		SoundEffects.instance.PlayFireballSound();
	}
	void DoIceExplosionDamage (float radius)
	{
		

		Collider2D[] overlapColls = Physics2D.OverlapCircleAll(transform.position, radius);
		foreach (Collider2D overlapCollider in overlapColls)
		{
			if ((overlapCollider.tag == "Enemy" || overlapCollider.tag == "e_arms"))
			{
				overlapCollider.GetComponent<E_criticalPoint>().FreezeEnemy();
			}
		}

		SoundEffects.instance.PlayFreezeAreaSound();

		// Runs after the freeze, so the black-hole sound plays on top of the freeze sound.
		DoExplosionDamage2(1);
	}
	void DoPoisonExplosionDamage (float radius)
	{
		DoExplosionDamage(1);

		Collider2D[] overlapColls = Physics2D.OverlapCircleAll(transform.position, radius);
		foreach (Collider2D overlapCollider in overlapColls)
		{
			if ((overlapCollider.tag == "Enemy" || overlapCollider.tag == "e_arms"))
			{
				overlapCollider.GetComponent<E_criticalPoint>().PoisonEnemy();
			}
		}

		SoundEffects.instance.PlayPoisonSound();
	}
	/// <summary>
	/// Enemy-only blast: players inside the circle are untouched, unlike DoExplosionDamage.
	/// </summary>
	void DoExplosionDamage2 (float radius)
	{
		
		Collider2D[] overlapColls = Physics2D.OverlapCircleAll(transform.position, radius);
		foreach (Collider2D overlapCollider in overlapColls)
		{
			if ((overlapCollider.tag == "Enemy" || overlapCollider.tag == "e_arms"))
			{

				overlapCollider.GetComponent<E_criticalPoint>().TakeExplosionDamage2();
			}

		}

		SoundEffects.instance.BlackHoleSound();
		}





}
