/*
 * A heart pickup exposed through a static Instance. VisibleHeart places it at a random spot and
 * shows it. A hit tagged Arrow or e_arrow hides it, plays sounds and particles, and credits a
 * heart to "two" or "one" respectively.
 */
using System;
using UnityEngine;

public class Bonus_Heart_MultiPlayer : MonoBehaviour
{
	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void VisibleHeart()
	{
		// The heart moves only while hidden, so calling this while it is visible does nothing. x
		// falls between -5 and 5, y between 8 and 12.
		if (!GetComponent<Collider2D>().enabled)
		{
			transform.position = new Vector2(UnityEngine.Random.Range(5f, -5f), UnityEngine.Random.Range(8f, 12f));
			GetComponent<Collider2D>().enabled = true;
			GetComponent<SpriteRenderer>().enabled = true;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Arrow")
		{
			// The integer Range excludes its upper bound, so the index stays within impactSounds.
			int soundIndex = UnityEngine.Random.Range(0, impactSounds.Length);
			if (GlobalVariables.sound)
			{
				AudioSource.PlayClipAtPoint(impactSounds[soundIndex], transform.position);
			}
			SoundEffects.instance.PlayBonusHPSound();
			Instantiate(bonusHP_Particle, transform.position, bonusHP_Particle.transform.rotation);
			// Turning the collider off stops any further pickup until VisibleHeart shows the heart
			// again.
			GetComponent<Collider2D>().enabled = false;
			GetComponent<SpriteRenderer>().enabled = false;
			Multi_Score_Conroller.Instance.AddHeart("two");
			return;
		}
		if (other.tag == "e_arrow")
		{
			int soundIndex = UnityEngine.Random.Range(0, impactSounds.Length);
			if (GlobalVariables.sound)
			{
				AudioSource.PlayClipAtPoint(impactSounds[soundIndex], transform.position);
			}
			SoundEffects.instance.PlayBonusHPSound();
			Instantiate(bonusHP_Particle, transform.position, bonusHP_Particle.transform.rotation);
			GetComponent<Collider2D>().enabled = false;
			GetComponent<SpriteRenderer>().enabled = false;
			Multi_Score_Conroller.Instance.AddHeart("one");
		}
	}

	public static Bonus_Heart_MultiPlayer Instance;

	public AudioClip[] impactSounds;

	public ParticleSystem bonusHP_Particle;
}
