/*
 * Moves the main menu between panels by toggling panel objects with NGUITools and recording the
 * active one in currentPanel. Store and character select share one panel: entering it sets up the
 * store and leaving it clears the store. Joining goes through Photon: LoadRoomList connects and
 * blocks the GUI when needed, and the room-list result either shows the room panel or, with no
 * rooms, spends one fame and loads the desert scene. On Start, a panel saved in PlayerPrefs under
 * MAIN_MENU_RETURN_KEY is restored once and its key deleted.
 */
using UnityEngine;

public class MainMenuSorter : MonoBehaviour {

	public GameObject mainMenuPanel;
	public GameObject storePanel;

	public GameObject worldSelectPanel;
	public GameObject levelSelectPanel;

	public GameObject joinPanel;

	public GameObject roomPanel;

	public StoreGUI storeGUI;

	public GUIBlocker blocker;

	public LogoAnimator logoAnimator;

	public UIEventListener storeNavButton;

	/// <summary>
	/// Set only by the transition methods; it starts as MainMenu, the enum's first value.
	/// </summary>
	private Panel currentPanel;
	//Prefs key to remember the panel we were at last
	public const string MAIN_MENU_RETURN_KEY = "Main Menu Screen";

	//Confirmation button texts
	private const string STORE_CONFIRM_TEXT = "Main Menu";
	private const string CHAR_SELECT_CONFIRM_TEXT = "Select";

	/// <summary>
	/// Set by LoadRoomList and cleared on the first room-list result, so later list updates refresh
	/// the room data without switching panels again.
	/// </summary>
	private bool canLoad;

	public enum Panel{
		MainMenu,
		Store,
		WorldSelect,
		LevelSelect,
		CharSelect,
		Join
	}

	public Panel CurrentPanel{
		get { return currentPanel;}
	}

	/// <summary>
	/// The logo tween is cancelled so the sliding sprite snaps to rest while the menu is hidden.
	/// </summary>
	public void MainMenuToStore(){
		NGUITools.SetActive (mainMenuPanel, false);
		NGUITools.SetActive (storePanel, true);
		storeGUI.SetupStoreScreen ();
		logoAnimator.CancelTween ();

		currentPanel = Panel.Store;
	}

	/// <summary>
	/// Differs from MainMenuToStore only in recording CharSelect.
	/// </summary>
	public void MainMenuToCharSelect(){//TEMPORARILY, the same as the store.
		NGUITools.SetActive(mainMenuPanel, false);
		NGUITools.SetActive(storePanel, true);
		logoAnimator.CancelTween();
		storeGUI.SetupStoreScreen();

		currentPanel = Panel.CharSelect;
	}

	public void CharSelectToJoinGame(GameObject sender){
		NGUITools.SetActive (storePanel, false);
		NGUITools.SetActive (joinPanel, true);

		storeGUI.ClearStore ();

		currentPanel = Panel.Join;
	}

	public void JoinGameToWorldSelect() {
		NGUITools.SetActive (joinPanel, false);
		NGUITools.SetActive (worldSelectPanel, true);

		currentPanel = Panel.WorldSelect;
	}

	public void JoinGameToCharSelect() {
		NGUITools.SetActive (joinPanel, false);
		NGUITools.SetActive (storePanel, true);
		storeGUI.SetupStoreScreen ();

		currentPanel = Panel.CharSelect;

	}

	public void CharSelectToWorldSelect(){
		NGUITools.SetActive (storePanel, false);
		NGUITools.SetActive (worldSelectPanel, true);

		storeGUI.ClearStore ();

		currentPanel = Panel.WorldSelect;
	}

	public void WorldSelectToCharSelect(){
		NGUITools.SetActive (worldSelectPanel, false);
		NGUITools.SetActive (storePanel, true);
		storeGUI.SetupStoreScreen ();

		currentPanel = Panel.CharSelect;
	}

	public void WorldSelectToLevelSelect(){
		NGUITools.SetActive (worldSelectPanel, false);
		NGUITools.SetActive (levelSelectPanel, true);

		currentPanel = Panel.LevelSelect;
	}

	public void WorldSelectToJoin() {
		NGUITools.SetActive (worldSelectPanel, false);
		NGUITools.SetActive (joinPanel, true);

		currentPanel = Panel.Join;
	}

	public void LevelSelectToWorldSelect(){
		Debug.Log ("LS");

		NGUITools.SetActive (levelSelectPanel, false);
		NGUITools.SetActive (worldSelectPanel, true);

		// Leaving level select also destroys the ModelPreview singleton's preview.
		ModelPreview.Instance.DestroyModelPreview();

		currentPanel = Panel.WorldSelect;
	}

