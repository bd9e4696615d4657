/*
 * Exercises the store, bank, fame, camera, race clock and match standings. Each test builds the
 * GameObjects it needs inside Host.Build, advances Host frames or waits, and reads results back
 * through the singleton Instances, profile fields and label text. Guest() gives the tests that
 * need one a profile whose UO holds the saved values.
 */
using System;
using UnityEngine;
using Xunit;

// Store, bank, fame, camera manager, race timer and multiplayer standings, through the scripts
// as their scenes join them.
public class CoreRulesTests : SceneTest
{
	[Fact]
	public void StorePurchaseWithdrawsMarksOwnedAndRefusesRepeatsAndShortfalls()
	{
		Guest();
		// 1000 coins is enough for item 101, so the purchase must succeed and the balance must
		// drop by exactly its coinCost.
		BankManager.Instance.DepositCoins(1000);
		StoreItem yami = Store.Instance.FindItemByID(101);
		Store.Instance.PurchaseItem(101);
		Assert.True(yami.purchased);
		Assert.Contains(101, Store.Instance.PurchasedItemIDs);
		Assert.Equal(1000 - yami.coinCost, BankManager.Instance.Coins);

		// A second purchase of an item already owned must leave the balance unchanged, so an owned
		// item is never charged twice.
		Store.Instance.PurchaseItem(101);
		Assert.Equal(1000 - yami.coinCost, BankManager.Instance.Coins);

		// The bank is emptied first, so item 103 cannot be afforded: it stays unpurchased and the
		// balance stays at 0.
		BankManager.Instance.WithdrawCoins(BankManager.Instance.Coins);
		Store.Instance.PurchaseItem(103);
		Assert.False(Store.Instance.FindItemByID(103).purchased);
		Assert.Equal(0, BankManager.Instance.Coins);
	}

	[Fact]
	public void BankRefusesOverWithdrawAndSavesOnlyLargeAmounts()
	{
		IDManager id = Guest();
		BankManager.Instance.DepositCoins(50);
		// Withdrawing 60 from 50 is refused outright, with no partial withdrawal, while the later
		// 20 goes through and leaves 30.
		BankManager.Instance.WithdrawCoins(60);
		Assert.Equal(50, BankManager.Instance.Coins);
		BankManager.Instance.WithdrawCoins(20);
		Assert.Equal(30, BankManager.Instance.Coins);
		// The profile still holds 0, so these small amounts change only the bank's live balance
		// and not the saved coins.
		Assert.Equal(0, id.UO.Coins);
	}

	[Fact]
	public void FameRefillsByElapsedIntervalsUpToTheCapAndSpendingTakesItOff()
	{
		IDManager id = Guest();
		// The last refill was 1900 s ago and the interval is set to 600 s, so three whole
		// intervals have passed: 1 + 3 gives the 4 checked below.
		id.UO.Fame = 1;
		id.UO.lastFameTimestamp = DateTime.UtcNow.AddSeconds(-1900).ToBinary();
		FameManager fame = null;
		Host.Build(() =>
		{
			fame = new GameObject("FameManager").AddComponent<FameManager>();
			Program.Set(fame, "fameRespawnDurationInSeconds", 600);
		});
		Assert.Equal(4, fame.PlayerFame);
		Assert.True(fame.SpendFame(1));
		// After spending 1 only 3 remain, so asking for 4 fails and takes nothing.
		Assert.False(fame.SpendFame(4));
		Assert.Equal(3, fame.PlayerFame);
		// Restoring 9 would go past the cap, so the value is clamped to MAX_FAME.
		fame.RestoreFame(9);
		Assert.Equal(FameManager.MAX_FAME, fame.PlayerFame);
		// This spend is expected to empty the fame, which is why a further spend of 1 fails and no
		// fame is reported available.
		fame.SpendFame(5);
		Assert.False(fame.SpendFame(1));
		Assert.False(fame.IsFameAvailable());
	}

	[Fact]
	public void CameraManagerRunsQueuedAndLayeredBehavioursWithTheirData()
	{
		GameObject rider = null;
		Host.Build(() =>
		{
			rider = new GameObject("Rider");
			// The rider sits at z -50, so the follow behaviour with offset (0, 2, 5) should place
			// the camera at (0, 2, -45).
			rider.transform.position = new Vector3(0, 0, -50);
			var cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<CameraManager>();
			cam.AddComponent<PreRace>().CameraCuts = new[] { new PreRace.CameraCut { endPosition = new Vector3(0, 0, 100), moveSpeed = 1 } };
			new GameObject("FollowRider").AddComponent<FollowRider>().riderLocalOffset = new Vector3(0, 2, 5);
			var boost = new GameObject("Boost").AddComponent<BoostCameraBehavior>();
			boost.holdTime = 1;
			boost.behaviorData = new[]
			{
				new CameraBehavior.BehaviorData { key = "rampUpTime", dataType = "float", data = "0.2" },
				new CameraBehavior.BehaviorData { key = "holdTime", dataType = "float", data = "5" },
				new CameraBehavior.BehaviorData { key = "rampDownTime", dataType = "float", data = "0.2" },
			};
		});
		// One frame lets the new components start before any behaviour is set.
		Host.Frames(1);
		Transform cam = Camera.main.transform;

		CameraManager.SetCameraBehavior("PreRace");
		// FollowRider is queued behind PreRace, which keeps control until it is dequeued, so the
		// camera keeps following the cut toward z 100.
		CameraManager.EnqueueCameraBehavior("FollowRider");
		Host.Frames(5);
		Assert.True(cam.position.z > 0);

		// The rider reaches FollowRider through SetData, and dequeuing PreRace hands the camera
		// over to it.
		CameraManager.SetData("FollowRider", "rider", rider);
		CameraManager.DequeueCurrentBehavior();
		Host.Frames(1);
		Assert.Equal(new Vector3(0, 2, -45), cam.position);

		// The value set here for holdTime replaces the 5 from behaviorData.
		CameraManager.SetData("Boost", "holdTime", 0.5f);
		CameraManager.SetCameraBehavior("none");
		CameraManager.DequeueCurrentBehavior();
		CameraManager.EnableLayeredCameraBehavior("Boost");
		Host.Wait(2f);
		// The boost push is measured from the follow position at z -45. After 2 s it lies between
		// 3.5 and 3.8, and a second later it must be unchanged to three decimals.
		float pushed = cam.position.z + 45;
		Assert.InRange(pushed, 3.5f, 3.8f);
		Host.Wait(1f);
		Assert.Equal(pushed, cam.position.z + 45, 3);
	}

