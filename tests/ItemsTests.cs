/*
 * Drives the race scene's items level as a guest: items from boxes and buttons, AI riders' lane
 * choices, RC cars, caltrops, lightning, the bomb and hat perks. Ride starts each race and parks
 * the AI riders. Place fixes a rider in a lane with physics turned off, so the tests set positions
 * directly, let Host frames or waits run, and then read state through reflection on private
 * fields.
 */
using System.Linq;
using System.Reflection;
using Items;
using UnityEngine;
using Xunit;

// Items, hats, AI riders and RC cars in the race scene's items level (level 1), as a guest reaches it from Go race.
public class ItemsTests : SceneTest
{
	/// <summary>
	/// Private instance fields, read and written by reflection.
	/// </summary>
	const BindingFlags F = BindingFlags.Instance | BindingFlags.NonPublic;
	static object Get(object t, string f) => t.GetType().GetField(f, F).GetValue(t);
	static float X(int lane) => LaneController.Instance.GetOffsetFromtLane(lane);
	static TiltControls Rick => TiltControls.MainPlayer;
	static TiltControls Ai(int id) => Object.FindObjectsOfType<TiltControls>().First(r => r.RacerID == id);
	static Item Item<T>() => ItemManager.Instance.ItemList.First(i => i is T);
	static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

	// The race on the items level, started and past the countdown, the AI riders held still in their lanes at z -370.
	static void Ride(int hat = 499)
	{
		// A fixed seed keeps item rolls and AI choices the same on every run.
		Random.seed = 7;
		PlayerPrefs.SetInt("Level To Load", 1);
		Guest("MainDesert").UO.CurrentHat = hat;
		CharSetupTracker.Instance.LoadKeys();
		Host.Frames(4);
		GameObject.Find("btnStart").SendMessage("OnClick");
		// The 3.6 s wait takes the race past its countdown before the riders are placed.
		Host.Wait(3.6f);
		for (int i = 1; i < 4; i++) Place(Ai(i), i, -370);
	}

	static void Place(TiltControls r, int lane, float z)
	{
		// A kinematic frame stops physics from moving the rider away from the place set below.
		r.frame.isKinematic = true;
		// Clearing switchingLanes keeps an unfinished lane change from overriding the lane set
		// next.
		typeof(TiltControls).GetField("switchingLanes", F).SetValue(r, false);
		r.Lane = lane;
		r.transform.position = new Vector3(X(lane), 0, z);
	}

	static void Use(TiltControls r, Item item)
	{
		r.assignItem(item);
		// The X key is held for one frame and then released.
		Input.PressKey(KeyCode.X);
		Host.Frames(1);
		Input.ReleaseKey(KeyCode.X);
	}

	static GameObject Block(int lane, float z)
	{
		// Tagged Obstacle and raised to y 0.75, so the riders and cars ahead of it can see it.
		GameObject g = new GameObject("Block") { tag = "Obstacle" };
		g.transform.position = new Vector3(X(lane), 0.75f, z);
		return g.AddComponent<BoxCollider>().gameObject;
	}

	static RCCarControls Car(int lane, float z)
	{
		RCCarControls car = null;
		Host.Build(() =>
		{
			GameObject g = new GameObject("Car");
			g.transform.position = new Vector3(X(lane), 0, z);
			g.AddComponent<Rigidbody>();
			g.AddComponent<BoxCollider>();
			car = g.AddComponent<RCCarControls>();
			car.rcEffect = Resources.Load<GameObject>("Effects/Explosion").transform;
			// carSpeed is set to 10 through reflection.
			typeof(RCCarControls).GetField("carSpeed", F).SetValue(car, 10f);
		});
		return car;
	}

	[Fact]
	public void ABoxGivesAnItemShownOnTheButtonWhichUsesItAndCoinsCount()
	{
		Ride();
		Host.Wait(1f);
		// Riding through z -55 in this lane collects an item box, and the item's button sprite
		// shows on both the button and its label.
		Rick.transform.position = new Vector3(-2.625f, 0, -55);
		Host.Wait(0.4f);
		string sprite = ((Item)Get(Rick, "currentItem"))._ButtonSpriteName;
		UILabel label = GameObject.Find("ItemLabel").GetComponent<UILabel>();
		Assert.Equal((sprite, sprite + " Down"), (InGamePanel.Instance.itemButton.spriteName, label.text));
		// Clicking the button uses the item, which clears both the held item and the label.
		GameObject.Find("ItemButton").SendMessage("OnClick");
		Host.Frames(1);
		Assert.Equal((null, ""), (Get(Rick, "currentItem"), label.text));

		Rick.transform.position = new Vector3(-2.625f, 0, -158);
		Host.Wait(0.6f);
		// Riding through z -158 should bring the coin count to 5.
		Assert.Equal("5", InGamePanel.Instance.coins.text);
	}

