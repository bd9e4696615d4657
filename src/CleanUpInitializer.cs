using UnityEngine;

/// <summary>
/// Keeps only the assigned IDManager and Analytics, destroying any duplicates carried over by
/// persisting objects.
/// </summary>
public class CleanUpInitializer : MonoBehaviour {
	public IDManager ID;
	public Analytics AL;
	void Start () {
	IDManager[] TempID = GameObject.FindObjectsOfType<IDManager>();
		
		foreach (IDManager go in TempID) {
			if (go != ID) {
				Destroy (go.gameObject);
			}
		}

		Analytics[] TempAL = GameObject.FindObjectsOfType<Analytics>();
		
		foreach (Analytics go in TempAL) {
			if (go != AL) {
				Destroy (go.gameObject);
			}
		}
	}

}
