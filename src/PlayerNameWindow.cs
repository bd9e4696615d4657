/*
 * Asks for a nickname when none is stored in PlayerPrefs under PlayerNickname, and OnFinish checks
 * the entry, saves it and closes the window. In demo mode DemoName is stored and the window never
 * opens.
 */
using UnityEngine;

public class PlayerNameWindow : MonoBehaviour
{
	[SerializeField]
	GameObject window;
	[SerializeField]
	UILabel inputbox;
	[SerializeField]
	UILabel lblError;
	[SerializeField]
	string[] profanityFilter;
	[SerializeField]
	UIButton startbtn;
	[SerializeField]
	UILabel welcomelbl;
    public bool Demo;
    public string DemoName;

	void Start(){
		
        if (Demo)
        {
            PlayerPrefs.SetString("PlayerNickname", DemoName);
            return;
        }

		// With no stored name the GUI is blocked and the window opens filled with a random name
		// from Guest0 to Guest998.
		if (!PlayerPrefs.HasKey ("PlayerNickname")) {
			GUIBlocker.Instance.BlockGUI();
			inputbox.text = "Guest"+Random.Range(0,999).ToString();
			window.SetActive(true);	
		}else{
			if(Idnet.User.LoggedIn()){
				welcomelbl.text = "Welcome, "+PlayerPrefs.GetString("PlayerNickname")+"!";
			}
		}
	}

	public void OnFinish(){

		if(inputbox.text.Length > 14){
			lblError.text = "Username too long!";
			return;
		}
		// The entry is lowercased before the substring check, so each filter word is compared
		// against lowercase text.
		foreach(string s in profanityFilter){
			if(inputbox.text.ToLower().Contains(s)){
				lblError.text = "Inappropriate username!";
				return;
			}
			else if(inputbox.text.Length < 3){
				lblError.text = "Username too short!";
				return;
			}
			else if(inputbox.text == string.Empty || inputbox.text == "Enter Name..."){
				lblError.text = "Enter a username!";
				return;
			}
		}

		// The name is accepted: it is saved, the start button is enabled and the GUI blocked in
		// Start is released.
		PlayerPrefs.SetString("PlayerNickname", inputbox.text);
		startbtn.enabled = true;
		welcomelbl.text = string.Empty;
		window.SetActive (false);
		GUIBlocker.Instance.UnBlockGUI ();
	}
}
