using System;
using UnityEngine;

public class Bonus_Heart_MultiPlayer : MonoBehaviour
{
	private void Awake()
	{
		Bonus_Heart_MultiPlayer.Instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void VisibleHeart()
	{
		if (!base.GetComponent<Collider2D>().enabled)
		{
			base.transform.position = new Vector2(UnityEngine.Random.Range(5f, -5f), UnityEngine.Random.Range(8f, 12f));
			base.GetComponent<Collider2D>().enabled = true;
			base.GetComponent<SpriteRenderer>().enabled = true;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Arrow")
		{
			int num = UnityEngine.Random.Range(0, this.impactSounds.Length);
			if (GlobalVariables.sound)
			{
				AudioSource.PlayClipAtPoint(this.impactSounds[num], base.transform.position);
			}
			SoundEffects.instance.PlayBonusHPSound();
			UnityEngine.Object.Instantiate<ParticleSystem>(this.bonusHP_Particle, base.transform.position, this.bonusHP_Particle.transform.rotation);
			base.GetComponent<Collider2D>().enabled = false;
			base.GetComponent<SpriteRenderer>().enabled = false;
			Multi_Score_Conroller.Instance.AddHeart("two");
			return;
		}
		if (other.tag == "e_arrow")
		{
			int num2 = UnityEngine.Random.Range(0, this.impactSounds.Length);
			if (GlobalVariables.sound)
			{
				AudioSource.PlayClipAtPoint(this.impactSounds[num2], base.transform.position);
			}
			SoundEffects.instance.PlayBonusHPSound();
			UnityEngine.Object.Instantiate<ParticleSystem>(this.bonusHP_Particle, base.transform.position, this.bonusHP_Particle.transform.rotation);
			base.GetComponent<Collider2D>().enabled = false;
			base.GetComponent<SpriteRenderer>().enabled = false;
			Multi_Score_Conroller.Instance.AddHeart("one");
		}
	}

	public static Bonus_Heart_MultiPlayer Instance;

	public AudioClip[] impactSounds;

	public ParticleSystem bonusHP_Particle;
}