	public void CharSelectToMainMenu(){
		NGUITools.SetActive (mainMenuPanel, true);
		NGUITools.SetActive (storePanel, false);

		storeGUI.ClearStore ();

		currentPanel = Panel.MainMenu;
	}

	public void StoreToMainMenu(){
		NGUITools.SetActive (mainMenuPanel, true);
		NGUITools.SetActive (storePanel, false);

		storeGUI.ClearStore ();

		currentPanel = Panel.MainMenu;
	}

	//For now, SLOPPY.  But functional.
	public void AutoJoinGame(){
		// Without fame the buy-more panel is shown and no scene loads; otherwise one fame is spent
		// before loading.
		if (FameManager.Instance.IsFameAvailable()) {
			FameManager.Instance.SpendFame(1);
		} else {
			BuyMoreFame.Instance.BringInPanel();
			return;
		}
		Application.LoadLevel("MainDesert");

	}

	/// <summary>
	/// When not connected, the GUI stays blocked until the room-list callback reaches GetRooms.
	/// </summary>
	public void LoadRoomList() {

		canLoad = true;

		//The server will be connected by now, so get the room list
		if (PhotonNetwork.connected) {
			GetRooms ();
		} else {
			ConnectToLobby ();
			blocker.BlockGUI ();
		}


	}



	public void ConnectToLobby() {

		// Photon only matches clients that pass the same game version string.
		PhotonNetwork.ConnectUsingSettings ("v0.1");

	}

	/// <summary>
	/// Photon room-list callback; it reuses GetRooms so any list update refreshes the room panel's
	/// data.
	/// </summary>
	void OnReceivedRoomListUpdate(){
		GetRooms ();
	}

	void GetRooms() {

		//save all the rooms
		RoomInfo[] rooms = PhotonNetwork.GetRoomList ();

		//give the list of rooms to the script on room prefab
		roomPanel.GetComponent<LobbyMenu> ().roomList = rooms;

		//hack for random rooms

		PlayerPrefs.SetString ("RoomName", "rand");

		PlayerPrefs.Save ();

		// Only a list requested through LoadRoomList moves the menu on.
		if (canLoad) {
			// With no rooms the join falls through to the single scene load.
			if (rooms.Length == 0){
				canLoad = false;
				AutoJoinGame();
				
			}
			else {
				canLoad = false;
				blocker.UnBlockGUI ();
				roomPanel.SetActive (true);
				joinPanel.SetActive (false);
			}

		}

	}

	static MainMenuSorter instance;

	public static MainMenuSorter Instance {

		get {
			return instance;
		}
	}

	void Awake () {

		if (instance != null) {
			GameObject.Destroy(this.gameObject);
			Debug.LogError("Attempting to load second instance of MainMenuSorter, this is a Singleton.  Please resolve this.");
			return;
		}

		instance = this;

	}

	void Start() {

		// Without the key, the menu stays on the main panel.
		if (PlayerPrefs.HasKey (MAIN_MENU_RETURN_KEY)) {
			LoadSpecialScene ();
		}

	}

	void LoadSpecialScene() {

		// The saved int is cast straight to Panel; a value matching no case below leaves the main
		// menu showing.
		MainMenuSorter.Panel targetPanel = (MainMenuSorter.Panel)PlayerPrefs.GetInt (MAIN_MENU_RETURN_KEY);
		//Clear these prefs
		PlayerPrefs.DeleteKey (MAIN_MENU_RETURN_KEY);

		switch (targetPanel) {

		case MainMenuSorter.Panel.MainMenu:
			break;

		// Store and CharSelect both reopen the shared store panel, recorded as CharSelect.
		case MainMenuSorter.Panel.Store:
		case MainMenuSorter.Panel.CharSelect:
			MainMenuToCharSelect ();
			break;

		case MainMenuSorter.Panel.WorldSelect:
			// The main panel is hidden here because CharSelectToWorldSelect only hides the store
			// panel.
			NGUITools.SetActive (mainMenuPanel, false);
			CharSelectToWorldSelect ();
			break;

		case MainMenuSorter.Panel.LevelSelect:
			// WorldSelectToLevelSelect only hides the world panel, so the main panel is hidden
			// first.
			NGUITools.SetActive (mainMenuPanel, false);
			WorldSelectToLevelSelect ();
			break;
		}
	}
}
