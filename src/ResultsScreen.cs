/*
 * Runs the end-of-race screen. Each button leaves the Photon room and disconnects before loading a
 * scene. Next race reloads the current scene, quit calls Idnet.I.CloseGui and loads the title
 * menu, and store loads the title menu after writing the Store panel into PlayerPrefs for
 * MainMenuSorter to read.
 */
using UnityEngine;

public class ResultsScreen : MonoBehaviour 
{
	private static ResultsScreen instance;
	
	public GameObject parentObject;
	public UILabel timeLabel;
	public UILabel placeLabel;
	public UILabel  coinsLabel;
	
	public static ResultsScreen Instance
	{
		get {
			if( instance == null)
			{
				Debug.LogError("You've tried to reference the Results Screen before Awake has run, please " +
				               "call this from Start or Update." );
			}
			return instance;
		}
	}
	
	void Awake()
	{
		// Each Awake overwrites the instance, so the last results screen to wake is the one
		// returned.
		instance = this;
	}
	
	public void OnNextRaceHit()
	{
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void OnQuitHit()
	{
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
		
		Idnet.I.CloseGui();
		Application.LoadLevel("Title Menu");
	}
	
	public void OnStoreHit()
	{
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
		
		PlayerPrefs.SetInt(MainMenuSorter.MAIN_MENU_RETURN_KEY,(int) MainMenuSorter.Panel.Store);
		Application.LoadLevel("Title Menu");
	}
}
