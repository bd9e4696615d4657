/*
 * Keeps this object alive across scene loads from Awake onward.
 */
using UnityEngine;

public class TestDontDestroyOnLoad : MonoBehaviour {

	void Awake () {
        DontDestroyOnLoad(this.gameObject);
	}
}
