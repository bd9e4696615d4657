/*
 * Rebuilds the room list each time the panel is enabled. Old buttons are destroyed, and one button
 * per open room is cloned from the template and stacked downward, up to maxRooms. Each button is
 * named with its room's index in roomList, and RoomClick parses that back into toLoad. If no open
 * room exists, MainDesert loads at once. The go button loads it only for a valid, open room with a
 * level below 4.
 */
using UnityEngine;

public class LobbyMenu : MonoBehaviour {
	public RoomInfo[] roomList;
	public GameObject buttonTemplate;
	public Transform buttonPos;
	public int buttonHeight;
	public int maxRooms;
	public GameObject goButton;
	public GameObject backButton;
	public GameObject joinPanel;
	public Color highlightColor;
	private UISprite currentlySelected;
	private int toLoad;
	private GameObject[] Buttons;
	public StoreGUI store;
	public ModelPreview preview;
	private bool join;

	void OnEnable () {
		join = true;
		store.RefreshModelPreview ();
		int i = 0;

		if (Buttons != null) {
			foreach (GameObject go in Buttons) {
				Destroy(go);
			}
		}

		// Sized for all rooms, so slots past the open ones stay null. The button index i drifts
		// from the room index once a closed room is skipped.
		Buttons = new GameObject[roomList.Length];
		foreach (RoomInfo rm in roomList) {
			if (rm.open) {
				GameObject butt = Instantiate (buttonTemplate, buttonPos.position, Quaternion.identity);
				butt.transform.parent = buttonPos.parent;
				butt.transform.localScale = Vector3.one;
				// Example: with buttonHeight 60, the third open room (i = 2) sits 120 units below
				// the template.
				butt.transform.localPosition += Vector3.down * (buttonHeight * i);
				butt.name = System.Array.IndexOf (roomList, rm).ToString ();
				lobbyButton lb = butt.GetComponent<lobbyButton> ();
				// Rooms without a hostName keep the template's text.
				if (rm.customProperties ["hostName"] != null) {
					lb.hostName.text = rm.customProperties ["hostName"].ToString ();
				}
				lb.players.text = rm.playerCount + "/4";
				lb.level.text = "Level " + (int.Parse(rm.customProperties["level"].ToString()) + 1);
				butt.SetActive (true);
				Buttons [i] = butt;
				i++;
				// Any open room clears join, which would otherwise load MainDesert below.
				join = false;
				// Stops at maxRooms buttons; the break also skips the print for the last one.
				if (i == maxRooms) {
					break;
				}
				print (rm.customProperties ["hostName"]);
			}
		}

		if (join) {
			Application.LoadLevel ("MainDesert");
		}
	}

	public void OnClick (GameObject button) {
		if (button == backButton) {
			joinPanel.SetActive (true);
			gameObject.SetActive(false);
			preview.DestroyModelPreview();
		} else if (button == goButton) {
			// A stale selection, either out of range or now closed, rebuilds the list instead of
			// loading.
			if (toLoad > roomList.Length - 1 || !roomList[toLoad].open) {
				OnEnable();
				return;
			}
			if (int.Parse(roomList [toLoad].customProperties ["level"].ToString()) < 4) {
				Application.LoadLevel ("MainDesert");
			}
		}
	}

	public void RoomClick (GameObject button, UISprite ui) {
		if (currentlySelected != null) {
			currentlySelected.color = Color.white;
		}
		currentlySelected = ui;
		currentlySelected.color = highlightColor;
		// Button names hold roomList indices, so parsing finds the right room even after closed
		// rooms were skipped.
		toLoad = int.Parse (button.name);
		if (toLoad > roomList.Length - 1 || !roomList[toLoad].open) {
			OnEnable ();
			return;
		}
		PlayerPrefs.SetString("RoomName", roomList[toLoad].name);
		PlayerPrefs.Save();
	}
}
