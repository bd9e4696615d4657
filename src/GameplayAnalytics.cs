/*
 * Polls the race Client each frame and reports two one-shot moments to the object tagged
 * Analytics. It logs the race start when the start object becomes active. When the race ends, it
 * logs events for level, rider, place, bails and hat.
 */
using UnityEngine;

public class GameplayAnalytics : MonoBehaviour {
	private Analytics al;
	public Client client;

	private bool raceStarted;
	private bool raceEnded;

	void Start () {
		al = GameObject.FindWithTag ("Analytics").GetComponent<Analytics>();
	}

	void Update () {
		if (client.startMatch.activeSelf && !raceStarted) {
			raceStarted = true;
			al.LogScreen("Race Started");
			}

		if (client.finished && !raceEnded) {
			raceEnded = true;
			al.LogScreen("Race Completed");
			// The zero-based room level is logged as is, and appending an empty string turns it
			// into a label.
			al.LogEvent("User", "Played Level", (int)PhotonNetwork.room.customProperties["level"] + "", 0);
			al.LogEvent("User", "Used Character", client.selectedRider, 0);
			al.LogEvent("User", "Placed", client.playerPlace.ToString(), 0);
			al.LogEvent("User", "Bailed", client.bails + " Times", 0);
			al.LogEvent("User", "Used Hat", Store.Instance.GetCurrentHat().displayName, 0);
		}
	}
}
