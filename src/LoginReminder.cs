/*
 * Shows a one-time login prompt to guests who have finished more than two races. Setting
 * ShownMessage to 1 stops it from showing again.
 */
using UnityEngine;

public class LoginReminder : MonoBehaviour {
	public UIPlayAnimation anim;
	public UILabel messageLabel;
	public string message;
	public IDManager manager;

	void Start () {
		manager = GameObject.Find ("IDManager").GetComponent<IDManager>();
		if (!Idnet.User.LoggedIn () && PlayerPrefs.GetInt ("CompletedRaces") > 2 && PlayerPrefs.GetInt("ShownMessage") == 0) {
			messageLabel.text = message;
			anim.Play(true);
			PlayerPrefs.SetInt("ShownMessage", 1);
		}
	}
}
