/*
 * End-of-race button. It leads a guest to log in, then submits the score once, and after that
 * opens the level's leaderboard.
 */
using UnityEngine;

public class EndGameHighscoreButton : MonoBehaviour {
	public GameObject button;
	private bool done;
	public GameObject textLabel;
	public UILabel leaderboardLabel;
	public UILabel submitLabel;
	private bool logged;
	private int coins;

	/// <summary>
	/// Guests have their bank coins saved under CoinSave. The room level is zero-based, so level 0
	/// is shown as Level 1.
	/// </summary>
	void Start () {
		if(!Idnet.User.LoggedIn()) {
			PlayerPrefs.SetInt("CoinSave", BankManager.Instance.Coins);
		}
		print(PlayerPrefs.GetInt("CoinSave"));
		leaderboardLabel.text = "Level "+ ((int)PhotonNetwork.room.customProperties["level"] + 1) + "\nLeaderboard";
		if (Idnet.User.LoggedIn()) {
			logged = true;
			done = true;
			submitLabel.text = "Submit\nScore";
		}
	}

	private bool clickedOnce;

	/// <summary>
	/// Three stages: while not logged in, a click starts login. The first click after login submits
	/// the score, and later clicks open the leaderboard.
	/// </summary>
	public void OnClick () {

		if (!logged) {
			IDManager.Instance.TryLogin();
		}
		else if (!clickedOnce) {
			Client.Instance.SubmitPlayerScore ();
			clickedOnce = true;
		}
		else {
			OpenLeaderboard();
		}
	}

	public void OpenLeaderboard ()
	{
		IDManager.Instance.ShowLeaderboard( "Level "+ ((int)PhotonNetwork.room.customProperties["level"] + 1) );
	}

	/// <summary>
	/// done is already set in Start for users who were logged in, so only a login made on this
	/// screen reaches here. The score is sent now and again one second later through wait.
	/// </summary>
	void Update () {
		if (Idnet.User.LoggedIn () && !done) {
			logged = true;
			textLabel.SetActive (true);
			submitLabel.text = "Submit\nScore";
			Client.Instance.SubmitPlayerScore();
			done = true;
			Invoke("wait", 1);
		}
	}

	void wait() {
		Client.Instance.SubmitPlayerScore();
	}
}
