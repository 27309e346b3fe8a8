using UnityEngine;
using DG.Tweening;

public class ME_Spawner : MonoBehaviour {

	public static ME_Spawner instance { get; private set; }

	void Awake () {
		instance = this;
	}

	public GameObject[] enemies;

	void Start () {

	}

	public void SpawnNewEnemy(bool is_left_enemy) {
		DOVirtual.DelayedCall(2f, () => Spawn(is_left_enemy));
	}

	void Spawn(bool is_left_enemy) {
		if (is_left_enemy)
			Instantiate (enemies [0], new Vector3 (-18, -9.75f, 0), transform.rotation);
		else
			Instantiate (enemies [1], new Vector3 (18, -9.75f, 0), transform.rotation);
	}

}
