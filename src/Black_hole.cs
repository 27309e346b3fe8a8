/*
 * Destroys itself 0.1 seconds after spawning, and in that time destroys any trigger contact not
 * tagged Player or p_arms.
 */
using UnityEngine;

public class Black_hole : MonoBehaviour {

	private void Start()
	{
		Destroy(gameObject, 0.1f);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag != "Player" && other.tag != "p_arms")
		{
			Destroy(other.gameObject);
		}
	}
}