	// A tap on the button comes as the mouse with NGUI's press, release and click; a tap elsewhere as the mouse alone.
	[Fact]
	public void ATapOnTheButtonUsesTheItemOnceAndATapElsewhereUsesItOnAFrameWithoutAPhysicsStep()
	{
		Ride();
		GameObject button = GameObject.Find("ItemButton");
		Input.mousePosition = new Vector3(600, 40, 0);
		string log = Logged(() =>
		{
			Rick.assignItem(Item<TrainingWheels>());
			Input.PressMouseButton(0);
			button.SendMessage("OnPress", true);
			Host.Frames(1);
			Input.ReleaseMouseButton(0);
			button.SendMessage("OnPress", false);
			button.SendMessage("OnClick");
			Host.Frames(1);
		});
		// The press, release and click reach the button, yet the item is used only once, so
		// exactly one "button press" line is logged.
		Assert.Single(log.Split('\n'), l => l.Contains("button press"));

		Time.fixedDeltaTime = 0.04f; // a physics step every other frame
		Rick.assignItem(Item<TrainingWheels>());
		Input.mousePosition = new Vector3(300, 300, 0);
		Input.PressMouseButton(0);
		Host.Frames(1);
		Input.ReleaseMouseButton(0);
		Host.Frames(1);
		Assert.Null(Get(Rick, "currentItem"));
	}

	[Fact]
	public void AiRidersLeaveABlockedLaneForAFreeOneKnockRidersAndHoldTheirNoseUpOverRamps()
	{
		Ride();
		TiltControls ai = Ai(1);
		Place(Rick, 0, -350);
		// Each tuple gives the start lane, the blocked lanes as digits and the expected lane. For
		// example, with 0 and 1 blocked an AI in lane 0 must move to 2. Each case runs three
		// times, and the blocks stand 4 units ahead of the AI.
		foreach (var (lane, blocked, to) in new[] { (0, "0", 1), (0, "01", 2), (3, "3", 2), (3, "32", 1), (1, "12", 0), (2, "12", 3), (1, "01", 2), (2, "23", 1) })
			for (int n = 0; n < 3; n++)
			{
				Place(ai, lane, -170);
				GameObject[] blocks = blocked.Select(c => Block(c - '0', -166)).ToArray();
				Host.Wait(0.12f);
				Assert.Equal(to, ai.Lane);
				foreach (GameObject b in blocks) Object.Destroy(b);
				// The pause after removing the blocks lets the AI settle before it is placed
				// again.
				Host.Wait(0.3f);
			}

		Place(ai, 1, -170);
		Place(Rick, 2, -170);
		// With Rick beside it in lane 2, the AI is expected to switch into that lane within 4 s.
		for (int i = 0; i < 40 && ai.Lane == 1; i++) Host.Wait(0.1f);
		Assert.Equal(2, ai.Lane);

		Place(ai, 1, -140);
		ai.transform.position += Vector3.up * 5;
		// Raised 5 units with a 330 degree pitch, the AI is in the air, and its pitch must stay
		// between 322 and 329.
		ai.transform.eulerAngles = new Vector3(330, 180, 0);
		Host.Wait(0.12f);
		Assert.Equal(TiltControls.AIR, ai.LandingState);
		Assert.InRange(ai.transform.eulerAngles.x, 322f, 329f);
	}

	[Fact]
	public void AnObstacleOffTheLanesLeavesAiRidersAndRcCarsSteering()
	{
		Ride();
		TiltControls ai = Ai(1);
		Place(Rick, 0, -250);
		Place(ai, 3, -170);
		RCCarControls car = Car(3, -350);
		foreach (float z in new[] { -166f, -346f })
		{
			Block(3, z);
			// Each pair is a block in lane 3 plus a second shifted 1.5 to the right. Both the AI
			// and the car must still leave lane 3 for lane 2.
			Block(3, z).transform.position += Vector3.right * 1.5f;
		}
		Host.Wait(0.12f);
		Assert.Equal((2, 2), (ai.Lane, (int)Get(car, "lane")));
	}

