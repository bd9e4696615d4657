/*
 * Shows the lobby: the connection state, the room's players, a start countdown once the match can
 * begin, and a back button that disconnects. When PhotonMultiplayer reports the match has begun,
 * it spawns racers, switches to the multiplayer in-game page and starts the countdown.
 */
using UnityEngine;

public class GuiMultiplayerLobby : MonoBehaviour
{
	/// <summary>
	/// Read once, when the class is first used. This gives a square button a tenth of the screen
	/// wide, inset by a quarter of its size.
	/// </summary>
	static float backW = Screen.width/10;
	static float backH = backW;
	static float backX = backW * 0.25f;
	static float backY = backH * 0.25f;

	public static void Display()
	{
		GUI.Label(new Rect(0,0, Screen.width, Screen.height), PhotonNetwork.connectionStateDetailed.ToString());

		string result = string.Empty;
		int place = 0;
		foreach (var player in PhotonNetwork.playerList)
		{
			// You
			if (PhotonNetwork.player.ID == player.ID)
			{
				result += "* ";
			}
			// Their name
			result += place.ToString() + ". " + player.name + "\n";
			place++;
		}

		var style = new GUIStyle();
		style.alignment = TextAnchor.UpperCenter;
		style.fontSize = 50;
		style.normal.textColor = Color.black;
		GUI.Label(new Rect(2, 2, Screen.width, Screen.height / 4), result, style);
		style.normal.textColor = Color.white;
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height / 4), result, style);

		if (PhotonMultiplayer.Instance.ReadyToStartMatch())
		{
			style.fontSize = 150;
			style.alignment = TextAnchor.MiddleCenter;
			style.normal.textColor = Color.black;
			// The timer is cast to int, so 3.7 shows as "3".
			GUI.Label(new Rect(2, 2, Screen.width, Screen.height), ((int)PhotonMultiplayer.Instance.MatchStartTimer()).ToString(), style);
			style.normal.textColor = Color.white;
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), ((int)PhotonMultiplayer.Instance.MatchStartTimer()).ToString(), style);
		}

		// While disconnecting, the back button is not drawn at all, because && skips the
		// GUI.Button call.
		if (PhotonNetwork.connectionState != ConnectionState.Disconnecting
			&& GUI.Button(new Rect(backX, backY, backW, backH), "<--"))
		{
			PhotonNetwork.Disconnect();
		}

		if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
		{
			GuiInfo.setPage(GuiInfo.EGuiPage.StartingPage);
		}

		if (PhotonMultiplayer.Instance.InMatch())
		{
			Spawner.SpawnRacers();
			GuiInfo.setPage(GuiInfo.EGuiPage.MultiplayerInGame);
			StartingLine startLine = Camera.main.GetComponent<StartingLine>();
			startLine.StartCountdown();				
		}
	}
}
