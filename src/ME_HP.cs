/*
 * Holds an enemy's health and turns it into a ragdoll on death. Awake freezes rotation on every
 * Rigidbody2D under body_rgd; Dead unfreezes them, makes the body dynamic, stops the archer via
 * KillEnemy, asks ME_Spawner for a replacement on the same side and removes this object after 4
 * seconds.
 */
using UnityEngine;

public class ME_HP : MonoBehaviour {

	public Rigidbody2D[] rgd_bodies;
	public ME_Aiming enemy_aiming;
	public float hp;
	public Rigidbody2D body_rgd;
	bool isDead;
	public AudioClip head_shot_sound;
	public AudioClip[] impact_sounds;
	public AudioClip[] dead_sounds;


	void Awake () {
		rgd_bodies = body_rgd.GetComponentsInChildren<Rigidbody2D> ();
		foreach (Rigidbody2D rgd in rgd_bodies) 
			rgd.freezeRotation = true;
	}

	void Start () {
	}

	public void TakeDamage(float damage) {
		// Dead runs once; later hits are ignored.
		if (isDead)
			return;
		hp -= damage;
		if (hp <= 0)
			Dead ();
	}

	public void PlayImpactSound(int type) {
		if (!GlobalVariables.sound)
			return;
		if (type == 1)
			AudioSource.PlayClipAtPoint (head_shot_sound, Vector3.zero);
		else if (type == 2)
			AudioSource.PlayClipAtPoint (impact_sounds [Random.Range (0, impact_sounds.Length)], Vector3.zero);
	}

	void Dead() {
		isDead = true;
		foreach (Rigidbody2D rgd in rgd_bodies)
			rgd.freezeRotation = false;
		body_rgd.isKinematic = false;
		enemy_aiming.KillEnemy ();
		ME_Spawner.instance.SpawnNewEnemy (enemy_aiming.is_left_enemy);
		Destroy (gameObject, 4.0f);
	}

	void PlayDeadSounds() {
		if (!GlobalVariables.sound)
			return;
		AudioSource.PlayClipAtPoint (dead_sounds [Random.Range (0, dead_sounds.Length)], Vector3.zero);
	}

}
