// The title menu (jobs 5 to 11) through its GUI scripts as scene 1 joins them, reached as a guest.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Listing IDisposable again makes the interface map to the new Dispose below, so the test
/// framework calls it, and it restores the console before the base reset.
/// </summary>
public class TitleMenuTests : SceneTest, IDisposable
{
	/// <summary>
	/// The console is redirected into log from construction onward, so every assert on log sees
	/// everything the game printed during the test.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	public TitleMenuTests() => Console.SetOut(log);
	public new void Dispose() { Console.SetOut(console); base.Dispose(); }

	// As scene 0 does: an IDManager (and Analytics) signs in a guest and loads the title; the race scenes are left empty here.
	static void Title()
	{
		// Scenes 2 and 3 are registered with empty builders, so loading a race from the title
		// succeeds without building race content.
		Host.RegisterScene(2, "MainDesert", () => { });
		Host.RegisterScene(3, "Desert", () => { });
		Guest("Title Menu", true);
		Host.Frames(2);
	}

	static GameObject Find(string name) => GameObject.Find(name);
	static bool Active(string name) => Find(name) != null;
	static void Click(string name) => Find(name).SendMessage("OnClick");
	static T Get<T>(string name) => Find(name).GetComponent<T>();
	static string Text(string name) => Get<UILabel>(name).text;
	/// <summary>
	/// Only direct children of the named parent are kept, in GetComponentsInChildren order; the
	/// cast goes through object because T has no Component constraint.
	/// </summary>
	static T[] Kids<T>(string parent) => Find(parent).GetComponentsInChildren<T>().Where(c => ((Component)(object)c).transform.parent.name == parent).ToArray();
	static StoreItemGUI[] Items() => Kids<StoreItemGUI>("Store Grid");
	/// <summary>
	/// Single Player followed by Confirm opens the Join panel.
	/// </summary>
	static void ToJoin() { Click("Single Player Button"); Click("Confirm Button"); }

	[Fact]
	public void MenuMovesBetweenPanelsAndLogsEachChange()
	{
		Title();
		Click("Store Button");
		Host.Frames(1);
		Assert.True(Active("Store Panel") && !Active("Main Menu Panel"));
		Click("Store Back Button");
		Host.Frames(1);
		Assert.True(Active("Main Menu Panel") && !Active("Store Panel"));
		ToJoin();
		Host.Frames(1);
		Assert.Equal(MainMenuSorter.Panel.Join, MainMenuSorter.Instance.CurrentPanel);
		Click("Host Button");
		Click("Vegas Button");
		Assert.True(Active("Level Select Panel") && !Active("World Select Panel"));
		Click("Level Back Button");
		Click("World Back Button");
		Host.Frames(1);
		Assert.True(Active("Join Panel") && !Active("World Select Panel") && !Active("Level Select Panel"));
		string text = log.ToString();
		// Each panel change prints "Logged: 1: Title Menu " plus the panel name and a newline.
		Assert.True(new[] { "Store", "MainMenu", "Join" }.All(p => text.Contains("Logged: 1: Title Menu " + p + "\n")));
	}

	[Fact]
	public void SavedPanelOpensOnLoadOnce()
	{
		// A saved Store panel is shown on load while CurrentPanel reports CharSelect, and the key
		// is deleted so it opens only once.
		PlayerPrefs.SetInt(MainMenuSorter.MAIN_MENU_RETURN_KEY, (int)MainMenuSorter.Panel.Store);
		Title();
		Host.Frames(1);
		Assert.Equal(MainMenuSorter.Panel.CharSelect, MainMenuSorter.Instance.CurrentPanel);
		Assert.True(Active("Store Panel"));
		Assert.False(PlayerPrefs.HasKey(MainMenuSorter.MAIN_MENU_RETURN_KEY));
	}

	[Theory]
	[InlineData(MainMenuSorter.Panel.WorldSelect, "World Select Panel")]
	[InlineData(MainMenuSorter.Panel.LevelSelect, "Level Select Panel")]
	public void SavedSelectPanelOpensInPlaceOfTheMainMenu(MainMenuSorter.Panel panel, string shown)
	{
		PlayerPrefs.SetInt(MainMenuSorter.MAIN_MENU_RETURN_KEY, (int)panel);
		Title();
		Host.Frames(1);
		Assert.True(Active(shown) && !Active("Main Menu Panel"));
	}

