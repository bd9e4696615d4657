// Scene 0 "Login": id.net boot and sign-in (job 1), the player name window (job 3), profile save and achievements (job 4).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LoginTests : SceneTest
{
	/// <summary>
	/// GameObject.Find only returns active objects, so clicking a button that is hidden or missing
	/// throws a NullReferenceException instead of silently passing.
	/// </summary>
	static void Click(string name) => GameObject.Find(name).SendMessage("OnClick");
	static string Text(string name) => GameObject.Find(name).GetComponent<UILabel>().text;
	/// <summary>
	/// The tests treat an active object named "Loading" as the GUI blocker being up.
	/// </summary>
	static bool Blocked => GameObject.Find("Loading") != null;

	/// <summary>
	/// The value is set inside the Get callback, so a frame has to run before it is read; if the
	/// callback has not fired by then, the result is null.
	/// </summary>
	static UserObject Saved()
	{
		UserObject saved = null;
		Idnet.Idnet.I.Get<UserObject>("UserObject", (kv, e) => saved = kv.Value);
		Host.Frames(1);
		return saved;
	}

	// A returning player (named already, so the name window stays shut) at the login scene.
	static void Boot()
	{
		PlayerPrefs.SetString("PlayerNickname", "Rider");
		Host.LoadFirst("Login");
		// One frame lets the scene's start-up code run before the test clicks anything.
		Host.Frames(1);
	}

	[Fact]
	public void GuestGetsEmptyProfileAndTitleMenu()
	{
		Boot();
		Assert.Equal("Play as Guest", Text("GuestLoginLabel"));
		Click("GuestLoginButton");
		Host.Frames(1);
		Assert.Equal("Title Menu", Application.loadedLevelName);
		UserObject uo = IDManager.Instance.UO;
		// The guest profile defaults are fame 5, 0 coins, character 100 and hat 499; the next
		// assert checks that the same numbers reached the bank and the character tracker.
		Assert.Equal((5, 0, 100, 499), (uo.Fame, uo.Coins, uo.CurrentChar, uo.CurrentHat));
		Assert.Equal((0, 100, 499), (BankManager.Instance.Coins, CharSetupTracker.Instance.CurrentCharIndex, CharSetupTracker.Instance.CurrentHatIndex));
	}

	[Fact]
	public void LogoutAndRegisterFlipButtons_FailedGetSavesEmptyProfile()
	{
		Boot();
		Click("LoginButton");
		// This is checked before any frame runs, so the login click must raise the blocker at
		// once; one frame later sign-in has finished and both buttons have been relabelled.
		Assert.True(Blocked);
		Host.Frames(1);
		Assert.Equal(("Logout", "Play"), (Text("LoginLabel"), Text("GuestLoginLabel")));
		Assert.Null(GameObject.Find("RegisterButton"));
		// The same button, now labelled Logout, signs out, and three frames bring back the
		// original labels without leaving the Login scene.
		Click("LoginButton");
		Host.Frames(3);
		Assert.Equal(("Login", "Play as Guest"), (Text("LoginLabel"), Text("GuestLoginLabel")));
		Assert.Equal("Login", Application.loadedLevelName);

		Click("RegisterButton");
		Host.Frames(1);
		Assert.True(Idnet.User.LoggedIn());
		Assert.False(Blocked);
		Host.Frames(1);
		// The new account has no stored profile, so the fetch fails and an empty profile is saved,
		// which Saved reads back with fame 5; the VIP achievement is reported during the same four
		// frames.
		string log = Logged(() => { Click("GuestLoginButton"); Host.Frames(4); });
		Assert.Contains("Failed to get UserObject", log);
		Assert.Contains("SAVED EMPTY DATA", log);
		Assert.Contains("achievement 'VIP'", log);
		Assert.Equal("Title Menu", Application.loadedLevelName);
		Assert.Equal(5, Saved().Fame);
	}

	[Fact]
	public void FailedFetchKeepsAStoredProfile_PlayThenFetchesIt()
	{
		// A profile with 300 coins is stored before the scene boots; the lists are set to empty
		// arrays, not null.
		Idnet.Idnet.I.LoginRegister(e => Idnet.Idnet.I.Post("UserObject", new UserObject { Coins = 300, PurchasedItems = new int[0], trackTimes = new TrackTime[0] }, null));
		Host.Frames(1);
		// failNext makes the next Idnet call throw, so the boot-time fetch fails; the asserts show
		// that the failure does not overwrite the stored 300 coins and that Play then fetches
		// them.
		Idnet.Idnet.failNext = new TimeoutException();
		Boot();
		Host.Frames(3);
		Assert.Equal(300, Saved().Coins);
		Click("GuestLoginButton");
		Host.Frames(2);
		Assert.Equal(("Title Menu", 300), (Application.loadedLevelName, BankManager.Instance.Coins));
	}

	[Fact]
	public void RememberedSessionFetchesStoredProfileAfterARestart()
	{
		Idnet.Idnet.I.LoginRegister(e => Idnet.Idnet.I.Post("UserObject", new UserObject { Coins = 300, CurrentChar = 101, CurrentHat = 500, PurchasedItems = new int[0], trackTimes = new TrackTime[0] }, null));
		Host.Frames(1);
		Idnet.Idnet.Reset(); // a restart: signed out, the saves read again from the file
		Host.LoadFirst("Login");
		// Without Boot, no nickname is preset, yet four frames are enough to sign the remembered
		// session back in, fetch the profile, and reach the title with the stored coins, character
		// and the nickname "Player".
		Host.Frames(4);
		Assert.Equal("Title Menu", Application.loadedLevelName);
		Assert.Equal((300, 101), (BankManager.Instance.Coins, CharSetupTracker.Instance.CurrentCharIndex));
		Assert.Equal("Player", PlayerPrefs.GetString("PlayerNickname"));
	}

	[Fact]
	public void LoginSceneLoadedAgainKeepsTheLoadedProfile()
	{
		Boot();
		Click("LoginButton");
		Host.Frames(4);
		// Reloading Login after sign-in must keep IDManager's loaded profile, which shows up as
		// Won still reporting "First Place".
		Application.LoadLevel("Login");
		Host.Frames(2);
		Assert.Contains("achievement 'First Place'", Logged(IDManager.Instance.Won));
	}

	[Fact]
	public void FirstRunNameWindowTakesGoodName()
	{
		Host.LoadFirst("Login");
		Host.Frames(1);
		// A first run suggests "Guest" followed by one to three digits, and the GUI stays blocked
		// while the window is open.
		Assert.Matches(@"^Guest\d{1,3}$", Text("NameInput"));
		Assert.True(Blocked);
		GameObject.Find("NameInput").GetComponent<UILabel>().text = "Rider";
		Click("StartButton");
		// No frame runs before this assert, so StartButton stores the name and closes the window
		// synchronously.
		Assert.Equal("Rider", PlayerPrefs.GetString("PlayerNickname"));
		Assert.Null(GameObject.Find("NameWindow"));
		Assert.False(Blocked);
	}

	[Theory]
	[InlineData("FifteenLetters!", "Username too long!")]
	[InlineData("BigShitRider", "Inappropriate username!")]
	[InlineData("Al", "Username too short!")]
	[InlineData("Enter Name...", "Enter a username!")]
	public void NameWindowRefusesBadNames(string name, string error)
	{
		Host.LoadFirst("Login");
		Host.Frames(1);
		GameObject.Find("NameInput").GetComponent<UILabel>().text = name;
		Click("StartButton");
		Assert.Equal(error, Text("NameError"));
		// A refused name stores nothing and leaves the blocker up, so the player cannot get past
		// the window.
		Assert.False(PlayerPrefs.HasKey("PlayerNickname"));
		Assert.True(Blocked);
	}

	[Fact]
	public void DemoNameSettingStoresTheNameWithoutPrompt()
	{
		// The variable is set only around LoadFirst, and the finally clears it so that later tests
		// in the same process never see it.
		Environment.SetEnvironmentVariable("DEMO_NAME", "Demo Rider");
		try { Host.LoadFirst("Login"); }
		finally { Environment.SetEnvironmentVariable("DEMO_NAME", null); }
		Host.Frames(1);
		Assert.Equal("Demo Rider", PlayerPrefs.GetString("PlayerNickname"));
		Assert.Null(GameObject.Find("NameWindow"));
	}

	[Fact]
	public void SaveUserPostsOnlyWhenSignedInWithGuestCoins()
	{
		Boot();
		Click("GuestLoginButton");
		Host.Frames(1);
		// CoinSave holds coins kept locally; while playing as a guest, SaveUser posts nothing and
		// leaves them in place.
		PlayerPrefs.SetInt("CoinSave", 150);
		Assert.DoesNotContain("Posting", Logged(() => { IDManager.Instance.SaveUser(); Host.Frames(1); }));
		Assert.Equal(150, PlayerPrefs.GetInt("CoinSave"));

		// After TryLogin signs in, SaveUser moves the 150 local coins into the posted profile and
		// sets CoinSave to 0.
		IDManager.Instance.TryLogin();
		Host.Frames(5);
		IDManager.Instance.SaveUser();
		Host.Frames(1);
		UserObject saved = Saved();
		Assert.Equal(0, PlayerPrefs.GetInt("CoinSave"));
		Assert.Equal((150, 5, 100, 499, 0), (saved.Coins, saved.Fame, saved.CurrentChar, saved.CurrentHat, saved.PurchasedItems.Length));
	}

	[Fact]
	public void WinsUnlockAchievementsAndOverlaysUnblockGui()
	{
		Boot();
		IDManager id = IDManager.Instance;
		// Both overlay calls, the leaderboard while signed out and the achievements after login,
		// must clear a blocker raised just before them.
		GUIBlocker.Instance.BlockGUI();
		id.ShowLeaderboard();
		Host.Frames(1);
		Assert.False(Blocked);
		Click("LoginButton");
		Host.Frames(1);
		GUIBlocker.Instance.BlockGUI();
		id.ShowAchievements();
		Host.Frames(1);
		Assert.False(Blocked);
		Host.Frames(3);
		var unlocked = new List<int>();
		// Won is called 50 times, and only the 1st, 5th and 50th calls log an unlocked
		// achievement.
		for (int i = 1; i <= 50; i++)
			if (Logged(id.Won).Contains("achievement '"))
				unlocked.Add(i);
		Assert.Equal(new[] { 1, 5, 50 }, unlocked);
	}

	[Fact]
	public void FailedLoginAndAchievementsListFromTheTitleUnblockGui()
	{
		Boot();
		Click("GuestLoginButton");
		Host.Frames(1);
		// Clicking the button with a failing login leaves the player signed out and the GUI
		// unblocked; a second click signs in.
		Idnet.Idnet.failNext = new TimeoutException();
		Click("Achievements Button");
		Host.Frames(1);
		Assert.False(Idnet.User.LoggedIn());
		Assert.False(Blocked);
		Click("Achievements Button");
		Host.Frames(5);
		Idnet.Idnet.failNext = new TimeoutException();
		Click("Achievements Button");
		// With a failing call the click blocks at once, and the blocker comes down after one
		// frame.
		Assert.True(Blocked);
		Host.Frames(1);
		Assert.False(Blocked);
	}

	[Fact]
	public void SecondBlockerIsDestroyedAndTheFirstStillBlocks()
	{
		Boot();
		// When a second GUIBlocker is built, the copy is destroyed and Instance stays on the
		// original, which still blocks.
		Host.Build(() => new GameObject("Blocker Copy").AddComponent<GUIBlocker>());
		GUIBlocker.Instance.BlockGUI();
		Assert.True(Blocked);
	}
}
