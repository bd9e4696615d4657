/*
 * Removes duplicate managers. Every IDManager and Analytics other than the two assigned here has
 * its whole GameObject destroyed, leaving one of each.
 */
using UnityEngine;

public class CleanUpInitializer : MonoBehaviour {
	public IDManager ID;
	public Analytics AL;
	void Start () {
		foreach (IDManager idManager in GameObject.FindObjectsOfType<IDManager>()) {
			if (idManager != ID) {
				Destroy (idManager.gameObject);
			}
		}

		foreach (Analytics analytics in GameObject.FindObjectsOfType<Analytics>()) {
			if (analytics != AL) {
				Destroy (analytics.gameObject);
			}
		}
	}

}
