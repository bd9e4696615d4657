/*
 * Plays the leaf particles for one second when a Player-tagged collider leaves this trigger.
 */
using UnityEngine;
using System.Collections;

public class BushParticle : MonoBehaviour {
	
	public ParticleSystem leafParticle;

	void OnTriggerExit (Collider other) {
		if(other.tag == "Player")
		{
			leafParticle.Play();
			StartCoroutine (StopLeafParticle ());
		}
	}

	IEnumerator StopLeafParticle() {
		yield return new WaitForSeconds(1f);
		leafParticle.Stop();
	}
}