	[Fact]
	public void RaceTimerRunsFromTheStartAndLapsAreTimedOnTheirOwn()
	{
		InGamePanel panel = null;
		Host.Build(() =>
		{
			// StartingLine looks for the RED, YELLOW and GREEN lights as Renderer children of
			// StartLine_Static, and the countdown label next to them.
			new GameObject("Start Count Down").AddComponent<UILabel>();
			var line = new GameObject("StartLine_Static");
			foreach (string light in new[] { "RED", "YELLOW", "GREEN" })
			{
				var l = new GameObject(light);
				l.AddComponent<Renderer>();
				l.transform.parent = line.transform;
			}
			line.AddComponent<StartingLine>();
			panel = new GameObject("InGamePanel").AddComponent<InGamePanel>();
			panel.bottomMessageDisplay = panel.gameObject.AddComponent<UILabel>();
			panel.lapLabel = new GameObject("Lap").AddComponent<UILabel>();
			panel.timeLabel = new GameObject("Time").AddComponent<UILabel>();
			new GameObject("MessageBoard").AddComponent<MessageBoard>();
			new GameObject("MessageColors").AddComponent<MessageColors>();
		});
		// Before onStart the clock reads zero in the minutes'seconds'milliseconds format.
		Host.Frames(2);
		Assert.Equal("00'00'000", panel.timeLabel.text);

		MessageBoard.Instance.SendMessage("onStart");
		// After 61.5 s the label begins 01'01'5: one minute, one second and the first digit of the
		// milliseconds.
		Host.Wait(61.5f);
		MessageBoard.Instance.postLap();
		Host.Frames(1);
		Assert.StartsWith("01'01'5", panel.timeLabel.text);
		Assert.Equal(MessageBoard.Instance.printTime(), panel.timeLabel.text);

		Host.Wait(2f);
		MessageBoard.Instance.postLap();
		MessageBoard.Instance.postMessage(MessageBoard.MessageType.Lap);
		Host.Frames(1);
		// After two lap posts the lap label reads Lap 3.
		Assert.Equal("Lap 3", panel.lapLabel.text);

		var labels = new[] { panel.lapLabel };
		// 83456 ms is 1 min 23 s 456 ms, so the lap row prints 01'23'456 after its "Lap1: "
		// prefix.
		new MessageBoard.LapPosting(83456).printTime(labels, 0);
		Assert.Equal("Lap1: 01'23'456", panel.lapLabel.text);
	}

	[Fact]
	public void StandingsListFinishersByTimeThenOthersByDistance()
	{
		PhotonView view = null;
		Host.Build(() =>
		{
			var go = new GameObject("PhotonMultiplayer");
			view = go.AddComponent<PhotonView>();
			go.AddComponent<PhotonMultiplayer>();
		});
		// The connection gets its frames before the room is created, and the room gets frames
		// before the remote players join.
		PhotonNetwork.ConnectUsingSettings("v0.1");
		Host.Frames(2);
		PhotonNetwork.playerName = "Me";
		PhotonNetwork.CreateRoom("match");
		Host.Frames(2);
		PhotonPlayer ann = PhotonNetwork.AddRemotePlayer("Ann");
		PhotonPlayer bob = PhotonNetwork.AddRemotePlayer("Bob");
		Host.Frames(1);
		view.RPC("StartMatch", PhotonTargets.All);
		// Names are copied into each match state because the formatted results print them.
		foreach (PhotonPlayer p in PhotonNetwork.playerList) PhotonMultiplayer.Instance.GetMatchState(p.ID).name = p.name;
		PhotonMultiplayer.Instance.PositionChanged(164f);
		PhotonNetwork.RemoteRPC(view, "PlayerPostionChanged", ann, ann.ID, 82f);
		PhotonNetwork.RemoteRPC(view, "PlayerFinished", bob, bob.ID, 75.456f);
		Host.Frames(1);
		// Bob finished, so he comes first with his time: 75.456 s prints as 1:15:45. The rest
		// follow by distance, and 164 shows as 50.00% with 82 at half that. Numbering starts at 0,
		// and "* " marks the local player.
		Assert.Equal("0. Bob - 1:15:45\n* 1. Me - 50.00%\n2. Ann - 25.00%\n", GuiMultiplayerControls.FormatResults());
	}
}
