// Scene 3 "Desert": the OnGUI prototype's pages, stage selection and the PhotonMultiplayer match (jobs 19, 20).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UserInterfaces;
using Xunit;

public class DesertTests : SceneTest
{
	public DesertTests()
	{
		// GuiInfo keeps its page and pause state in statics, so each test resets both before the
		// scene loads.
		GuiInfo.setPage(GuiInfo.EGuiPage.StartingPage);
		if (GuiInfo.GetPause()) GuiInfo.Pause();
		Host.LoadFirst("Desert");
		Host.Frames(1);
	}

	/// <summary>
	/// Queues a click on the button with this caption, then runs enough frames for OnGUI to handle
	/// it.
	/// </summary>
	static void Click(string caption, int frames = 2) { GUI.QueueClick(caption); Host.Frames(frames); }
	/// <summary>
	/// Counts spawned racers as root objects whose names end in (Clone), leaving out the Photon
	/// ones.
	/// </summary>
	static int Racers() => Object.FindObjectsOfType<Transform>().Count(t => t.parent == null && t.name.EndsWith("(Clone)") && !t.name.StartsWith("Photon"));
	/// <summary>
	/// Reads a private static field through reflection.
	/// </summary>
	static T Static<T>(System.Type t, string field) => (T)t.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

	/// <summary>
	/// Clicking MultiPlayer takes four frames to reach the room, and the remote players get two
	/// more frames to be seen.
	/// </summary>
	static PhotonMultiplayer JoinRoom(params string[] others)
	{
		Click("MultiPlayer", 4);
		foreach (string o in others) PhotonNetwork.AddRemotePlayer(o);
		Host.Frames(2);
		return PhotonMultiplayer.Instance;
	}

	[Fact]
	public void LevelButtonSpawnsRacersStartsCountdownAndPauseMenuStopsTime()
	{
		Click("Single Player");
		Click(">");
		// The wait lets the level page move on, so lvl11 is drawn and lvl1 is not.
		Host.Wait(2.5f);
		Assert.Contains("lvl11", GUI.shown);
		Assert.DoesNotContain("lvl1", GUI.shown);
		Click("lvl11");
		Assert.Equal(11, Static<int>(typeof(GuiInfo), "selectedLevel"));
		Assert.Equal(GuiInfo.EGuiPage.InGame, GuiInfo.getPage());
		Assert.Equal(4, Racers());
		Host.Wait(1f);
		// One second into the countdown the label shows 2.
		Assert.Equal("2", GameObject.Find("Start Count Down").GetComponent<UILabel>().text);
		// Pausing sets timeScale to 0, and resume brings it back to 1.
		Click("[p]");
		Assert.Equal(0f, Time.timeScale);
		Click("resume");
		Assert.Equal(1f, Time.timeScale);
		// A restart must leave the same four racers, with no second set spawned.
		Click("[r]");
		Assert.Equal(4, Racers());
	}

	[Fact]
	public void BackButtonRulesAndStorePages()
	{
		// The empty-captioned click comes first, and the test then expects Single Player to lead
		// to the Options page.
		Click("");
		Click("Single Player");
		Assert.Equal(GuiInfo.EGuiPage.Options, GuiInfo.getPage());
		Click("<--");
		Click("Store");
		Click("hats");
		// Sixty right clicks push the hat row's buttons to their limit at Screen.width - 300.
		for (int i = 0; i < 60; i++) Click(">", 1);
		Assert.Equal(Screen.width - 300f, Static<float>(typeof(GuiHatStore), "scrollButtonsX"));
		Click("<--");
		Assert.Equal(GuiInfo.EGuiPage.StoreMain, GuiInfo.getPage());
		Click("bikes");
		float x = Static<float>(typeof(GuiBikeStore), "scrollButtonsX");
		// One left click on the bike store moves its buttons by 5.
		Click("<");
		Assert.Equal(x - 5, Static<float>(typeof(GuiBikeStore), "scrollButtonsX"));
		Click("<--");
		// Two back clicks climb from the bike store through the store menu to the starting page.
		Click("<--");
		Assert.Equal(GuiInfo.EGuiPage.StartingPage, GuiInfo.getPage());
	}

	// MainGUI never draws GuiSettingButtons, so its toggles are driven directly; the effects button reuses the music captions.
	[Fact]
	public void SettingTogglesFlipAndCaptionsFollow()
	{
		GuiInfo.setPage(GuiInfo.EGuiPage.Options);
		GUI.QueueClick("Mute Music");
		Host.Frames(2);
		Assert.False(GuiInfo.IsMusicActive());
		Assert.Contains("Unmute Music", GUI.shown);
		GUI.QueueClick("Mute Effects");
		Host.Frames(2);
		Assert.False(GuiInfo.IsFXActive());
		Assert.Contains("Unmute Effects", GUI.shown);
	}

