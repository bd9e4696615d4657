/*
 * Destroys its GameObject one second after starting, through a coroutine started by name.
 */
using UnityEngine;
using System.Collections;

public class DestroyParticle : MonoBehaviour {
	
	void Start () {
		StartCoroutine ("DestroyMe");
	}

	IEnumerator DestroyMe () {
	
		yield return new WaitForSeconds (1);
		Destroy (gameObject);
	}
}
