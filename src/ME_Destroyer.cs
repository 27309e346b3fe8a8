/*
 * Trigger that destroys the parent of any Arrow-tagged collider and any Ground-tagged object
 * entering it.
 */
using UnityEngine;

public class ME_Destroyer : MonoBehaviour {


	// Use this for initialization
	void Start () {
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.tag == "Arrow") 
			Destroy (other.transform.parent.gameObject);	
		if (other.tag == "Ground") {
			Destroy (other.gameObject);
		}
	}

}
