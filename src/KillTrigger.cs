/*
 * Sends RespawnPlayer with the reset node's position upward from any entering Rider-tagged
 * collider.
 */
using UnityEngine;

public class KillTrigger : MonoBehaviour {

	public GameObject ResetNode;

	void OnTriggerEnter (Collider other) {
	if (other.tag == "Rider") {
			other.SendMessageUpwards("RespawnPlayer", ResetNode.transform.position);
		}
	}
}
