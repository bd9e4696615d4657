/*
 * Main-menu play button whose position, label and register button follow ID Net login state.
 * Logged-in users get Play, and guests get Play as Guest plus a register button.
 */
using UnityEngine;

public class GuestLoginButton : MonoBehaviour {
	public IDManager manager;
	public UILabel buttonText;
	public GameObject registerBtn;
	
	private bool  loggedIn;
	
	void Start ()
	{
		SetButton ();
	}
	
	/// <summary>
	/// Moves the button 448 units down when logged in, or 653 when not. It caches the state that
	/// OnClick and Update read.
	/// </summary>
	public void SetButton ()
	{
		if (Idnet.User.LoggedIn ()) {
			transform.localPosition = Vector3.down * 448f;
			buttonText.text = "Play";
			loggedIn = true;
			registerBtn.SetActive(false);
		} else {
			transform.localPosition = Vector3.down * 653f;
			buttonText.text = "Play as Guest";
			loggedIn = false;
			registerBtn.SetActive(true);
		}
	}
	
	public void OnClick ()
	{
		if (loggedIn) {
			manager.onLoginSuccess();
			SetButton ();
		} else {
			manager.GuestLogin();
			SetButton ();
		}
	}
	
	void Update()
	{
		// Catches a login completed somewhere other than this button.
		if (!loggedIn && Idnet.User.LoggedIn () ) {
			SetButton ();
		}
	}
	
	/// <summary>
	/// Blocks the GUI while registering. The callback always unblocks it but refreshes the button
	/// only on failure, leaving Update to catch a success.
	/// </summary>
	public void onRegister()
	{
		GUIBlocker.Instance.BlockGUI();
		Idnet.I.Register(delegate(System.Exception loginRegisterException) {
			if (Idnet.User.LoggedIn()) {
				GUIBlocker.Instance.UnBlockGUI();
				Debug.Log("User logged in: Nickname " + Idnet.User.Current.Nickname);
			}
			else {
				GUIBlocker.Instance.UnBlockGUI();
				SetButton();
			}
		});
	}
}
