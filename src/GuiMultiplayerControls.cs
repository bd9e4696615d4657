/*
 * Builds and draws the in-race multiplayer standings from PhotonMultiplayer's match state, and
 * leaves the page when the connection drops or the match ends. FormatResults is also used by the
 * results screen.
 */
using UnityEngine;

public class GuiMultiplayerControls : MonoBehaviour
{
	public static string FormatTime(float time)
	{
		// Truncates to hundredths. For 75.456 s this gives 7545, which is 1 minute, 15 s and 45
		// hundredths, printed "1:15:45". For 9.5 s it prints "9:50".
		int intTime = (int)(time * 100f);
		int seconds = intTime / 100;
		int minutes = seconds / 60;
		intTime %= 100;
		seconds %= 60;
		// Just return the seconds, less than a minute
		if (minutes > 0)
		{
			return string.Format("{0}:{1}:{2}", minutes, seconds.ToString("D2"), intTime.ToString("D2"));
		}
		return string.Format("{0}:{1}", seconds, intTime.ToString("D2"));
	}

	public static string FormatResults()
	{
		// Lines follow PlaceList's order and are numbered from 0. The local player's line starts
		// with "* ".
		var placeList = PhotonMultiplayer.Instance.PlaceList();
		string results = string.Empty;
		int place = 0;
		foreach (var playerId in placeList)
		{
			var state = PhotonMultiplayer.Instance.GetMatchState(playerId);
			// You
			if (PhotonNetwork.player.ID == playerId)
			{
				results += "* ";
			}
			// Their name/time
			results += place.ToString() + ". " + state.name + " - ";
			if (state.finished)
			{
				results += FormatTime(state.finishTime);
			}
			else
			{
				float targetRoadPos = 328f;
				// A racer still riding shows distance as a share of 328: a distance of 164 gives
				// "50.00%".
				float posPercent = (state.distance / targetRoadPos) * 100f;
				results += posPercent.ToString("0.00") + "%";
			}
			results += "\n";
			place++;
		}
		return results;
	}

	public static void Display()
	{
		GUI.Label(new Rect(0,0, Screen.width, Screen.height), PhotonNetwork.connectionStateDetailed.ToString());

		var style = new GUIStyle();
		style.fontSize = 50;
		style.alignment = TextAnchor.UpperRight;

		string results = FormatResults();
		style.fontSize = 20;
		style.normal.textColor = Color.black;
		// Drawn in black 2 px down and right, then in white on top, giving a drop shadow.
		GUI.Label(new Rect(Screen.width / 2 + 2, Screen.height / 10 + 2, Screen.width / 2 - 10, Screen.height - Screen.height / 10), results, style);
		style.normal.textColor = Color.white;
		GUI.Label(new Rect(Screen.width / 2, Screen.height / 10, Screen.width / 2 - 10, Screen.height - Screen.height / 10), results, style);

		if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
		{
			GuiInfo.setPage(GuiInfo.EGuiPage.StartingPage);
		}

		// Checked after the disconnect test, so this setPage call comes last when both conditions
		// hold.
		if (PhotonMultiplayer.Instance.MatchDone())
		{
			GuiInfo.setPage(GuiInfo.EGuiPage.MultiplayerResults);
		}
	}
}