	[Fact]
	public void StoreListsPreviewsBuysEquipsAndRotates()
	{
		Title();
		Click("Store Button");
		// The store lists items 100 to 103, with only the first unlocked.
		Assert.Equal(new[] { 100, 101, 102, 103 }, Items().Select(i => i.itemID));
		Assert.Equal(new[] { false, true, true, true }, Items().Select(i => i.lockedSprite.enabled));
		Items()[1].SendMessage("OnClick");
		Assert.Equal("Yami", Text("Character Name"));
		Assert.Equal("750", Text("Coin Cost"));
		Assert.Equal("Button - Buy", Get<UISprite>("Confirm Button").spriteName);
		Assert.Equal(0.7f, Get<UISlider>("Stat Slider 1").value, 3);
		Assert.True(Active("Rotater/Yami(Clone)/Hat Joint/Wig"));

		// With no coins, buying Yami for 750 plays the error animation and opens Buy More Coins
		// without a purchase; after a deposit of 1000 it leaves 1000 − 750 = 250 and equips item
		// 101.
		Click("Confirm Button");
		Assert.True(Get<Animator>("Error").GetBool("PlayAnim"));
		Assert.Contains("Showing Buy More Coins", log.ToString());
		Assert.True(Active("Buy More Coins Panel"));
		Assert.False(Store.Instance.FindItemByID(101).purchased);

		BankManager.Instance.DepositCoins(1000);
		Click("Confirm Button");
		Assert.Equal(250, BankManager.Instance.Coins);
		Assert.Equal(101, CharSetupTracker.Instance.CurrentCharIndex);
		Assert.False(Items()[1].lockedSprite.enabled);
		Assert.Equal("Select Button", Get<UISprite>("Confirm Button").spriteName);

		Click("Hats Button");
		Items()[1].SendMessage("OnClick");
		Host.Frames(1);
		// Choosing a hat replaces the wig on the model's hat joint and switches to the hat camera
		// without the stats overlay.
		Assert.True(Active("Rotater/Yami(Clone)/Hat Joint/Cowboy Hat(Clone)"));
		Assert.False(Active("Rotater/Yami(Clone)/Hat Joint/Wig"));
		Assert.True(Get<Camera>("Hat Model Camera").enabled && !Active("Stats Overlay"));
		// The info button shows the item's text and raises the Loading blocker.
		Items()[1].infoButton.SendMessage("OnClick");
		Assert.Equal("Faster acceleration.", Text("Info Label"));
		Assert.True(Active("Loading"));

		Click("Chars Button");
		Items()[0].SendMessage("OnClick");
		Assert.Equal(100, CharSetupTracker.Instance.CurrentCharIndex);

		// Dragging from a press at the origin to x 20 turns the rotater to 10°, half the pixel
		// movement; a mouse click afterwards does not turn it further.
		Find("Drag Area").SendMessage("OnPress", true);
		Input.mousePosition = new Vector3(20, 0, 0);
		Host.Frames(1);
		Assert.Equal(10f, Find("Rotater").transform.eulerAngles.y, 3);
		Input.PressMouseButton(0);
		Input.ReleaseMouseButton(0);
		Host.Frames(2);
		Assert.Equal(10f, Find("Rotater").transform.eulerAngles.y, 3);
	}

