/*
 * When clicked, creates an unnamed room if room is empty, otherwise joins the named room, then
 * hides an ancestor UI object.
 */
using UnityEngine;

public class btnMatch : MonoBehaviour {

    public string room;

    void OnClick()
    {
        // create a room
        if (room == string.Empty)
        {
            PhotonNetwork.CreateRoom(null);
            gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            PhotonNetwork.JoinRoom(room);
            // Hides the ancestor four levels up, not the direct parent hidden by the create
            // branch.
            gameObject.transform.parent.parent.parent.parent.gameObject.SetActive(false);
        }
    }
	
}
