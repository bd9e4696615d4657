// Scene 2 "MainDesert" (the race: client, start line, HUD, results, camera, level select, items) and its rider, item and level prefabs.
using System.Collections.Generic;
using UnityEngine;
using static Program;
using Items;

/// <summary>
/// Builds the race scene and registers the prefabs it spawns. Build wires the camera and its
/// behaviour children, the managers, the start line, the UI Root's HUD, start panel, results screen
/// and finish board, and the Client that holds the loading screen, start button, start line, spawn
/// point and rider list. Prefabs names the ground and item layers, then registers one rider per
/// name in Riders, the two laps, an explosion, and the caltrop, bomb and RC car items, which all
/// share that explosion. The helpers place objects in parent space, compute lane positions, make
/// trigger boxes and chain setup with With.
/// </summary>
public static class RaceScene
{
	/// <summary>
	/// Masks built from these are 1 &lt;&lt; 10 = 1024 for ground, which caltrops, RC cars and
	/// wheels test against; layer 11 holds item collectors, item boxes and coins.
	/// </summary>
	const int GroundLayer = 10, ItemLayer = 11;
	/// <summary>
	/// One lap along -z: the ground runs from z 0 to -200, the finish line sits at -198.5, the lap
	/// portal at -199.5 and the level end at -200.
	/// </summary>
	public const float TrackLength = 200f;
	/// <summary>
	/// The paths under which Prefabs registers the two laps and the explosion. Build's
	/// LevelSelector loads the laps from the same paths, which works because Program runs Prefabs
	/// at registration, before any scene loads.
	/// </summary>
	const string LevelPrefab = "Levels/Desert 1", ItemsLevelPrefab = "Levels/Desert 2", Effect = "Effects/Explosion";
	/// <summary>
	/// The order matters: Prefabs registers a rider prefab under each name, and Build adds a
	/// CharacterManager entry per name in the same order, with a bike texture and bail clip named
	/// after it.
	/// </summary>
	public static readonly string[] Riders = { "Rick", "Yami", "El Volcan", "Tough Guy" };