	[Fact]
	public void BankAndBuyMoreCoinsLabelsFormatAmounts()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// With en-US, the group separator is a comma; the finally puts the previous culture back
		// even if an assert fails.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		try
		{
			Title();
			BankManager.Instance.DepositCoins(12345);
			Host.Frames(1);
			Assert.Equal("12,345", Text("Coin Label"));
			Transform medium = Find("Buy More Coins").transform.Find("Buy More Coins Panel/Medium Coins Button");
			Assert.Equal("12,500\ncoins", medium.Find("Medium Coins Amount").GetComponent<UILabel>().text);
			Assert.Equal("$4.99", medium.Find("Medium Coins Price").GetComponent<UILabel>().text);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void FameShowsStarsAndTimerAndWithNoneRaceOpensBuyMoreFame()
	{
		Title();
		Host.Frames(1);
		Assert.False(Get<UILabel>("Fame Timer").enabled);
		IDManager.Instance.UO.lastFameTimestamp = DateTime.UtcNow.ToBinary(); // the guest profile's stamp is local time
		FameManager.Instance.LoadFame();
		// Spending one of five fame leaves four full stars, and the refill timer shows between
		// 09:50 and 09:59.
		FameManager.Instance.SpendFame(1);
		Host.Frames(1);
		Assert.Equal(new[] { true, true, true, true, false }, Kids<UISprite>("Fame GUI").Select(s => s.spriteName == "Fame Star Full"));
		Assert.Matches("^09 : 5[0-9]$", Text("Fame Timer"));
		BuyMoreFame.Instance.BringInPanel();
		Assert.Equal(4, FameManager.Instance.PlayerFame); // the panel's spend of 6 is refused
		BuyMoreFame.Instance.ClosePanel();

		// With fame at 0, Go Race stays on scene 1 and opens Buy More Fame behind the blocker.
		FameManager.Instance.SpendFame(4);
		ToJoin();
		Click("Host Button");
		Click("Vegas Button");
		Click("Go Race Button");
		Host.Frames(1);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Active("Buy More Fame Panel") && Active("Loading"));
		// Buy Fame has no effect until Debug.isDebugBuild is set; after that it refills fame to 5
		// and closes the panel and the blocker.
		Click("Buy Fame Button");
		Assert.Equal(0, FameManager.Instance.PlayerFame);
		Debug.isDebugBuild = true;
		Click("Buy Fame Button");
		Assert.Equal(5, FameManager.Instance.PlayerFame);
		Assert.False(Active("Buy More Fame Panel") || Active("Loading"));
	}

	[Fact]
	public void LevelSelectBuildsSlidesSelectsAndGoRaceLoadsTheLevel()
	{
		Title();
		ToJoin();
		Click("Host Button");
		Click("Vegas Button");
		Assert.Equal("Vegas", Text("World Label"));
		LevelSelectSlide[] slides = Kids<LevelSelectSlide>("Level Grid");
		// The Vegas grid holds 12 slides numbered 1 to 12, and only the first three are free of
		// the coming-soon overlay.
		Assert.Equal(Enumerable.Range(1, 12).Select(i => i.ToString()), slides.Select(s => s.trackNumber.text));
		Assert.Equal(Enumerable.Range(0, 12).Select(i => i >= 3), slides.Select(s => s.comingSoonOverlay.gameObject.activeSelf));
		Color selected = new Color(0.5f, 1f, 0.5f, 1f);
		Assert.Equal(selected, slides[0].levelPreivewSprite.color);
		// Clicking coming-soon slide 5 does not change the selection, so slide 1 takes the green
		// tint from slide 0; after a frame slide 5 has no UIButton left.
		slides[5].SendMessage("OnClick");
		slides[1].SendMessage("OnClick");
		Assert.Equal(Color.white, slides[0].levelPreivewSprite.color);
		Assert.Equal(selected, slides[1].levelPreivewSprite.color);
		Host.Frames(1);
		Assert.Null(slides[5].GetComponent<UIButton>());

		Click("Go Race Button");
		Host.Frames(1);
		// Go Race stores the selected index 1, spends one fame (5 to 4) and loads MainDesert.
		Assert.Equal(1, PlayerPrefs.GetInt(LevelSelectGUI.LEVEL_TO_LOAD_KEY));
		Assert.Equal(4, FameManager.Instance.PlayerFame);
		Assert.Equal("MainDesert", Application.loadedLevelName);
	}

	[Fact]
	public void GoRaceInAWorldWithNoSceneSpendsNoFame()
	{
		Title();
		ToJoin();
		Click("Host Button");
		// Japan has no scene to load, so Go Race leaves fame at 5.
		Click("Japan Button");
		Click("Go Race Button");
		Host.Frames(1);
		Assert.Equal(5, FameManager.Instance.PlayerFame);
	}

