// The Photon helpers (job 21) and the dev tools (job 22), built as the objects that hold them.
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ToolsTests : SceneTest
{
	/// <summary>
	/// Connects, creates a room and adds a remote player, stepping one frame after each of the
	/// first two calls; it returns that remote player, so callers have both a local and a foreign
	/// owner for view IDs.
	/// </summary>
	static PhotonPlayer InRoom()
	{
		PhotonNetwork.ConnectUsingSettings("v1");
		Host.Frames(1);
		PhotonNetwork.CreateRoom("r");
		Host.Frames(1);
		return PhotonNetwork.AddRemotePlayer("Other");
	}

	/// <summary>
	/// The PhotonView and its ID are set on the new object before T is added; the helper returns
	/// the added T.
	/// </summary>
	static T Viewed<T>(string name, int viewID) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<PhotonView>().viewID = viewID;
		return go.AddComponent<T>();
	}

	[Fact]
	public void RaceRiders_NetBailBailsTheRider_OwnViewWritesItsPose_ARemoteRiderEasesTowardWhatItReads()
	{
		// Level index 0 is stored before the guest scene loads, so the race starts on that level.
		PlayerPrefs.SetInt("Level To Load", 0);
		Guest("MainDesert");
		Host.Frames(4);
		// A remote client's rider, as PUN instantiates it here: owned by that player, not driven by this client.
		PhotonPlayer ana = PhotonNetwork.AddRemotePlayer("Ana");
		ana.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "CharName", "Yami" }, { "CharHat", "" }, { "Nickname", "Ana" } });
		GameObject prefab = Resources.Load<GameObject>("Yami");
		// View IDs follow owner ID times 1000 plus a count, so this view belongs to Ana and not to
		// this client.
		prefab.GetComponent<PhotonView>().viewID = ana.ID * 1000 + 1;
		NetworkPlayer remote = ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(1.75f, 0, 0), Quaternion.Euler(0, 180, 0))).GetComponent<NetworkPlayer>();
		// Resources.Load hands back the shared prefab asset, so its ID is reset here; otherwise
		// later instantiations would reuse Ana's view ID.
		prefab.GetComponent<PhotonView>().viewID = 0;
		GameObject.Find("btnStart").SendMessage("OnClick");
		Host.Wait(3.6f);

		TiltControls rider = TiltControls.MainPlayer;
		// The message starts on a child and travels up to the rider, which is why a bail can come
		// from its item collector.
		rider.transform.Find("ItemCollector").gameObject.SendMessageUpwards("netBail");
		Assert.Equal(TiltControls.BAIL, rider.BailState);
		PhotonStream written = new PhotonStream(true, null);
		rider.GetComponent<PhotonView>().SerializeView(written, null);
		// A written stream holds exactly two entries, position first and pitch second, even while
		// the rider is bailing.
		Assert.Equal(new object[] { rider.transform.position, rider.transform.eulerAngles.x }, written.ToArray());

		remote.photonView.SerializeView(new PhotonStream(false, new object[] { new Vector3(1.75f, 0, -10), 20f }), null);
		Host.Frames(1);
		// The read target z of -10 from a start of 0 gives -1 after one frame, and pitch 20 gives
		// 2: each frame covers a tenth of the gap.
		Assert.Equal(-1f, remote.transform.position.z, 3);
		Assert.Equal(2f, remote.transform.eulerAngles.x, 3);
		// The remote rider's audio stays unmuted after a read.
		Assert.False(remote.GetComponent<AudioSource>().mute);
	}

	[Fact]
	public void ItemSync_OwnViewWritesPositionThenPitch_OthersEaseTowardWhatTheyRead()
	{
		PhotonPlayer other = InRoom();
		NetworkItem mine = null, theirs = null;
		Host.Build(() =>
		{
			mine = Viewed<NetworkItem>("Mine", PhotonNetwork.player.ID * 1000 + 1);
			theirs = Viewed<NetworkItem>("Theirs", other.ID * 1000 + 1);
		});
		mine.transform.position = new Vector3(1, 2, 3);
		mine.transform.eulerAngles = new Vector3(30, 0, 0);
		PhotonStream written = new PhotonStream(true, null);
		// Only the owner's view writes; the same call on another player's view reads instead, as
		// below.
		mine.photonView.SerializeView(written, null);
		Assert.Equal(new Vector3(1, 2, 3), (Vector3)written.ToArray()[0]);
		Assert.Equal(30f, (float)written.ToArray()[1], 3);

		theirs.photonView.SerializeView(new PhotonStream(false, written.ToArray()), null);
		Host.Frames(1);
		// Same tenth-per-frame easing: x goes from 0 toward 1 and reaches 0.1, and pitch goes from
		// 0 toward 30 and reaches 3.
		Assert.Equal(0.1f, theirs.transform.position.x, 4);
		Assert.Equal(3f, theirs.transform.eulerAngles.x, 3);
		Host.Frames(200);
		// Compared as text because the eased value only approaches the target; the printed
		// precision hides the last remainder.
		Assert.Equal(new Vector3(1, 2, 3).ToString(), theirs.transform.position.ToString());
		// Serializing its own view leaves the owner's transform where it was.
		Assert.Equal(new Vector3(1, 2, 3), mine.transform.position);
	}

	[Fact]
	public void SyncStreams_ReadOutOfOrderOrShortThrows()
	{
		PhotonView item = null, player = null;
		Host.Build(() =>
		{
			item = Viewed<NetworkItem>("Item", 2001).photonView;
			player = Viewed<NetworkPlayer>("Player", 2002).photonView;
		});
		foreach (PhotonView view in new[] { item, player })
		{
			// Both sync components read position before pitch, so a float in first place fails its
			// cast.
			Assert.Throws<InvalidCastException>(() => view.SerializeView(new PhotonStream(false, new object[] { 20f, Vector3.one }), null));
			// One entry where two are read fails on the second read, for items and players alike.
			Assert.Throws<InvalidOperationException>(() => view.SerializeView(new PhotonStream(false, new object[] { Vector3.one }), null));
		}
	}

	[Fact]
	public void ScoresAndTeamsLiveInPlayerProperties()
	{
		PhotonPlayer me = PhotonNetwork.player;
		// A fresh player has score 0 and team none until either is set.
		Assert.Equal((0, PunTeams.Team.none), (me.GetScore(), me.GetTeam()));
		me.SetScore(5);
		me.AddScore(3);
		Assert.Equal(8, me.GetScore());
		// SetTeam before connecting logs the PeerCreated state but still records the team locally.
		string log = Logged(() => me.SetTeam(PunTeams.Team.red));
		Assert.Contains("JoinTeam was called in state: PeerCreated", log);
		Assert.Equal(PunTeams.Team.red, me.GetTeam());
		PhotonPlayer other = new PhotonPlayer(false, 2, "Ana");
		// A player built by hand keeps its own team, separate from the local player's.
		other.SetTeam(PunTeams.Team.blue);
		Assert.Equal((PunTeams.Team.blue, PunTeams.Team.red), (other.GetTeam(), me.GetTeam()));
		// The score property is read as an int, so a float stored under its key makes GetScore
		// throw.
		me.customProperties[PunPlayerScores.PlayerScoreProp] = 2.5f;
		Assert.Throws<InvalidCastException>(() => me.GetScore());
	}

	[Fact]
	public void OneSupportLogger_StatusUntilJoined_ServerTimeFetch_PointedAtView()
	{
		ShowStatusWhenConnecting status = null;
		Host.Build(() =>
		{
			new GameObject("A").AddComponent<SupportLogger>();
			// The second logger asks for no traffic stats, yet only one SupportLogging exists
			// afterwards and it logs them.
			new GameObject("B").AddComponent<SupportLogger>().LogTrafficStats = false;
			status = new GameObject("Status").AddComponent<ShowStatusWhenConnecting>();
			status.Skin = new GUISkin { customStyles = new[] { new GUIStyle() } };
			new GameObject("Time").AddComponent<ServerTime>();
			new GameObject("Pointer").AddComponent<PointedAtGameObjectInfo>();
		});
		GUI.QueueClick("fetch");
		Host.Frames(1);
		Assert.True(UnityEngine.Object.FindObjectsOfType<SupportLogging>().Single().LogTrafficStats);
		Assert.Equal(new[] { "Connecting", "Status: PeerCreated" }, GUI.shown.Take(2));
		// The offset line is the third entry shown, and the queued fetch click the fourth.
		Assert.Matches(@"^Time Offset: -?\d+$", GUI.shown[2]);
		Assert.Equal("fetch", GUI.shown[3]);

		InRoom();
		GameObject pointed = new GameObject("Pointed");
		pointed.AddComponent<PhotonView>().viewID = PhotonNetwork.player.ID * 1000 + 7;
		InputToEvent.Point(pointed);
		Host.Frames(1);
		// The connecting status turns itself off once the client is in a room.
		Assert.False(status.enabled);
		// 1007 decodes as local player 1, view 7, which is why the info ends in "mine".
		Assert.Contains("ViewID 1007 InstID 0 Lvl 0 mine", GUI.shown);
		Application.LoadLevel("Kongregate");
		Host.Frames(1);
		// The support logger object survives the level load.
		Assert.NotNull(GameObject.Find("PunSupportLogger"));
		// Clears the pointed object so it does not carry into later tests.
		InputToEvent.Point(null);
	}

	[Fact]
	public void ExtractStats_LogsTheSixStatsOfEachOfTheClientsFourCharacters()
	{
		string log = Logged(() => Host.Build(() =>
		{
			GameObject clientPrefab = new GameObject("ClientObject");
			clientPrefab.SetActive(false);
			Client client = clientPrefab.AddComponent<Client>();
			client.CharacterManager = new[] { "Rick", "Yami", "El Volcan", "Tough Guy" }
				.Select(n => new Client.CharacterObject { name = n, CharacterStats = new BikeStats() }).ToList();
			// Only the fourth character gets extreme values; the other three keep default
			// BikeStats and log Rick's numbers.
			client.CharacterManager[3].CharacterStats.maxSpeed = 24;
			client.CharacterManager[3].CharacterStats.speedAcceleration = 2500;
			client.CharacterManager[3].CharacterStats.inAirGravity = 300000;
			client.CharacterManager[3].CharacterStats.tapTimeAdded = 0;
			client.CharacterManager[3].CharacterStats.minBailSpeed = 0.25f;
			ExtractStatsFromClientObject tool = new GameObject("Stats").AddComponent<ExtractStatsFromClientObject>();
			Program.Set(tool, "clientTarget", client);
		}));
		string rick = "{\"charName\":\"Rick\",\"stats\":{\"Speed\":3,\"Jump\":25,\"Recovery\":11,\"Flip Speed\":3,\"Landing\":4,\"Boost\":2}}";
		Assert.Contains("{\"stats\":[" + rick + ",", log);
		// The lowest in-air gravity jumps highest; recovery reads the tap time and the bail speed.
		Assert.Contains("{\"charName\":\"Tough Guy\",\"stats\":{\"Speed\":10,\"Jump\":10,\"Recovery\":3,", log);
	}

	[Fact]
	public void DevTools_DumpWipeMirrorKeepLoopPlayAndPickTheBatch()
	{
		string log = Logged(() => { JSONTools.DumpSampleStoreJSON(); JSONTools.DumpSampleWorlDataJSON(); });
		Assert.Contains("\"displayName\":\"Wrestler\",", log);
		Assert.Contains("\"worldName\":\"Vegas\"", log);
		Assert.Contains("\"displayName\":\"Track 12\"", log);

		PlayerPrefs.SetInt("Coins", 5);
		ObscuredPrefs.SetBool("Sound", true);
		PlayerPrefsTool wiper = null;
		GameObject rider = null, music = null, batches = null;
		Host.Build(() =>
		{
			wiper = new GameObject("Prefs").AddComponent<PlayerPrefsTool>();
			wiper.wipePlayerPrefs = true;
			new GameObject("Kept").AddComponent<TestDontDestroyOnLoad>();
			rider = new GameObject("Rider");
			rider.AddComponent<Animation>();
			new GameObject("Anims").AddComponent<Animations>().riderAnims = rider;
			music = new GameObject("Music");
			music.AddComponent<SmoothMusicPlay>();
			music.GetComponent<AudioSource>().clip = new AudioClip("theme", 60);
			for (int i = 0; i < 2; i++) new GameObject("Marker").tag = "CoinBatch";
			batches = new GameObject("Batches");
			batches.AddComponent<CoinBatches>().coinBatches = Enumerable.Range(0, 3).Select(i => new GameObject("Batch" + i)).ToArray();
		});
		// Building with the wipe flag clears plain and obscured prefs alike before the first
		// frame.
		Assert.False(PlayerPrefs.HasKey("Coins") || ObscuredPrefs.HasKey("Sound"));
		PlayerPrefs.SetInt("Coins", 5);
		// The flag is set again, and after one more frame the key is gone, so a set flag wipes on
		// that frame too.
		wiper.wipePlayerPrefs = true;
		Host.Frames(1);
		Assert.False(PlayerPrefs.HasKey("Coins"));
		Assert.True(rider.GetComponent<Animation>().IsPlaying("IdleRide") && rider.GetComponent<Animation>().wrapMode == WrapMode.Loop);
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		// With two CoinBatch markers in the scene, only the third batch of three is left active.
		Assert.Equal(new[] { false, false, true }, batches.GetComponent<CoinBatches>().coinBatches.Select(b => b.activeSelf));

		// The Login scene's viewer, ticked on, mirrors the guest profile into the title menu.
		PlayerPrefs.SetString("PlayerNickname", "Rider");
		Host.LoadFirst("Login");
		UserObjectViewer viewer = GameObject.Find("UserObjectViewer").GetComponent<UserObjectViewer>();
		// The viewer ships disabled in the Login scene and has to be turned on to mirror anything.
		viewer.enabled = true;
		Host.Frames(1);
		GameObject.Find("GuestLoginButton").SendMessage("OnClick");
		Host.Frames(2);
		Assert.Equal("Title Menu", Application.loadedLevelName);
		// Coins, character, hat, fame and item count read back as 0, 100, 499, 5 and 0 once the
		// guest login reaches the title menu.
		Assert.Equal((0, 100, 499, 5, 0), (viewer.coins, viewer.character, viewer.hat, viewer.fame, viewer.items.Length));
		// The object marked to survive loads is still there after two scene changes.
		Assert.NotNull(GameObject.Find("Kept"));
	}
}