	public static void Build()
	{
		GameObject cam = Go("Main Camera", null, 0, 6, 12);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>().clip = new AudioClip("Desert Race Music", 180f);
		cam.AddComponent<LapHandler>().numberOfLaps = 2;
		cam.AddComponent<CameraManager>();
		// The spline controller is added switched off.
		cam.AddComponent<SplineController>().enabled = false;
		cam.AddComponent<CameraLogic>();
		// Two camera fly-throughs, each moving from startPosition to endPosition; the first covers
		// 90 units along z, from -150 to -60, at speed 1.
		Go("PreRace", cam.transform).AddComponent<PreRace>().CameraCuts = new[]
		{
			new PreRace.CameraCut { startPosition = new Vector3(12, 4, -150), endPosition = new Vector3(12, 4, -60), moveSpeed = 1, cutRotation = new Vector3(10, 200, 0) },
			new PreRace.CameraCut { startPosition = new Vector3(-12, 6, 20), endPosition = new Vector3(-6, 4, 5), moveSpeed = 1, cutRotation = new Vector3(15, 150, 0) },
		};
		// With sets several fields inside one expression. Every follow behaviour uses the same
		// rider offset (0, 2.5, 7), so the camera sits in the same spot relative to the rider
		// whichever one is active.
		Go("TransitionToFollow", cam.transform).AddComponent<TransitionToFollow>().With(t => { t.riderLocalOffset = new Vector3(0, 2.5f, 7); t.speed = 2; });
		Go("FollowRiderLaneHeight", cam.transform).AddComponent<FollowRiderLaneHeight>().riderLocalOffset = new Vector3(0, 2.5f, 7);
		Go("EndRace", cam.transform).AddComponent<EndRace>().With(e => { e.PositionOffset = new Vector3(-4, 2, -6); e.RotationOffset = new Vector3(10, 150, 0); e.SmoothSpeed = 2; });
		Go("FollowRider", cam.transform).AddComponent<FollowRider>().riderLocalOffset = new Vector3(0, 2.5f, 7);
		Go("Boost", cam.transform).AddComponent<BoostCameraBehavior>();
		Go("BikePL").AddComponent<DarkTonic.MasterAudio.PlaylistController>();
		Go("LaneController").AddComponent<LaneController>().numberOfLanes = 4;
		Go("EasyTouch").AddComponent<EasyTouch>();
		// Index 0 is the plain desert lap and index 1 is the items lap, the same order as the two
		// prefab paths.
		Go("LevelSelector").AddComponent<LevelSelector>().levelRoots = new[] { Resources.Load<GameObject>(LevelPrefab), Resources.Load<GameObject>(ItemsLevelPrefab) };
		GameObject items = Go("ItemManager");
		// Each item lives on its own child of the manager, named after its button sprite.
		items.AddComponent<ItemManager>().ItemList = new Item[]
		{
			ItemOf<Caltrop>(items, "Caltrop"), ItemOf<Lightning>(items, "Lightning"), ItemOf<RCCarItem>(items, "RCCar"),
			ItemOf<RollingBomb>(items, "Bomb"), ItemOf<TrainingWheels>(items, "TrainingWheels"),
		};
		Go("ItemEffectHandler").AddComponent<ItemEffectHandler>();
		// The flash overlay starts disabled.
		Go("Lightning Flash").AddComponent<GUITexture>().enabled = false;

		GameObject line = Go("StartLine_Static");
		// The post-increment puts RED, YELLOW and GREEN at x = -5, -4 and -3.
		float lx = -5;
		foreach (string light in new[] { "RED", "YELLOW", "GREEN" }) Go(light, line.transform, lx++, 4, 0).AddComponent<Renderer>();
		StartingLine start = line.AddComponent<StartingLine>();
		start.startTimer = 3.5f;
		// The names "diffuse" and "emmisive" must match StartingLine's private fields, spelling
		// included, because Set looks them up by reflection.
		Set(start, "diffuse", new Material { name = "Diffuse" });
		Set(start, "emmisive", new Material { name = "Emissive" });

		Transform ui = Go("UI Root").transform;
		ui.gameObject.AddComponent<UIPanel>();
		GameObject hud = Go("InGamePanel", ui);
		InGamePanel panel = hud.AddComponent<InGamePanel>();
		panel.parentObject = hud;
		panel.bottomMessageDisplay = Label("MessageLabel", hud.transform);
		panel.lapLabel = Label("LapLabel", hud.transform);
		// The starting text shows the minutes'seconds'milliseconds layout.
		panel.timeLabel = Label("TimeLabel", hud.transform, "00'00'000");
		panel.positionLabel = Label("PositionLabel", hud.transform);
		panel.coins = Label("CoinsLabel", hud.transform, "0");
		// Four tags, one for each of the four riders; each follows a target and starts inactive.
		panel.playertags = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			panel.playertags[i] = Label("PlayerTag" + i, hud.transform);
			panel.playertags[i].gameObject.AddComponent<UIFollowTarget>();
			panel.playertags[i].gameObject.SetActive(false);
		}
		Label("Start Count Down", hud.transform);
		Go("Turbo Meter", hud.transform).AddComponent<UISlider>();
		GameObject item = Go("ItemButton", hud.transform);
		item.AddComponent<UIButton>();
		panel.itemButton = Go("ItemSprite", item.transform).AddComponent<UISprite>();
		// The item label goes under the HUD itself, not under the item button.
		Set(item.AddComponent<GamePlayUI.ItemButton>(), "itemLabel", Label("ItemLabel", hud.transform));
		Button("PauseButton", hud.transform).gameObject.AddComponent<GamePlayUI.Pause>();
		Button("RestartButton", hud.transform).gameObject.AddComponent<GamePlayUI.RestartButton>();
		Button("ExitButton", hud.transform).gameObject.AddComponent<GamePlayUI.ExitGameButton>();
		Go("LaneUpButton", hud.transform).AddComponent<GamePlayUI.LaneChangeButton>();
		// Only the down button changes isUpButton; the up button keeps the component's default.
		Go("LaneDownButton", hud.transform).AddComponent<GamePlayUI.LaneChangeButton>().isUpButton = false;
		GameObject turbo = Go("TurboButton", hud.transform);
		Go("TurboSprite", turbo.transform).AddComponent<UISprite>().spriteName = "Turbo Up";
		turbo.AddComponent<GamePlayUI.TurboButton>();
		GamePlayUI.PositionMeter meter = Go("PositionMeter", hud.transform).AddComponent<GamePlayUI.PositionMeter>();
		// Four position indicators, each with an icon and a "P1" label that starts hidden.
		meter.positionIndicators = new PositionIndicator[4];
		for (int i = 0; i < 4; i++)
		{
			PositionIndicator ind = meter.positionIndicators[i] = Go("Indicator" + i, meter.transform).AddComponent<PositionIndicator>();
			ind.icon = Go("Icon", ind.transform).AddComponent<UISprite>();
			ind.p1Label = Label("P1", ind.transform, "P1");
			ind.p1Label.gameObject.SetActive(false);
		}

