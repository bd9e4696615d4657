/*
 * On click, leaves the Photon room, disconnects and loads the Title Menu scene.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {

	void OnClick ()
	{
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
		Application.LoadLevel("Title Menu");
	}
}
