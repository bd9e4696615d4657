/*
 * When a Rider-tagged object touches the trigger, the trigger collider is disabled and every
 * listed piece becomes non-kinematic, so physics breaks the object apart.
 */
using UnityEngine;

public class BreakablePiece : MonoBehaviour {
	public Rigidbody[] pieces;

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Rider") {
			GetComponent<Collider>().enabled = false;

			foreach (Rigidbody rb in pieces) {
				rb.isKinematic = false;
			}	
		}
	}

	/// <summary>
	/// Covers a rider already overlapping when no enter event fires. Once the collider is disabled,
	/// neither callback runs again.
	/// </summary>
	void OnTriggerStay (Collider other) {
		if (other.tag == "Rider") {
			GetComponent<Collider>().enabled = false;
			foreach (Rigidbody rb in pieces) {
				rb.isKinematic = false;
			}	
		}
	}
}
