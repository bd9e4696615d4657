/*
 * Opens achievements for a logged-in user after blocking the GUI, otherwise starts a login;
 * hovering shows the message only while logged out.
 */
using UnityEngine;

public class AchievementsButton : MonoBehaviour {
	
	public GameObject message;
	
	void OnClick(){
		if(!Idnet.User.LoggedIn()){
			IDManager.Instance.TryLogin();
			return;
		}
		GUIBlocker.Instance.BlockGUI();
		IDManager.Instance.ShowAchievements();
	}

	void OnHover(bool hover){
		if(!Idnet.User.LoggedIn() && hover){
			message.SetActive(true);
		} else {
			message.SetActive(false);
		}
	}
	
}