	[Fact]
	public void OnlyTheCentredStageIsEnabledAndDesertLoadsTheScene()
	{
		GameObject desert = GameObject.Find("Desert"), mountain = GameObject.Find("Mountain");
		Assert.True(desert.GetComponent<UIButton>().isEnabled);
		// The centred stage is the only enabled button and is drawn at scale 1.5, while the other
		// stays at 1.
		Assert.Equal(new Vector3(1.5f, 1.5f, 1), desert.transform.localScale);
		Assert.False(mountain.GetComponent<UIButton>().isEnabled);
		GameObject.Find("UI Grid").GetComponent<UICenterOnChild>().centeredObject = mountain;
		Host.Frames(1);
		Assert.True(mountain.GetComponent<UIButton>().isEnabled);
		Assert.Equal(Vector3.one, desert.transform.localScale);
		// Clicks on the stage that is not centred must change nothing, so the Desert object still
		// exists afterwards.
		mountain.SendMessage("OnClick");
		desert.SendMessage("OnClick");
		Host.Frames(1);
		Assert.True(desert != null);
		GameObject.Find("UI Grid").GetComponent<UICenterOnChild>().centeredObject = desert;
		Host.Frames(1);
		desert.SendMessage("OnClick");
		Host.Frames(1);
		// Once Desert is centred its click reloads the scene, and Unity's == reports the old
		// destroyed object as null.
		Assert.True(desert == null);
		Assert.Equal("Desert", Application.loadedLevelName);
	}

	// The scene has no onStart subscriber and no main player: the countdown still ends on the green light.
	[Fact]
	public void CountdownEndsOnTheGreenLightWithNoSubscriberOrMainPlayer()
	{
		Click("Single Player");
		Click("lvl1");
		Assert.DoesNotContain("Exception", Logged(() => Host.Wait(4f)));
		// The green light's material must be named emmisive once the countdown ends.
		Assert.Equal("emmisive", GameObject.Find("GREEN").GetComponent<Renderer>().material.name);
		Assert.False(GameObject.Find("Start Count Down").GetComponent<UILabel>().enabled);
	}

	[Fact]
	public void SettingsShowsTheSettingsPanelAndExitsAnimationEndBringsTheMainMenuBack()
	{
		GameObject main = GameObject.Find("MainMenu");
		// Opening Settings hides the main menu, and the Exit click brings it back while hiding the
		// settings menu.
		GameObject.Find("Settings").SendMessage("OnClick");
		GameObject settings = GameObject.Find("SettingsMenu");
		Assert.False(main.activeSelf);
		Assert.True(settings != null);
		GameObject.Find("Exit").SendMessage("OnClick");
		Host.Frames(1);
		Assert.True(main.activeSelf);
		Assert.False(settings.activeSelf);
	}

	[Fact]
	public void MultiplayerMatchRunsFromLobbyToResults()
	{
		PhotonMultiplayer pm = JoinRoom("Ana");
		Assert.True(PhotonNetwork.isMasterClient);
		// The lobby list marks the local player with "* " and numbers the players from 0, and a 9
		// is shown while the match start counts down.
		Assert.Contains("* 0. " + PhotonNetwork.playerName + "\n1. Ana\n", GUI.shown);
		Assert.Contains("9", GUI.shown);
		// Ten seconds later the match has started, the in-game page shows and four racers are
		// spawned.
		Host.Wait(10f);
		Assert.True(pm.InMatch());
		Assert.Equal(GuiInfo.EGuiPage.MultiplayerInGame, GuiInfo.getPage());
		Assert.Equal(4, Racers());
		pm.PositionChanged(164f);
		Host.Wait(1f);
		pm.Finished();
		Host.Frames(2);
		Assert.Equal(GuiInfo.EGuiPage.MultiplayerResults, GuiInfo.getPage());
		Assert.Contains(GuiMultiplayerControls.FormatResults(), GUI.shown);
		Assert.StartsWith("* 0. " + PhotonNetwork.playerName + " - 1:", GuiMultiplayerControls.FormatResults());
		// Leaving the results disconnects from Photon and removes the PhotonMultiplayer object
		// along with its Instance.
		Click("<--");
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		Assert.Equal(GuiInfo.EGuiPage.StartingPage, GuiInfo.getPage());
		Assert.Null(PhotonMultiplayer.Instance);
		Assert.Empty(Object.FindObjectsOfType<PhotonMultiplayer>());
	}

	[Fact]
	public void FormatTimeDropsMinutesUnderAMinute()
	{
		Assert.Equal("1:15:45", GuiMultiplayerControls.FormatTime(75.456f));
		// Under a minute the minutes field is dropped: 9.5 s prints as 9:50.
		Assert.Equal("9:50", GuiMultiplayerControls.FormatTime(9.5f));
	}

	[Fact]
	public void PlaceListPutsFinishersFirstByTimeThenTheRestByDistance()
	{
		PhotonMultiplayer pm = JoinRoom("A", "B", "C");
		PhotonView view = pm.GetComponent<PhotonView>();
		int[] id = PhotonNetwork.playerList.Select(p => p.ID).ToArray();
		pm.PositionChanged(100f);
		view.RPC("PlayerFinished", PhotonTargets.All, id[1], 30f);
		view.RPC("PlayerFinished", PhotonTargets.All, id[2], 20f);
		view.RPC("PlayerPostionChanged", PhotonTargets.All, id[3], 200f);
		// id[2] finished in 20 and id[1] in 30, so both lead by time. id[3] at 200 then comes
		// ahead of the local id[0] at 100.
		Assert.Equal(new List<int> { id[2], id[1], id[3], id[0] }, pm.PlaceList());
	}
}
