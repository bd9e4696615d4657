/*
 * Shows the final standings from GuiMultiplayerControls.FormatResults, centred with a 2 px black
 * shadow. It returns to the starting page through the back button or when the connection is lost.
 */
using UnityEngine;

public class GuiMultiplayerResults : MonoBehaviour
{
	static float backW = Screen.width/10;
	static float backH = backW;
	static float backX = backW * 0.25f;
	static float backY = backH * 0.25f;

	public static void Display()
	{
		GUI.Label(new Rect(0,0, Screen.width, Screen.height), PhotonNetwork.connectionStateDetailed.ToString());

		var style = new GUIStyle();
		style.alignment = TextAnchor.MiddleCenter;
		style.fontSize = 75;

		var results = GuiMultiplayerControls.FormatResults();
		style.normal.textColor = Color.black;
		GUI.Label(new Rect(2, 2, Screen.width, Screen.height), results, style);
		style.normal.textColor = Color.white;
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), results, style);

		if (GUI.Button(new Rect(backX, backY, backW, backH), "<--"))
		{
			// Disconnects and switches page at once, without waiting for the Disconnected check
			// below.
			PhotonNetwork.Disconnect();
			GuiInfo.setPage(GuiInfo.EGuiPage.StartingPage);
		}

		if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
		{
			GuiInfo.setPage(GuiInfo.EGuiPage.StartingPage);
		}
	}
}