	[Fact]
	public void CaltropsLayARowPerLapLightningBailsTheOthersAiUseTheirItemsButLightningAtOnce()
	{
		Ride();
		Place(Rick, 0, -64);
		Use(Rick, Item<Caltrop>());
		// Caltrops are laid in two rows, at z -262 and -62, with eight objects in all.
		Assert.Equal(new[] { -262, -62 }, Object.FindObjectsOfType<CaltropObject>().Select(c => (int)c.transform.position.z).Distinct().OrderBy(z => z));
		Assert.Equal(8, Count("Caltrop_Object(Clone)"));
		Place(Ai(1), 1, -62);
		Host.Frames(2);
		Assert.Equal(TiltControls.BAIL, Ai(1).BailState);
		// Hitting a caltrop bails the AI, removes one caltrop and spawns one explosion.
		Assert.Equal((7, 1), (Count("Caltrop_Object(Clone)"), Count("Explosion(Clone)")));

		Ai(2).assignItem(Item<TrainingWheels>());
		Ai(3).assignItem(Item<Lightning>());
		// An AI given training wheels uses them at once, while an AI given lightning keeps it.
		Assert.Null(Get(Ai(2), "currentItem"));
		Assert.Same(Item<Lightning>(), Get(Ai(3), "currentItem"));
		int rpcs = PhotonNetwork.rpcs;
		Use(Rick, Item<Lightning>());
		Assert.True(GameObject.Find("Lightning Flash").GetComponent<GUITexture>().enabled);
		// Lightning shows the flash and sends one RPC. It bails every other rider but its user.
		Assert.Equal(rpcs + 1, PhotonNetwork.rpcs);
		Assert.Equal((TiltControls.NOBAIL, TiltControls.BAIL), (Rick.BailState, Ai(3).BailState));
		// AI 2 survives the lightning but its training wheels are gone, so the barrier hit that
		// follows bails it.
		Assert.Equal((TiltControls.NOBAIL, false), (Ai(2).BailState, Ai(2).transform.Find("TrainingWheels").gameObject.activeSelf));
		Ai(2).hitBarrier(false);
		Assert.Equal(TiltControls.BAIL, Ai(2).BailState);
	}

	[Fact]
	public void TheRcCarAndTheBombRunAheadOfTheirUserAndBailWhomTheyHit()
	{
		Ride();
		Place(Rick, 0, -64);
		Place(Ai(1), 2, -74);
		Place(Ai(2), 0, -80);
		Use(Rick, Item<RCCarItem>());
		NewRCCar car = Object.FindObjectOfType<NewRCCar>();
		Host.Frames(2);
		// Two frames after launch the car runs at x 0.875 on the ground, just ahead of Rick.
		Assert.Equal((0.875f, 0f), (car.transform.position.x, car.transform.position.y));
		Assert.InRange(car.transform.position.z, -69f, -67f);
		Host.Wait(0.3f);
		// Within 0.3 s the car hits AI 1, bailing it, and is destroyed with one explosion.
		Assert.Equal((TiltControls.BAIL, null, 1), (Ai(1).BailState, Object.FindObjectOfType<NewRCCar>(), Count("Explosion(Clone)")));

		Use(Rick, Item<RollingBomb>());
		Assert.True(Object.FindObjectOfType<BombObject>().enabled);
		Host.Wait(0.5f);
		// The bomb bails AI 2 and is gone within 0.5 s, while Rick is not bailed.
		Assert.Equal((TiltControls.BAIL, null, TiltControls.NOBAIL), (Ai(2).BailState, Object.FindObjectOfType<BombObject>(), Rick.BailState));
	}