		GameObject loading = Go("LoadingScreen", ui);
		GameObject startPanel = Go("StartPanel", ui);
		GameObject startButton = Go("btnStart", startPanel.transform);
		// startingLine is a private field of btnStart, set by reflection. The button starts
		// inactive and is also handed to the Client as startMatch.
		Set(startButton.AddComponent<btnStart>(), "startingLine", start);
		startButton.SetActive(false);

		GameObject resultsObj = Go("ResultsScreen", ui);
		ResultsScreen results = resultsObj.AddComponent<ResultsScreen>();
		// The chained assignment stores the panel in parentObject and keeps it as a local, so the
		// labels and buttons below can be parented to it.
		GameObject resultsPanel = results.parentObject = Go("ResultsPanel", resultsObj.transform);
		results.timeLabel = Label("ResultTime", resultsPanel.transform);
		results.placeLabel = Label("ResultPlace", resultsPanel.transform);
		results.coinsLabel = Label("ResultCoins", resultsPanel.transform);
		// Each button calls the ResultsScreen method with this exact name through an
		// EventDelegate, so renaming that method breaks the button.
		Button("NextRaceButton", resultsPanel.transform, results, "OnNextRaceHit");
		Button("QuitButton", resultsPanel.transform, results, "OnQuitHit");
		Button("StoreButton", resultsPanel.transform, results, "OnStoreHit");
		GameObject high = Go("EndGameHighscoreButton", resultsPanel.transform);
		EndGameHighscoreButton highscore = high.AddComponent<EndGameHighscoreButton>();
		highscore.button = high;
		highscore.leaderboardLabel = Label("LeaderboardLabel", high.transform);
		highscore.submitLabel = Label("SubmitLabel", high.transform, "Log In\nTo Save");
		highscore.textLabel = Label("LeaderboardTitle", resultsPanel.transform, "Leaderboard").gameObject;
		// The whole results panel, finish rows included, starts hidden.
		resultsPanel.SetActive(false);

