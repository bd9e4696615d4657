/*
 * Drives the MainDesert race scene through its scripts and checks the outcome after simulated
 * frames and seconds. Race signs in a guest with analytics, aimed at level 0, and waits until the
 * start button is up. Ride also presses start and waits out the countdown, then returns
 * TiltControls.MainPlayer. Each test then presses keys, calls rider methods directly, or moves
 * riders by hand, and asserts on velocities, lanes, HUD labels, PlayerPrefs, and the camera
 * behaviour read by reflection. The tests share only the singletons, and the SceneTest base clears
 * those before every test.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The race scene (MainDesert) as a guest reaches it from the title's Go race: setup, riding, HUD, finish and camera.
public class RaceTests : SceneTest
{
	/// <summary>
	/// Reads a public or private instance field by name through reflection; an unknown name makes
	/// GetField return null and the call throw. It is used to see CameraManager's current
	/// behaviour.
	/// </summary>
	static object Get(object target, string field) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

	static Transform Cam => Camera.main.transform;

	// A guest with analytics sent to the race for level 0, in its room with the start button up.
	static void Race()
	{
		PlayerPrefs.SetInt("Level To Load", 0);
		Guest("MainDesert", true);
		Host.Frames(4);
	}

	static TiltControls Ride()
	{
		Race();
		GameObject.Find("btnStart").SendMessage("OnClick");
		// A wait of 3.6 seconds is the 1 + 1.5 + 1.1 seconds that the setup test needs to reach
		// "START!", so riding is enabled when Ride returns.
		Host.Wait(3.6f);
		return TiltControls.MainPlayer;
	}

	static void Key(KeyCode key)
	{
		// The key is held for one frame so Input reports it down during that frame's updates; it
		// is released before the next frame.
		Input.PressKey(key);
		Host.Frames(1);
		Input.ReleaseKey(key);
	}

	static string Material(string light) => GameObject.Find("StartLine_Static/" + light).GetComponent<Renderer>().material.name;

	[Fact]
	public void SetupMakesTheRoomLaysTheLapsAndTheStartButtonCountsEveryoneIn()
	{
		Race();
		// The room carries the chosen level, and the "Level To Load" key is deleted once it has
		// been used.
		Assert.Equal(0, PhotonNetwork.room.customProperties["level"]);
		Assert.False(PlayerPrefs.HasKey("Level To Load"));
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Track").Length);
		// Two track pieces are laid, and the level-end prop sits at -2·TrackLength, because riders
		// travel toward negative z.
		Assert.Equal(-2 * RaceScene.TrackLength, GameObject.FindWithTag("LevelEndProp").transform.position.z);
		Assert.Null(GameObject.Find("LoadingScreen"));
		Assert.IsType<PreRace>(Get(CameraManager.Instance, "currentBehavior"));

		GameObject.Find("btnStart").SendMessage("OnClick");
		Assert.Null(GameObject.Find("StartPanel"));
		TiltControls[] riders = Object.FindObjectsOfType<TiltControls>();
		// Pressing start fills all four lanes, 0 to 3, with riders.
		Assert.Equal(new[] { 0, 1, 2, 3 }, riders.Select(r => r.Lane).OrderBy(l => l));
		Host.Wait(1f);
		Assert.Equal("3", GameObject.Find("Start Count Down").GetComponent<UILabel>().text);
		Assert.Equal("Emissive", Material("RED"));
		foreach (TiltControls ai in riders.Where(r => r != TiltControls.MainPlayer))
		{
			Assert.True(ai.GetComponent<AIController>().enabled);
			// AI riders get a maxSpeed of 33, while every character in CharacterManager keeps 22.
			Assert.Equal(33f, ai.CharStats.maxSpeed);
		}
		Assert.All(Client.Instance.CharacterManager, c => Assert.Equal(22f, c.CharacterStats.maxSpeed));
		Assert.Equal(0, TiltControls.MainPlayer.GetComponentInChildren<HatJoint>().transform.childCount);
		Assert.Equal("Yami", InGamePanel.Instance.playertags[1].text);
		Host.Wait(1.5f);
		Assert.Equal(("Diffuse", "Emissive"), (Material("RED"), Material("YELLOW")));
		Assert.False(TiltControls.MainPlayer.Started);

		string log = Logged(() => Host.Wait(1.1f));
		// Exactly one line in the 1.1-second window logs the 'start' sound, so it is not replayed
		// on later frames.
		Assert.Single(log.Split('\n'), l => l.Contains("play 'start'"));
		Assert.Equal("START!", GameObject.Find("Start Count Down").GetComponent<UILabel>().text);
		Assert.Equal("Emissive", Material("GREEN"));
		// At "START!" every rider is released from kinematic, and the main player's input is
		// switched on.
		Assert.All(riders, r => Assert.True(r.Started && !r.frame.isKinematic));
		Assert.True(TiltControls.MainPlayer.GetComponent<InputManager>().enabled);
		Assert.IsType<FollowRiderLaneHeight>(Get(CameraManager.Instance, "currentBehavior"));
	}

	[Fact]
	public void AiRidersTakeTheLaneOfAPlayerWhoLeft()
	{
		Race();
		PhotonPlayer ann = PhotonNetwork.AddRemotePlayer("Ann"), bob = PhotonNetwork.AddRemotePlayer("Bob");
		Host.Frames(1);
		PhotonNetwork.RemoveRemotePlayer(ann);
		Host.Frames(1);
		GameObject.Find("btnStart").SendMessage("OnClick");
		// Bob keeps slot 2 and has no local rider, so riders hold lanes 0, 1 and 3, including the
		// slot Ann left.
		Assert.Equal(new[] { 0, 1, 3 }, Object.FindObjectsOfType<TiltControls>().Select(r => r.Lane).OrderBy(l => l));
		Assert.Same(bob, Client.Instance.NetRacers[2]);
	}

	[Fact]
	public void AJoinerListsThePlayersAlreadyInTheRoomSoOneLeavingIsCleared()
	{
		// The joined room already holds two players; after the first one leaves, NetRacers holds
		// nulls in slots 0 and 3, the second player in slot 1 and the local player in slot 2, and
		// no exception is logged.
		PhotonNetwork.AddRemoteRoom("Cy", 2, 4, new ExitGames.Client.Photon.Hashtable { { "level", 0 } });
		Guest("MainDesert");
		Host.Frames(4);
		PhotonPlayer first = PhotonNetwork.playerList[0], second = PhotonNetwork.playerList[1];
		Assert.DoesNotContain("Exception", Logged(() => { PhotonNetwork.RemoveRemotePlayer(first); Host.Frames(1); }));
		Assert.Equal(new[] { null, second, PhotonNetwork.player, null }, Client.Instance.NetRacers);
	}

	[Fact]
	public void KeysHopTwiceAndStompThenChangeLanesWithinTheEdgesAtTheCapSpeed()
	{
		TiltControls rider = Ride();
		Key(KeyCode.Space);
		Host.Frames(5);
		Assert.Equal(TiltControls.AIR, rider.LandingState);
		float up = rider.frame.velocity.y;
		Key(KeyCode.Space);
		// A second Space press in the air adds 14 to 15 to the upward speed, and the third lowers
		// it, which is the stomp; E then brings the rider down to y≈0 within three frames.
		Assert.InRange(rider.frame.velocity.y - up, 14f, 15f);
		up = rider.frame.velocity.y;
		Key(KeyCode.Space);
		Assert.True(rider.frame.velocity.y < up);
		Key(KeyCode.E);
		Host.Frames(3);
		Assert.Equal(TiltControls.NOAIR, rider.LandingState);
		Assert.InRange(rider.transform.position.y, -0.01f, 0.01f);

		Host.Wait(1.5f);
		// Once on the ground, forward speed along -z settles at about 22, which is the character
		// maxSpeed, with no sideways drift.
		Assert.InRange(-rider.frame.velocity.z, 21.9f, 22.5f);
		Assert.Equal(0f, rider.frame.velocity.x);
		Assert.True(rider.transform.Find("WheelFront").GetComponent<WheelTouch>().isTouchingGround());
		// D at lane 0 leaves the rider in lane 0; after the mixed presses the rider ends in lane
		// 3, with extra presses held at the edge, centred on that lane's offset.
		Key(KeyCode.D);
		Assert.Equal(0, rider.Lane);
		Key(KeyCode.A);
		Key(KeyCode.RightArrow);
		Key(KeyCode.LeftArrow);
		Key(KeyCode.A);
		Key(KeyCode.A);
		Key(KeyCode.A);
		Host.Wait(0.5f);
		Assert.Equal(3, rider.Lane);
		Assert.Equal(LaneController.Instance.GetOffsetFromtLane(3), rider.transform.position.x, 3);
		// Lane centres are 1.75 apart, at ±0.875 and ±2.625; an offset of 3.1 lies outside every
		// lane and maps to -1.
		Assert.Equal(new[] { 0, 1, 2, 3, -1 }, new[] { -2.625f, -0.875f, 0.875f, 2.625f, 3.1f }.Select(LaneController.Instance.GetLaneFromOffset));
		// -2.125 minus lane 0's centre of -2.625 gives 0.5.
		Assert.Equal(0.5f, LaneController.Instance.GetOffsetFromLaneCenter(-2.125f, 0), 3);
	}

	[Fact]
	public void BarriersBailOrPopAWheelieAndABailRecoversUprightSoonerForEachTap()
	{
		TiltControls rider = Ride();
		Host.Wait(1f);
		rider.hitBarrier(false);
		Host.Frames(1);
		// The bail shows "Bailed!" and counts once; with five taps it lasts past 1.3 seconds,
		// reaches state 1 by 1.5 seconds and ends by 2.0 seconds with the rider upright at yaw
		// 180.
		Assert.Equal(TiltControls.BAIL, rider.BailState);
		Assert.Equal("Bailed!", InGamePanel.Instance.bottomMessageDisplay.text);
		Assert.Equal(1, Client.Instance.bails);
		for (int i = 0; i < 5; i++) Key(KeyCode.Space);
		Host.Wait(1.3f);
		Assert.Equal(TiltControls.BAIL, rider.BailState);
		Host.Wait(0.2f);
		Assert.Equal(1, rider.BailState);
		Host.Wait(0.5f);
		Assert.Equal(TiltControls.NOBAIL, rider.BailState);
		Assert.True(Vector3.Distance(new Vector3(0, 180, 0), rider.transform.eulerAngles) < 0.01f);

		// During a wheelie, a barrier does not bail the rider but shows "Barrier Pop" in its own
		// colour.
		rider.wheelie();
		Host.Frames(2);
		Assert.True(rider.WheelieActive);
		rider.hitBarrier(false);
		Host.Frames(1);
		Assert.Equal(TiltControls.NOBAIL, rider.BailState);
		Assert.Equal("Barrier Pop", InGamePanel.Instance.bottomMessageDisplay.text);
		Assert.Equal(MessageColors.Instance.barrierPopMessageColor, InGamePanel.Instance.bottomMessageDisplay.color);
		MessageBoard.Instance.postMessage(MessageBoard.MessageType.Finish);
		Host.Frames(1);
		Assert.Equal("Finish!", InGamePanel.Instance.bottomMessageDisplay.text);
	}

	[Fact]
	public void BoostsRampTheCapUpHoldItAndRampBackWhileDirtCutsItToAFifth()
	{
		TiltControls rider = Ride();
		// The rider is set in lane 3 (x 2.625), far enough along -z to ride on.
		rider.transform.position = new Vector3(2.625f, 0, -50);
		Host.Wait(1f);
		rider.boost(Boost.BoostType.GoodLandingBoost);
		Host.Wait(0.5f);
		// The boost raises forward speed to 50 within 0.5 seconds, lets it fall between 23 and 49
		// a second later, and returns it to the cap of about 22 after another second.
		Assert.Equal(50f, -rider.frame.velocity.z, 1);
		Host.Wait(1f);
		Assert.InRange(-rider.frame.velocity.z, 23f, 49f);
		Host.Wait(1f);
		Assert.InRange(-rider.frame.velocity.z, 21.9f, 22.5f);

		rider.hitDirtPatch(false);
		Host.Wait(0.2f);
		// On dirt, 4.4 to 4.8 is about a fifth of the cap of 22, and leaving the dirt restores the
		// cap within 1.2 seconds.
		Assert.InRange(-rider.frame.velocity.z, 4.4f, 4.8f);
		rider.hitDirtPatch(true);
		Host.Wait(1.2f);
		Assert.InRange(-rider.frame.velocity.z, 21.9f, 22.5f);

		rider.boost(Boost.BoostType.RampLaunch);
		Key(KeyCode.Space);
		// After a ramp launch, a hop sets the upward speed to 30.
		Assert.Equal(30f, rider.frame.velocity.y, 1);
	}

	[Fact]
	public void KillTriggersAndTheStuckCheckRespawnTheRider()
	{
		TiltControls rider = Ride();
		// z -173 is inside a kill trigger, so two frames later the rider sits at (-0.875, 1, -179)
		// in lane 1, frozen, with "Whoops!" shown, and it is released within 0.6 seconds.
		rider.transform.position = new Vector3(-0.875f, 0, -173f);
		Host.Frames(2);
		Assert.Equal(new Vector3(-0.875f, 1, -179f), rider.transform.position);
		Assert.True(rider.frame.isKinematic);
		Assert.Equal(1, rider.Lane);
		Assert.Equal("Whoops!", InGamePanel.Instance.bottomMessageDisplay.text);
		Host.Wait(0.6f);
		Assert.False(rider.frame.isKinematic);

		rider.transform.position = new Vector3(-2.625f, 0, -162f);
		// The rider is left at z -162, and the loop waits up to 100 frames for z to pass -161; the
		// stuck check puts it at z -160.6 and y 1.
		for (int i = 0; i < 100 && rider.transform.position.z < -161; i++) Host.Frames(1);
		Assert.Equal(-160.6f, rider.transform.position.z, 1);
		Assert.Equal(1f, rider.transform.position.y, 1);
	}

	[Fact]
	public void TheTurboButtonPushesTheBikeOnPressAndRelease()
	{
		TiltControls rider = Ride();
		GameObject turbo = GameObject.Find("TurboButton");
		turbo.SendMessage("OnPress", true);
		// Both pressing and releasing the turbo button set a forward (negative z) acceleration.
		Assert.True(rider.frame.accel.z < 0);
		Host.Frames(1);
		turbo.SendMessage("OnPress", false);
		Assert.True(rider.frame.accel.z < 0);
	}

	[Fact]
	public void HudShowsPlaceAndTagsPausesTimeAndMusicAndRestartReloads()
	{
		TiltControls rider = Ride();
		Host.Wait(1f);
		Assert.Equal("4th", InGamePanel.Instance.positionLabel.text);
		// Moving the rider ahead to z -150 changes the place label from "4th" to "1st" within 0.3
		// seconds.
		rider.transform.position = new Vector3(rider.transform.position.x, 0, -150f);
		Host.Wait(0.3f);
		Assert.Equal("1st", InGamePanel.Instance.positionLabel.text);
		UILabel tag = InGamePanel.Instance.playertags[2];
		Assert.Equal(Object.FindObjectsOfType<TiltControls>().First(r => r.RacerID == 2).transform.Find("TagTarget"), tag.GetComponent<UIFollowTarget>().target);

		AudioSource music = Camera.main.GetComponent<AudioSource>();
		music.Play();
		// While paused, timeScale is 0, the music stops and the clock label is frozen; a second
		// click restores all three.
		GameObject.Find("PauseButton").SendMessage("OnClick");
		string time = InGamePanel.Instance.timeLabel.text;
		Host.Wait(1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(music.isPlaying);
		Assert.Equal(time, InGamePanel.Instance.timeLabel.text);
		GameObject.Find("PauseButton").SendMessage("OnClick");
		Host.Frames(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(music.isPlaying);
		Assert.NotEqual(time, InGamePanel.Instance.timeLabel.text);

		Client before = Client.Instance;
		// Restart reloads scene index 2 with a new Client and keeps the Photon room; Exit only
		// sets Host.quitRequested.
		GameObject.Find("RestartButton").SendMessage("OnClick");
		Host.Frames(6);
		Assert.NotSame(before, Client.Instance);
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotNull(PhotonNetwork.room);
		Assert.NotNull(GameObject.Find("btnStart"));
		GameObject.Find("ExitButton").SendMessage("OnClick");
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void TheLastLapFinishesTheRiderIntoTheResultsAndLaterFinishersAreParked()
	{
		TiltControls rider = Ride();
		BankManager.Instance.DepositCoins(100);
		MessageBoard.Instance.matchCoins = 5;
		// Two stop calls complete one lap, and a third call after 3.1 seconds finishes the race,
		// freezing and disabling the rider.
		rider.stop();
		rider.stop();
		Assert.Equal(1, rider.LapsCompleted);
		Host.Wait(3.1f);
		rider.stop();
		Assert.False(rider.enabled);
		Assert.True(rider.frame.isKinematic);
		Assert.Equal("1st", ResultsScreen.Instance.placeLabel.text);
		Assert.StartsWith("Time: 00'0", ResultsScreen.Instance.timeLabel.text);
		// Starting from 100 coins, the results label first shows 100 and counts up to the new
		// balance of 145 within 3.2 seconds, and that balance is written to CoinSave.
		Assert.Equal("100", ResultsScreen.Instance.coinsLabel.text);
		Assert.Equal(145, BankManager.Instance.Coins);
		Assert.IsType<EndRace>(Get(CameraManager.Instance, "currentBehavior"));
		Host.Wait(3.2f);
		Assert.Equal("145", ResultsScreen.Instance.coinsLabel.text);
		Assert.Equal(145, PlayerPrefs.GetInt("CoinSave"));
		Assert.Null(GameObject.Find("LeaderboardTitle"));
		// The leaderboard title is gone, the HUD panel is removed, and the first finish box has
		// slid to x 288.
		Assert.Equal(288f, MessageBoard.Instance.finishBoxes[0].transform.localPosition.x);
		Assert.Null(GameObject.Find("InGamePanel"));

		// AI racer 3 finishes the same way and is listed 2nd; it is then parked, frozen, at lane
		// 1's centre.
		TiltControls ai = Object.FindObjectsOfType<TiltControls>().First(r => r.RacerID == 3);
		ai.stop();
		ai.stop();
		Host.Wait(3.1f);
		ai.stop();
		Host.Wait(0.6f);
		Assert.Equal("2nd", MessageBoard.Instance.finishBoxes[1].place.text);
		Assert.Equal(288f, MessageBoard.Instance.finishBoxes[1].transform.localPosition.x);
		Assert.True(ai.frame.isKinematic);
		Assert.Equal(LaneController.Instance.GetOffsetFromtLane(1), ai.transform.position.x, 3);

		// Next race reloads the race scene up to its start button, and Store goes to the title
		// with the Store panel saved for it to open.
		ResultsScreen.Instance.OnNextRaceHit();
		Host.Frames(6);
		Assert.NotNull(GameObject.Find("btnStart"));
		ResultsScreen.Instance.OnStoreHit();
		Host.Frames(1);
		Assert.Equal(("Title Menu", (int)MainMenuSorter.Panel.Store), (Application.loadedLevelName, PlayerPrefs.GetInt("Main Menu Screen")));
	}

	[Fact]
	public void CameraCutsPreRaceThenBlendsToTheRiderFollowsItsLaneHeightAndEndsOnTheFinish()
	{
		Race();
		PreRace pre = Object.FindObjectOfType<PreRace>();
		// Placing the camera 0.5 above the end of cut 0 makes the next frame jump it to the start
		// of cut 1, using that cut's rotation.
		Cam.position = pre.CameraCuts[0].endPosition + Vector3.up * 0.5f;
		Host.Frames(1);
		Assert.Equal(pre.CameraCuts[1].startPosition, Cam.position);
		Assert.Equal(Quaternion.Euler(pre.CameraCuts[1].cutRotation).eulerAngles, Cam.eulerAngles);

		GameObject.Find("btnStart").SendMessage("OnClick");
		// The follow target is 2.5 above the rider and 7 back along +z; one second in, the camera
		// has closed at least 10% of the gap but has not arrived.
		Vector3 target = TiltControls.MainPlayer.transform.position + new Vector3(0, 2.5f, 7);
		float far = Vector3.Distance(Cam.position, target);
		Host.Wait(1f);
		Assert.InRange(Vector3.Distance(Cam.position, target), 0.01f, far * 0.9f);

		Host.Wait(3f);
		TiltControls rider = TiltControls.MainPlayer;
		Assert.Equal(rider.transform.position.z + 7, Cam.position.z, 2);
		// With y-follow off and the lane height at 0, the camera stays at y 2.5 while the rider is
		// thrown upward.
		CameraManager.SetData("FollowRiderLaneHeight", "yFollowEnabled", false);
		CameraManager.SetData("FollowRiderLaneHeight", "currentLaneY", 0f);
		rider.frame.velocity += Vector3.up * 15;
		Host.Wait(0.1f);
		Assert.True(rider.transform.position.y > 0.5f);
		Assert.Equal(2.5f, Cam.position.y, 3);

		rider.frame.isKinematic = true;
		// With the rider frozen and EndRace chosen, the camera settles within 1 unit of the rider
		// plus (-4, 2, -6) in 3 seconds.
		CameraManager.SetData("EndRace", "rider", rider.gameObject);
		CameraManager.SetCameraBehavior("EndRace");
		Host.Wait(3f);
		Assert.True(Vector3.Distance(Cam.position, rider.transform.position + new Vector3(-4, 2, -6)) < 1f);
	}
}
