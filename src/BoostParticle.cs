/*
 * Drives particle systems from trigger contacts: boost particles play for 1.8 seconds after
 * entering a Boost-tagged collider, and dirt particles play while inside a Dirt-tagged one.
 */
using UnityEngine;
using System.Collections;

public class BoostParticle : MonoBehaviour {

	public ParticleSystem exhaustParticle;
	public ParticleSystem boostParticle;
	public ParticleSystem dirtParticle;

	void OnTriggerEnter (Collider other) {
		if(other.tag == "Boost")
		{
			Debug.Log (other.name + " - Entered ");
			boostParticle.Play();
			// Each Boost entry starts its own stop timer, so the earliest timer ends the effect.
			StartCoroutine (StopBoostParticle ());
		}
		if(other.tag == "Dirt")
		{
			dirtParticle.Play();
		}
	}

	void OnTriggerExit (Collider other) {
		if(other.tag == "Dirt")
		{
			dirtParticle.Stop();
		}
	}

	IEnumerator StopBoostParticle() {
		yield return new WaitForSeconds(1.8f);
		boostParticle.Stop();
	}
}