		MessageBoard board = Go("MessageBoard", ui).AddComponent<MessageBoard>();
		board.finishBoxes = new UIPlayerFinish[4];
		for (int i = 0; i < 4; i++)
		{
			// Finish rows are parked at x = -1000, stacked at y = 0, -60, -120 and -180, and
			// parented to the hidden results panel rather than to the board.
			UIPlayerFinish row = board.finishBoxes[i] = Go("FinishRow" + (i + 1), resultsPanel.transform, -1000, -60 * i, 0).AddComponent<UIPlayerFinish>();
			row.place = Label("Place", row.transform);
			row.name = Label("Name", row.transform);
			row.timeLabel = Label("Time", row.transform);
			row.charImage = Go("Portrait", row.transform).AddComponent<UISprite>();
			row.tweenDuration = 0.5f;
		}
		Go("MessageColors", ui).AddComponent<MessageColors>().With(c =>
		{
			c.defaultMessageColor = Color.white; c.goodLandingMessageColor = new Color(0, 1, 0, 1); c.rampBoostMessageColor = new Color(0, 1, 1, 1);
			// (1, 0.92, 0.016) is the value of Unity's Color.yellow.
			c.barrierPopMessageColor = new Color(1, 0.92f, 0.016f, 1); c.slopeBoostColor = new Color(0, 0, 1, 1);
			c.bailColor = new Color(1, 0, 0, 1); c.takeOutColor = new Color(1, 0, 1, 1);
		});