	[Fact]
	public void LobbyListsHostedRoomsAndJoinsTheChosenOne()
	{
		PhotonNetwork.AddRemoteRoom("Bob", 1, 4, new Hashtable { { "hostName", "Bob" }, { "level", 2 } });
		PhotonNetwork.AddRemoteRoom("Ann", 2, 4, new Hashtable { { "hostName", "Ann" }, { "level", 0 } });
		Title();
		ToJoin();
		Click("Join Button");
		Assert.True(Active("Loading"));
		Host.Frames(1);
		Assert.True(Active("Room Panel") && !Active("Join Panel") && !Active("Loading"));
		// Row "0" shows Bob's room as host, players out of maximum, and level index 2 displayed as
		// "Level 3".
		Assert.Equal(new[] { "Bob", "1/4", "Level 3" }, Kids<UILabel>("0").Select(l => l.text));
		Click("1");
		// Clicking a row stores that room's name and tints the row yellow; Go then joins it
		// without spending fame.
		Assert.Equal("Ann", PlayerPrefs.GetString("RoomName"));
		Assert.Equal(new Color(1f, 0.92f, 0.016f, 1f), Get<UISprite>("1").color);
		Click("Go Button");
		Host.Frames(1);
		Assert.Equal("MainDesert", Application.loadedLevelName);
		Assert.Equal(5, FameManager.Instance.PlayerFame);
	}

	[Fact]
	public void LobbyButtonAfterAClosedRoomPicksItsOwnRoom()
	{
		// The closed room is left out, so the list holds a single button, and it picks Bob's room.
		PhotonNetwork.AddRemoteRoom("Cal", 1, 4, new Hashtable { { "hostName", "Cal" }, { "level", 0 } }).open = false;
		PhotonNetwork.AddRemoteRoom("Bob", 1, 4, new Hashtable { { "hostName", "Bob" }, { "level", 2 } });
		Title();
		ToJoin();
		Click("Join Button");
		Host.Frames(1);
		Kids<lobbyButton>("Room List").Single().SendMessage("OnClick");
		Assert.Equal("Bob", PlayerPrefs.GetString("RoomName"));
	}

	[Fact]
	public void ReloadedTitlesDuplicateFameManagerDestroyedInAwakeNeverRuns()
	{
		Title();
		Application.LoadLevel("Title Menu");
		Host.Frames(2);
		// Reloading the title creates a second FameManager, which deletes itself in Awake, so its
		// "Old Fame" output never appears.
		Assert.Contains("Deleting Duplicate Fame Manager!", log.ToString());
		Assert.DoesNotContain("Old Fame", log.ToString());
	}

