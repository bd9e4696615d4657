/*
 * On click, saves the current scene index under FromScene, then loads the configured scene index.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour {
	public int scene;

	void OnClick () {
		PlayerPrefs.SetInt ("FromScene", Application.loadedLevel);
		Application.LoadLevel (scene);
	}
}
