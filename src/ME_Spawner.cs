/*
 * Keeps one enemy on each side of the screen: both spawn at start, and each death schedules a new
 * one on the same side two seconds later. A spawned enemy aims at its mirror position, so the left
 * one at x -18 targets x 18.
 */
using UnityEngine;
using DG.Tweening;

public class ME_Spawner : MonoBehaviour {

	public static ME_Spawner instance { get; private set; }

	void Awake () {
		instance = this;
	}

	public GameObject[] enemies;

	void Start () {
		Spawn(true);
		Spawn(false);
	}

	public void SpawnNewEnemy(bool is_left_enemy) {
		DOVirtual.DelayedCall(2f, () => Spawn(is_left_enemy)).SetLink(gameObject);
	}

	void Spawn(bool is_left_enemy) {
		GameObject enemy;
		if (is_left_enemy)
			enemy = Instantiate (enemies [0], new Vector3 (-18, -9.75f, 0), transform.rotation);
		else
			enemy = Instantiate (enemies [1], new Vector3 (18, -9.75f, 0), transform.rotation);
		ME_Aiming aiming = enemy.GetComponentInChildren<ME_Aiming> ();
		aiming.is_left_enemy = is_left_enemy;
		aiming.target_x = -enemy.transform.position.x;
		aiming.target_y = enemy.transform.position.y;
	}

}
