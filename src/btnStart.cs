using UnityEngine;

/// <summary>
/// Start button. On a click, only the master client sends the StartRace RPC to all clients
/// including itself; on other clients the click only logs.
/// </summary>
public class btnStart : MonoBehaviour {

	[SerializeField]
	private StartingLine startingLine;

	void OnClick (){
		BeginRacing ();
	}

	void BeginRacing(){
		Debug.Log ("Start Button Pressed");

        if (PhotonNetwork.isMasterClient)
        {
            Client.Instance.photonView.RPC("StartRace", PhotonTargets.All);
        }
	}


}