	[Fact]
	public void AnRcCarStepsALaneATickToItsTargetBailsItAndSelfDestructsOncePast()
	{
		Ride();
		Place(Rick, 2, -150);
		RCCarControls car = Car(0, -138), past = Car(3, -160);
		car.TargetBike = Rick;
		past.TargetBike = Rick;
		Host.Wait(0.05f);
		// The car starts in lane 0 and moves one lane per tick toward Rick's lane 2.
		Assert.Equal(1, Get(car, "lane"));
		Host.Wait(0.1f);
		Assert.Equal(2, Get(car, "lane"));
		Host.Wait(1.2f);
		Assert.Equal(TiltControls.BAIL, Rick.BailState);
		// Unity's bool conversion is false for the car once it is destroyed after bailing Rick.
		Assert.False(car);
		Host.Wait(3.5f);
		// The car placed past its target still exists after 4.75 s and is gone 0.3 s later.
		Assert.True(past);
		Host.Wait(0.3f);
		Assert.False(past);
	}

	[Fact]
	public void AnRcCarForgetsTheLanesItSawBlockedOnceTheyAreClear()
	{
		Ride();
		RCCarControls car = Car(1, -350);
		// All four lanes are blocked, then cleared. The car's lane must then stay steady, so the
		// blocked lanes it saw are no longer counted.
		GameObject[] blocks = Enumerable.Range(0, 4).Select(l => Block(l, -346)).ToArray();
		Host.Wait(0.15f);
		foreach (GameObject b in blocks) Object.Destroy(b);
		Host.Wait(0.3f);
		object lane = Get(car, "lane");
		Host.Wait(0.5f);
		Assert.Equal(lane, Get(car, "lane"));
	}

	[Fact]
	public void ACollectorInATriggerThatIsNoItemRaisesNothing()
	{
		Ride();
		// The AI's collector is moved into a trigger that holds no item, and two frames must log
		// no exception.
		Ai(1).GetComponentInChildren<ItemCollector>().transform.position = new Vector3(X(0), 0.4f, -140);
		Assert.DoesNotContain("Exception", Logged(() => Host.Frames(2)));
	}

	[Theory]
	[InlineData(500)]
	[InlineData(504)]
	public void TheEquippedHatsPerkAppliesToTheMainRiderInTheRace(int hat)
	{
		Ride(hat);
		// Hat 500 raises acceleration to 1900 from 1750, and hat 504 gives Rick an item at the
		// start.
		Assert.Equal(hat == 500 ? 1900f : 1750f, Rick.CharStats.speedAcceleration);
		Assert.Equal(hat == 504, Get(Rick, "currentItem") != null);
		Assert.True(Rick.frame.velocity.z < 0);
	}

	[Fact]
	public void HatPerksRaiseTheMainRidersStatsOrGiveItAnItemAndAiRidersWearNoHumanOnlyHat()
	{
		Ride();
		// Hats worn by riders other than Rick, taken from the children of their hat joints.
		var worn = Object.FindObjectsOfType<HatJoint>().Where(j => Rick != j.GetComponentInParent<TiltControls>()).SelectMany(j => j.transform.Cast<Transform>());
		Assert.NotEmpty(worn);
		Assert.Empty(worn.Select(t => t.name).Intersect(Store.Instance.GetHats().Where(h => h.humanOnly).Select(h => h.modelPrefab + "(Clone)")));

		Place(Rick, 0, -170);
		BikeStats s = Rick.CharStats;
		var (acc, fwd, back, land) = (s.speedAcceleration, s.flipSpeedForward, s.flipSpeedBackward, s.goodAngleLandingWindow);
		GameObject hats = new GameObject();
		foreach (Hat hat in new Hat[] { hats.AddComponent<CowboyHat>(), hats.AddComponent<RomanHat>(), hats.AddComponent<TurnipHat>() }) hat.HatPerk();
		// The three stat hats together add 150 to acceleration, 40 to each flip speed and 2 to the
		// landing window.
		Assert.Equal((acc + 150, fwd + 40, back + 40, land + 2), (s.speedAcceleration, s.flipSpeedForward, s.flipSpeedBackward, s.goodAngleLandingWindow));
		foreach (var (hat, item) in new (Hat, int)[] { (hats.AddComponent<RussianHat>(), 0), (hats.AddComponent<SharkHat>(), 3), (hats.AddComponent<FrankensteinHat>(), 1) })
		{
			hat.HatPerk();
			Assert.Equal(ItemManager.Instance.ItemList[item]._ButtonSpriteName, InGamePanel.Instance.itemButton.spriteName);
			// Using the item after each check clears it, so the next hat's item can be assigned.
			Rick.processInput(TiltControls.ITEM);
		}
	}
}
