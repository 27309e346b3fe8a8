/*
 * Destroys its parent object on touching a collider named EnemyDestroyer.
 */
using UnityEngine;

public class ME_Enemy_Destroyer : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		if(other.name == "EnemyDestroyer")
			Destroy (transform.parent.gameObject);
	}

}
