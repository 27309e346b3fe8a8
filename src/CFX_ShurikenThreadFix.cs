/*
 * Each time the object is enabled, holds emission off on every child particle system for one
 * frame, then turns it back on and restarts them with their children.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour {
	private ParticleSystem[] systems;
	
	private void OnEnable() {
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem system in systems) {
			system.enableEmission = false;
		}
		StartCoroutine("WaitFrame");
	}
	private IEnumerator WaitFrame() {
		yield return null;
		foreach (ParticleSystem system in systems) {
			system.enableEmission = true;
			system.Play(true);
		}
	}
}
