/*
 * Checks every physics step and destroys the object once its ParticleSystem has stopped.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {
	void FixedUpdate () {
		if (GetComponent<ParticleSystem> ().isStopped)
			Destroy (gameObject);
	}
}