	[Fact]
	public void JoinWithNoRoomsAutoJoinsForAFame_QuitLeavesPhoton()
	{
		Title();
		ToJoin();
		Click("Join Button");
		Host.Frames(1);
		// With no rooms listed, Join spends one fame, joins a race on its own and loads
		// MainDesert.
		Assert.Equal(4, FameManager.Instance.PlayerFame);
		Assert.Equal("MainDesert", Application.loadedLevelName);

		PhotonNetwork.AddRemoteRoom("Bob", 1, 4, new Hashtable { { "hostName", "Bob" }, { "level", 2 } });
		Application.LoadLevel("Title Menu");
		Host.Frames(2);
		ToJoin();
		Click("Join Button");
		// Quit from the join screen returns to the main menu and disconnects from Photon.
		Click("Quit Button");
		Host.Frames(2);
		Assert.True(Active("Main Menu Panel"));
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void JoinWithNoRoomsAndNoFameOpensBuyMoreFameAndLaterListsLeaveTheJoinPanel()
	{
		Title();
		// With no fame, the automatic join opens Buy More Fame instead; after it is closed, a room
		// added later does not pull the player out of the Join panel.
		FameManager.Instance.SpendFame(5);
		ToJoin();
		Click("Join Button");
		Host.Frames(1);
		Assert.True(Active("Buy More Fame Panel"));
		Click("Close Fame Button");
		PhotonNetwork.AddRemoteRoom("Bob", 1, 4, new Hashtable { { "hostName", "Bob" }, { "level", 2 } });
		Host.Frames(2);
		Assert.True(Active("Join Panel") && !Active("Room Panel") && !Active("Loading"));
	}

	[Fact]
	public void SoundStartsMutedAndTogglesFullscreenKeepsItsCooldown()
	{
		Title();
		Host.Frames(1);
		// Sound starts at volume 0; the toggle sets it to 1 and stores "Sound" as true in
		// ObscuredPrefs.
		Assert.Equal(0f, AudioListener.volume);
		Click("Sound Toggle");
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(ObscuredPrefs.GetBool("Sound"));

		bool full = Screen.fullScreen;
		// A press straight after load does not toggle fullscreen because of the cooldown; after
		// 0.3 seconds a press and release toggle it.
		Find("Fullscreen Button").SendMessage("OnPress", true);
		Assert.Equal(full, Screen.fullScreen);
		Host.Wait(0.3f);
		Find("Fullscreen Button").SendMessage("OnPress", true);
		Find("Fullscreen Button").SendMessage("OnPress", false);
		Assert.Equal(!full, Screen.fullScreen);
	}

	[Fact]
	public void SmallButtonsTipTutorialLogoAndMode()
	{
		Title();
		Host.Frames(1);
		// The tip is one of RandomTip's tips, and the default platform gets the web tutorial
		// picture.
		Assert.Contains(Text("Tip Label"), Get<RandomTip>("Tip Label").Tips);
		Assert.Equal("WebTutorial", Get<UITexture>("Tutorial Picture").mainTexture.name);
		// Each link button's OpenURL call is expected to show up in the captured console output.
		Click("More Games Button");
		Click("Facebook Button");
		Assert.Contains("OpenURL(http://www.y8.com/?utm_source=&utm_medium=g_moregames&utm_campaign=pop_a_wheelie)", log.ToString());
		Assert.Contains("OpenURL(https://www.facebook.com/)", log.ToString());
		// The Blocker Button raises Loading and lowers it on a second click.
		Click("Blocker Button");
		Assert.True(Active("Loading"));
		Click("Blocker Button");
		Assert.False(Active("Loading"));
		// Releasing Multiplayer stores Mode 0, and releasing Single Player stores Mode 1.
		Find("Multiplayer Button").SendMessage("OnPress", false);
		Assert.Equal(0, PlayerPrefs.GetInt("Mode"));
		Find("Single Player Button").SendMessage("OnPress", false);
		Assert.Equal(1, PlayerPrefs.GetInt("Mode"));

		// The logo starts at world y 1000 and tweens to local y 200 within 2 seconds.
		Assert.Equal(1000f, Find("Logo").transform.position.y, 3);
		Host.Wait(2f);
		Assert.Equal(200f, Find("Logo").transform.localPosition.y, 3);
		// The Desert button stores FromScene 1 and loads scene index 3.
		Click("Desert Button");
		Host.Frames(1);
		Assert.Equal(1, PlayerPrefs.GetInt("FromScene"));
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void IgnoredDomainKeepsMoreGamesOff_IOSGetsItsTutorial_StoreCancelsTheLogoTween()
	{
		RuntimePlatform platform = Application.platform;
		// On the listed domain, More Games stays hidden and its button opens nothing, and iPhone
		// gets the iOS tutorial; the finally restores both settings for later tests.
		Application.absoluteURL = "http://www.y8.com/games/pop";
		Application.platform = RuntimePlatform.IPhonePlayer;
		try
		{
			Title();
			Host.Frames(1);
			Assert.False(Active("More Games Label"));
			Click("More Games Button");
			Assert.DoesNotContain("OpenURL", log.ToString());
			Assert.Equal("iOSTutorial", Get<UITexture>("Tutorial Picture").mainTexture.name);
			Transform logo = Find("Logo").transform;
			Assert.Equal(1000f, logo.position.y, 3);
			// Opening the store ends the logo tween, jumping it straight to 200.
			Click("Store Button");
			Assert.Equal(200f, logo.position.y, 3);
		}
		finally
		{
			Application.absoluteURL = "";
			Application.platform = platform;
		}
	}
}