		GameObject clientObj = Go("ClientObject");
		// The Client's PhotonView gets the fixed view ID 1 in the scene, set before the Client
		// component is added.
		clientObj.AddComponent<PhotonView>().viewID = 1;
		Client client = clientObj.AddComponent<Client>();
		client.loadingScreen = loading.transform;
		client.startMatch = startButton;
		client.startingLine = start;
		client.spawnPoint = Go("SpawnPoint", clientObj.transform).transform;
		client.aiIsOn = true;
		// One character entry per rider name, in Riders order, each with its own bike texture and
		// a one-clip bail sound list.
		client.CharacterManager = new List<Client.CharacterObject>();
		foreach (string rider in Riders)
			client.CharacterManager.Add(new Client.CharacterObject
			{
				name = rider, bikeTexture = new Texture2D(2, 2) { name = rider + " Bike" }, CharacterStats = new BikeStats { BailSounds = new[] { new AudioClip("Bail " + rider) } },
			});
		// statusLabel is private, so it is set by reflection, on a label directly under the UI
		// Root.
		Set(client, "statusLabel", Label("StatusLabel", ui));
		Go("GameplayAnalytics").AddComponent<GameplayAnalytics>().client = client;
	}

	public static void Prefabs()
	{
		LayerMask.SetLayer(GroundLayer, "Ground");
		// The item layer (collectors, item boxes, coins) touches only itself, as the project's collision matrix sets it.
		LayerMask.SetLayer(ItemLayer, "Items");
		// This ignores 31 layer pairs: layer 11 against every layer from 0 to 31 except itself.
		for (int l = 0; l < 32; l++) if (l != ItemLayer) Physics.IgnoreLayerCollision(ItemLayer, l);
		foreach (string name in Riders) Host.RegisterPrefab(name, Rider(name));
		Host.RegisterPrefab(LevelPrefab, Level());
		// A single explosion object is the effect for the caltrop, the bomb, the RC car item and
		// the items lap's RC car, all through its transform, boom.
		GameObject fx = Go("Explosion");
		fx.AddComponent<DestroyParticle>();
		Host.RegisterPrefab(Effect, fx);
		Transform boom = fx.transform;

		GameObject caltrop = Go("Caltrop_Object");
		caltrop.AddComponent<BoxCollider>().With(c => { c.center = new Vector3(0, 0.2f, 0); c.size = new Vector3(0.8f, 0.4f, 0.8f); c.isTrigger = true; });
		CaltropObject co = caltrop.AddComponent<CaltropObject>();
		co.landmineEffect = boom;
		// The cast to LayerMask is needed because FieldInfo.SetValue does not apply the implicit
		// conversion from int. Where NewRCCar and WheelTouch assign their masks directly, the
		// conversion happens in plain code.
		Set(co, "trackMask", (LayerMask)(1 << GroundLayer));
		Set(co, "caltropTimer", 30f);
		caltrop.AddComponent<NetworkItem>();
		caltrop.AddComponent<PhotonView>();
		Host.RegisterPrefab("Caltrop_Object", caltrop);

		// Vector3.back is the race direction: the bomb (at 40, faster than the riders) and the RC car run ahead of their user.
		GameObject bomb = Go("Bomb_Object");
		bomb.AddComponent<Rigidbody>();
		bomb.AddComponent<SphereCollider>().With(c => { c.center = new Vector3(0, 0.3f, 0); c.radius = 0.3f; });
		BombObject bo = bomb.AddComponent<BombObject>();
		bo.bombEffect = boom;
		// The bomb prefab is registered with its BombObject component disabled and a speed of 40.
		bo.enabled = false;
		Set(bo, "bombSpeed", 40f);
		bomb.AddComponent<PhotonView>();
		Host.RegisterPrefab("Bomb_Object", bomb);

		GameObject car = Go("RCCar_Object");
		car.AddComponent<Rigidbody>().isKinematic = true;
		car.AddComponent<BoxCollider>().With(c => { c.center = new Vector3(0, 0.3f, 0); c.size = new Vector3(0.8f, 0.6f, 1.2f); c.isTrigger = true; });
		// Like the bomb, the RC car's driving component is disabled in the prefab. It tests the
		// ground layer, and its noTargetDestroyTime is 2.
		car.AddComponent<NewRCCar>().With(n => { n.Speed = 40; n.mask = 1 << GroundLayer; n.noTargetDestroyTime = 2; n.rcEffect = boom; n.enabled = false; });
		car.AddComponent<PhotonView>();
		Host.RegisterPrefab("RCCar_Object", car);
		// The items lap is built last, because it needs the explosion transform made above.
		Host.RegisterPrefab(ItemsLevelPrefab, ItemsLevel(boom));
	}

	/// <summary>
	/// Gives each item its button sprite names; for example "Bomb" gets "Bomb" and "Bomb Down".
	/// </summary>
	static Item ItemOf<T>(GameObject manager, string sprite) where T : Item
	{
		T item = Go(sprite, manager.transform).AddComponent<T>();
		Set(item, "_buttonSpriteName", sprite);
		Set(item, "_buttonSpriteDown", sprite + " Down");
		return item;
	}

	// A bike facing +z in its own space (the race turns it to -z), its origin on the ground under its middle. The root is a
	// "Player" (what RC cars look for, their user's own root left out), its body child a "Rider" (for caltrops, bombs, kill
	// triggers and the AI's look-ahead, which skips its own children); the wheels are solid so that no other rider's wheel
	// ever enters the item collector as a trigger.
	static GameObject Rider(string name)
	{
		GameObject r = Go(name);
		r.tag = "Player";
		Rigidbody rb = r.AddComponent<Rigidbody>();
		// The root body is kinematic with a mass of 100, and its box spans heights 0 to 1 and a
		// length of 1.8.
		rb.mass = 100;
		rb.isKinematic = true;
		BoxCollider body = r.AddComponent<BoxCollider>();
		body.center = new Vector3(0, 0.5f, 0);
		body.size = new Vector3(0.6f, 1, 1.8f);
		GameObject riderBody = Go("RiderBody", r.transform);
		riderBody.tag = "Rider";
		// The Rider child copies the root body's box, so anything hit by one is hit by the other.
		riderBody.AddComponent<BoxCollider>().With(c => { c.center = body.center; c.size = body.size; });
		SphereCollider bail = r.AddComponent<SphereCollider>();
		bail.center = new Vector3(0, 0.5f, 0);
		// The bail sphere, tilt controls, input manager and AI all start disabled in the prefab.
		bail.enabled = false;
		r.AddComponent<AudioSource>();
		r.AddComponent<PhotonView>();
		TiltControls tc = r.AddComponent<TiltControls>();
		tc.frame = rb;
		tc.rotationAcceleration = 100;
		tc.enabled = false;
		r.AddComponent<InputManager>().enabled = false;
		AIController ai = r.AddComponent<AIController>();
		ai.lookAheadDistance = 12;
		ai.lookAheadTimeInterval = 0.1f;
		ai.enabled = false;
		NetworkPlayer np = r.AddComponent<NetworkPlayer>();
		// A one-slot Animator array whose slot is left empty.
		r.AddComponent<ProxyAnimator>().animController = new Animator[1];
		// The wheels sit at z = ±0.7 and a height of 0.3; with a radius of 0.2, their lowest point
		// is 0.1 above the rider's origin.
		foreach (var (wheel, z) in new[] { ("WheelFront", 0.7f), ("WheelRear", -0.7f) })
		{
			GameObject w = Go(wheel, r.transform, 0, 0.3f, z);
			SphereCollider sc = w.AddComponent<SphereCollider>();
			sc.radius = 0.2f;
			w.AddComponent<Renderer>();
			w.AddComponent<WheelTouch>().mask = 1 << GroundLayer;
		}
		Go("TrainingWheels", r.transform).SetActive(false);
		Go("CamTrack", r.transform, 0, 2, -4);
		Go("TagTarget", r.transform, 0, 2.2f, 0);
		GameObject character = Go("Character", r.transform);
		character.tag = "Character";
		character.AddComponent<Animator>();
		Go("HatJoint", character.transform, 0, 1.7f, 0).AddComponent<HatJoint>();
		np.bike = Go("Bike", r.transform);
		np.bike.AddComponent<Renderer>();
		// The collector spans heights 1.6 to 2.0. That reaches the coins and item boxes placed at
		// 1.8, but stays above every trigger box made by Trigger, whose tops are at 0.8.
		GameObject collector = Go("ItemCollector", r.transform, 0, 1.8f, 0);
		collector.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		Set(collector.AddComponent<ItemCollector>(), "tControl", tc);
		// Putting the collector on the item layer means, with the collisions ignored in Prefabs,
		// that it only meets coins, item boxes and other collectors.
		collector.layer = ItemLayer;
		return r;
	}

	// One lap of track along -z (copied per lap by LapHandler): ramp, boost pads, barriers, dirt, obstacle, kill trigger,
	// coins, finish line and lap portal; lanes are at x = -2.625 + 1.75 n.
	static GameObject Level()
	{
		GameObject level = Go("Desert 1");
		Transform track = Track(level);
		// A box of unit size scaled to 8 × 10 × 200 and centred at (0, -5, -100) has its top at y
		// = 0 and spans z from 0 to -200.
		GameObject ground = Go("Ground", track, 0, -5, -TrackLength / 2);
		ground.tag = "TrackPiece";
		ground.layer = GroundLayer;
		ground.transform.localScale = new Vector3(8, 10, TrackLength);
		ground.AddComponent<Renderer>();
		ground.AddComponent<BoxCollider>();
		Go("LevelEndEmpty", track, 0, 0, -TrackLength);
		// The ramp spans z -20 to -26, and the launch boost right after it spans -26 to -27.
		Trigger("Ramp", track, "Ramp", 0, -23, 8, 6).AddComponent<RampTrigger>();
		Trigger("RampLaunch", track, "Boost", 0, -26.5f, 8, 1).AddComponent<Boost>().boostType = Boost.BoostType.RampLaunch;
		Trigger("BoostPad", track, "Boost", 0, -45, 8, 1).AddComponent<Boost>().boostType = Boost.BoostType.GroundBoost;
		// The wheelie pad at -80, the barrier at -88, the dirt (-143 to -153) and the rock at -165
		// are all in lane 0 (x = -2.625).
		Trigger("WheeliePad", track, "Boost", -2.625f, -80, 1.75f, 1).AddComponent<Boost>().performWheelie = true;
		Trigger("Barrier", track, "Barrier", -2.625f, -88, 1.75f, 1).AddComponent<Barrier>();
		Trigger("DirtPatch", track, "Dirt", -2.625f, -148, 1.75f, 10).AddComponent<DirtTrigger>();
		GameObject rock = Go("Rock", track, -2.625f, 0.75f, -165);
		rock.tag = "Obstacle";
		// At a height of 1.5, centred at 0.75, the rock stands on the ground from y 0 to 1.5.
		rock.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		rock.AddComponent<BoxCollider>();
		rock.AddComponent<Renderer>();
		// The kill trigger is in lane 1 at -174; its reset node sits 5 units further on, at -179,
		// one unit up.
		Trigger("KillTrigger", track, "Untagged", -0.875f, -174, 1.75f, 2).AddComponent<KillTrigger>().ResetNode = Go("ResetNode", track, -0.875f, 1, -179);
		Trigger("Barrier", track, "Barrier", -0.875f, -184, 1.75f, 1).AddComponent<Barrier>();
		// Five coins in lane 1 at the collector's height, z = -188, -190, …, -196, just before the
		// finish line.
		for (int i = 0; i < 5; i++)
		{
			GameObject coin = Go("Coin", track, -0.875f, 1.8f, -188 - 2 * i);
			coin.AddComponent<BoxCollider>().With(c => { c.size = new Vector3(0.5f, 0.5f, 0.5f); c.isTrigger = true; });
			coin.AddComponent<CoinObject>();
			coin.layer = ItemLayer;
		}
		LapEnd(level, track);
		return level;
	}

	/// <summary>
	/// Both laps get a "Track" child carrying TrackData, under which all their pieces are placed.
	/// </summary>
	static Transform Track(GameObject level)
	{
		Transform track = Go("Track", level.transform).transform;
		track.tag = "Track";
		track.gameObject.AddComponent<TrackData>();
		return track;
	}

	/// <summary>
	/// Shared lap ending: the finish line comes one unit before the lap portal, and the portal's
	/// end point is one more unit along -z in the portal's own space.
	/// </summary>
	static void LapEnd(GameObject level, Transform track)
	{
		Trigger("FinishLine", track, "Untagged", 0, -TrackLength + 1.5f, 8, 1).AddComponent<FinishLine>();
		GameObject portal = Trigger("LapPortal", track, "Untagged", 0, -TrackLength + 0.5f, 8, 1);
		portal.AddComponent<LapPortal>().endPortal = Go("LapPortalEnd", portal.transform, 0, 0, -1).transform;
		Go("BackGround", level.transform, 0, 20, -TrackLength / 2).tag = "BackGround";
		Go("LevelEndProp", level.transform, 0, 0, -TrackLength).tag = "LevelEndProp";
	}

	// The items lap (level 1): item boxes, rocks and barriers for the AI's look-ahead, a barrier across the lanes (wheelie pads
	// before it but in lane 0) and a ramp after it, coins, and an RC car on lane 1 ahead of the start (it drives from the
	// level's load). The track surface is a thin slab over the ground, so a caltrop dropped at a rider's feet finds it.
	static GameObject ItemsLevel(Transform boom)
	{
		GameObject level = Go("Desert 2");
		Transform track = Track(level);
		// The surface is 0.1 thick and centred at -0.05, so its top is at y 0. The ground below
		// it, centred at -5.1, tops out at -0.1, and both are on the ground layer with colliders.
		GameObject surface = Go("Surface", track, 0, -0.05f, -TrackLength / 2);
		surface.tag = "TrackPiece";
		surface.transform.localScale = new Vector3(8, 0.1f, TrackLength);
		surface.AddComponent<Renderer>();
		GameObject ground = Go("Ground", track, 0, -5.1f, -TrackLength / 2);
		ground.transform.localScale = new Vector3(8, 10, TrackLength);
		foreach (GameObject g in new[] { surface, ground })
		{
			g.layer = GroundLayer;
			g.AddComponent<BoxCollider>();
		}
		Go("LevelEndEmpty", track, 0, 0, -TrackLength);
		// Lane 0 has boxes at z -8, -60, -100, -150 and -185; lanes 1 to 3 each have one at -110.
		foreach (var (lane, z) in new[] { (0, -8f), (0, -60f), (0, -100f), (1, -110f), (2, -110f), (3, -110f), (0, -150f), (0, -185f) })
		{
			GameObject box = Go("ItemBox", track, Lane(lane), 1.8f, z);
			box.AddComponent<BoxCollider>().With(c => { c.size = Vector3.one; c.isTrigger = true; });
			box.AddComponent<RandomItemBox>();
			box.layer = ItemLayer;
		}
		// Two obstacle pairs: a rock in lane 1 with a barrier in lane 2 at -45, and a rock in lane
		// 3 with a barrier in lane 2 at -95.
		foreach (var (rock, barrier, z) in new[] { (1, 2, -45f), (3, 2, -95f) })
		{
			GameObject r = Go("Rock", track, Lane(rock), 0.75f, z);
			r.tag = "Obstacle";
			r.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			r.AddComponent<BoxCollider>();
			Trigger("Barrier", track, "Barrier", Lane(barrier), z, 1.75f, 1).AddComponent<Barrier>();
		}
		// A barrier blocks every lane at -130, with wheelie pads at -122 in lanes 1 to 3 only, and
		// the ramp follows from -135 to -145.
		for (int lane = 0; lane < 4; lane++)
		{
			if (lane > 0) Trigger("WheeliePad", track, "Boost", Lane(lane), -122, 1.75f, 1).AddComponent<Boost>().performWheelie = true;
			Trigger("Barrier", track, "Barrier", Lane(lane), -130, 1.75f, 1).AddComponent<Barrier>();
		}
		Trigger("Ramp", track, "Ramp", 0, -140, 8, 10).AddComponent<RampTrigger>();
		for (int i = 0; i < 5; i++)
		{
			GameObject coin = Go("Coin", track, Lane(0), 1.8f, -160 - 2 * i);
			coin.AddComponent<BoxCollider>().With(c => { c.size = new Vector3(0.5f, 0.5f, 0.5f); c.isTrigger = true; });
			coin.AddComponent<CoinObject>();
			coin.layer = ItemLayer;
		}
		LapEnd(level, track);
		// The RC car goes on the level root, not the Track, in lane 1 at z -25, with its private
		// carSpeed set to 10.
		GameObject car = Go("RC Car", level.transform, Lane(1), 0, -25);
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>().With(c => { c.center = new Vector3(0, 0.3f, 0); c.size = new Vector3(0.8f, 0.6f, 1.2f); });
		RCCarControls rc = car.AddComponent<RCCarControls>();
		rc.rcEffect = boom;
		Set(rc, "carSpeed", 10f);
		return level;
	}

	/// <summary>
	/// Lane centres for n = 0 to 3 are -2.625, -0.875, 0.875 and 2.625. Four lanes 1.75 wide fill
	/// the 8-wide track from -3.5 to 3.5.
	/// </summary>
	static float Lane(int n) => -2.625f + 1.75f * n;

	// A trigger box on the ground, 0.8 high (below the riders' item collectors), centred at x and z.
	static GameObject Trigger(string name, Transform parent, string tag, float x, float z, float width, float depth)
	{
		// Centred at 0.4 with a height of 0.8, the box spans y 0 to 0.8.
		GameObject g = Go(name, parent, x, 0.4f, z);
		g.tag = tag;
		g.AddComponent<BoxCollider>().With(c => { c.size = new Vector3(width, 0.8f, depth); c.isTrigger = true; });
		return g;
	}

	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		// The position is set after parenting, so x, y and z are relative to the parent, or to the
		// world when there is none.
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel l = Go(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	static UIButton Button(string name, Transform parent, MonoBehaviour target = null, string method = null)
	{
		UIButton b = Go(name, parent).AddComponent<UIButton>();
		// Wired only when a target is given; the method is looked up by name through the
		// EventDelegate.
		if (target != null) b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	/// <summary>
	/// Runs the setter on the object and returns that same object, so a component can be configured
	/// inside the expression that creates it.
	/// </summary>
	static T With<T>(this T o, System.Action<T> set) { set(o); return o; }
}
