/*
 * Toggles ID Net login and logout, showing Login or Logout. Each refresh also updates the guest
 * button so both stay in step, and Update catches a login that finishes after a click.
 */
using UnityEngine;

public class LoginButton : MonoBehaviour {
	public IDManager manager;
	public UILabel logged;
	public GuestLoginButton guestBtn;

	private bool  loggedIn;

	void Start ()
	{
		SetButton ();
	}

	private void SetButton ()
	{
		if (Idnet.User.LoggedIn ()) {
			logged.text = "Logout";
			loggedIn = true;
		} else {
			logged.text = "Login";
			loggedIn = false;
		}
		guestBtn.SetButton ();
	}

	void Update()
	{
		if (!loggedIn && Idnet.User.LoggedIn () ) {
			SetButton ();
		}
	}

	public void OnClick ()
	{
		if (loggedIn) {
			Idnet.I.Logout (null);
			SetButton ();
		} else {
			manager.TryLogin();
			SetButton ();
		}
	}
}
