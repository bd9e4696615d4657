/*
 * Opens the configured url when clicked.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {
	public string url;

	void OnClick () {
		Application.OpenURL (url);
	}

}
