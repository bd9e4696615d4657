// Scene 1 "Title Menu": the NGUI menu panels, store, coins, fame, level select, lobby and settings, plus the store prefabs.
using UnityEngine;
using static Program;
using UserInterfaces;

public static class TitleMenuScene
{
	/// <summary>
	/// Builds the title menu as one object tree under UI Root plus several root objects, then wires
	/// the components together. Public fields are assigned directly and serialized ones through Set
	/// by field name. Buttons reach their handlers through NGUI EventDelegates that name the method
	/// as a string, so each such string has to match a method on its target.
	/// </summary>
	public static void Build()
	{
		Transform ui = Make("UI Root").transform;
		// Only the main panel starts active; the other five are made inactive and handed to the
		// sorter below, whose navigation methods (MainMenuToStore, StoreToMainMenu and the like)
		// the panels' buttons call.
		GameObject mainPanel = Make("Main Menu Panel", ui), storePanel = Make("Store Panel", ui, false), worldPanel = Make("World Select Panel", ui, false),
			levelPanel = Make("Level Select Panel", ui, false), joinPanel = Make("Join Panel", ui, false), roomPanel = Make("Room Panel", ui, false);

		// The blocker starts active as a child of UI Root, with its Loading child inactive; the
		// sorter gets a reference to it.
		GameObject blockerGo = Make("GUI Blocker", ui);
		blockerGo.AddComponent<UISprite>();
		blockerGo.AddComponent<BoxCollider>();
		GUIBlocker blocker = blockerGo.AddComponent<GUIBlocker>();
		blocker.loading = Make("Loading", blockerGo.transform, false);

		MainMenuSorter sorter = Make("Main Menu Sorter").AddComponent<MainMenuSorter>();
		sorter.mainMenuPanel = mainPanel; sorter.storePanel = storePanel; sorter.worldSelectPanel = worldPanel;
		sorter.levelSelectPanel = levelPanel; sorter.joinPanel = joinPanel; sorter.roomPanel = roomPanel; sorter.blocker = blocker;
		// The analytics component shares the sorter's object and is given the sorter itself.
		sorter.gameObject.AddComponent<MainMenuAnalytics>().menuSorter = sorter;

		// Model preview and its cameras.
		ModelPreview preview = Make("Model Preview").AddComponent<ModelPreview>();
		// The rotater is a child of the preview and spins about Y at speed 30; the store's drag
		// area later moves this child, not the preview root.
		SimpleRotate rotater = Make("Rotater", preview.transform).AddComponent<SimpleRotate>();
		rotater.rotation = SimpleRotate.Direction.Y; rotater.speed = 30f;
		Set(preview, "rotater", rotater);
		Camera fullCam = Make("Full Model Camera").AddComponent<Camera>(), hatCam = Make("Hat Model Camera").AddComponent<Camera>();
		// Both cameras are roots; the hat camera starts disabled, and the store GUI receives the
		// two of them further down.
		hatCam.enabled = false;

		// Pop-ups: info, buy more coins, buy more fame.
		InfoDisplayer info = Make("Info Displayer").AddComponent<InfoDisplayer>();
		GameObject infoPanel = Make("Info Panel", info.transform, false);
		infoPanel.AddComponent<Animation>();
		infoPanel.AddComponent<UIPlayAnimation>().clipName = "Info In";
		Set(info, "infoDisplayerObject", infoPanel);
		Set(info, "infoLabel", Add<UILabel>("Info Label", infoPanel.transform));
		// The close button's click calls DismissInfo on the displayer, not on the panel the button
		// sits in.
		Button("Info Close Button", infoPanel.transform, info, "DismissInfo");

		BuyMoreCoins coins = Make("Buy More Coins").AddComponent<BuyMoreCoins>();
		GameObject coinsPanel = Make("Buy More Coins Panel", coins.transform, false);
		string[] tiers = { "Small", "Medium", "Big" };
		UILabel[] amounts = new UILabel[3], prices = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			// Each tier's button calls a handler built from its name, except that Medium is
			// shortened: i = 0 gives OnSmallCoinButtonHit, i = 1 OnMedCoinButtonHit, i = 2
			// OnBigCoinButtonHit. The amount and price labels are children of their button.
			Transform b = Button(tiers[i] + " Coins Button", coinsPanel.transform, coins, "On" + (i == 1 ? "Med" : tiers[i]) + "CoinButtonHit").transform;
			amounts[i] = Add<UILabel>(tiers[i] + " Coins Amount", b);
			prices[i] = Add<UILabel>(tiers[i] + " Coins Price", b);
		}
		Set(coins, "buyMoreCoinsParent", coinsPanel);
		// The amounts, prices and label arrays are parallel by tier index, so index 1 means 12500
		// coins at 4.99 dollars shown on the Medium button's labels; keep them in the same length
		// and order as tiers.
		Set(coins, "coinAmounts", new[] { 2500, 12500, 30000 });
		Set(coins, "coinUSDCost", new[] { 0.99f, 4.99f, 9.99f });
		Set(coins, "coinAmountLabels", amounts);
		Set(coins, "coinUSDLabels", prices);

		BuyMoreFame fame = Make("Buy More Fame").AddComponent<BuyMoreFame>();
		GameObject famePanel = Make("Buy More Fame Panel", fame.transform, false);
		Set(fame, "buyMoreFameParent", famePanel);
		Button("Buy Fame Button", famePanel.transform, fame, "OnBuyMoreFameHit");
		Button("Close Fame Button", famePanel.transform, fame, "ClosePanel");

		// Coins, fame and their displays (the bank label and fame manager outlive the scene, so they are roots).
		Set(Make("Fame Manager").AddComponent<FameManager>(), "fameRespawnDurationInSeconds", 600);
		// The fame manager above is given a respawn time of 600 seconds, ten minutes; the bank
		// object is a root with its coin label as a child.
		GameObject bank = Make("Bank GUI");
		bank.AddComponent<BankGUI>().coinLabel = Add<UILabel>("Coin Label", bank.transform);
		FameGUI fameGui = Make("Fame GUI", ui).AddComponent<FameGUI>();
		fameGui.fameBars = new UISprite[5];
		// Five star sprites, named Fame Star 1 to 5 but stored at indices 0 to 4, are children of
		// the fame GUI, which sits under UI Root.
		for (int i = 0; i < 5; i++) fameGui.fameBars[i] = Add<UISprite>("Fame Star " + (i + 1), fameGui.transform);
		fameGui.timeLabel = Add<UILabel>("Fame Timer", fameGui.transform);

		// Main menu.
		Transform main = mainPanel.transform;
		// Both play buttons call MainMenuToCharSelect; they differ only in their SinglMultiButton,
		// whose isSingleButton is left at its default here and set to false on the multiplayer
		// one.
		Button("Single Player Button", main, sorter, "MainMenuToCharSelect").gameObject.AddComponent<SinglMultiButton>();
		Set(Button("Multiplayer Button", main, sorter, "MainMenuToCharSelect").gameObject.AddComponent<SinglMultiButton>(), "isSingleButton", false);
		UIButton storeButton = Button("Store Button", main, sorter, "MainMenuToStore");
		// The sorter gets an event listener on the store button's own object, alongside the button
		// that already calls MainMenuToStore.
		sorter.storeNavButton = storeButton.gameObject.AddComponent<UIEventListener>();
		UIToggle sound = Make("Sound Toggle", main).AddComponent<UIToggle>();
		Settings settings = sound.gameObject.AddComponent<Settings>();
		settings.toggle = sound;
		// The settings component has its toggle set before the toggle's onChange is wired to
		// UpdateToggle on it.
		sound.onChange.Add(new EventDelegate(settings, "UpdateToggle"));
		Make("Fullscreen Button", main).AddComponent<FullscreenToggle>();
		URLTracker more = Make("More Games Button", main).AddComponent<URLTracker>();
		// The link is given in parts: a start, an end and the game name, plus the y8 flag.
		more.URLStart = "http://www.y8.com/?utm_source="; more.URLEnd = "&utm_medium=g_moregames&utm_campaign="; more.GameName = "pop_a_wheelie"; more.y8 = true;
		more.label = Make("More Games Label", more.transform, false);
		more.label.AddComponent<UILabel>().text = "More Games";
		more.buttonScript = more.gameObject.AddComponent<UIButton>();
		more.scaler = more.gameObject.AddComponent<UIButtonScale>();
		// The chained assignment disables both the button and its scale effect, which start off
		// along with the inactive More Games label.
		more.buttonScript.enabled = more.scaler.enabled = false;
		Make("Facebook Button", main).AddComponent<OpenURL>().url = "https://www.facebook.com/";
		Make("Desert Button", main).AddComponent<LoadScene>().scene = 3;
		AchievementsButton achievements = Make("Achievements Button", main).AddComponent<AchievementsButton>();
		achievements.message = Make("Achievements Hint", achievements.transform, false);
		Make("Blocker Button", main).AddComponent<BlockerToggle>();
		UILabel tip = Add<UILabel>("Tip Label", main);
		tip.gameObject.AddComponent<RandomTip>().Tips = new[] { "Hold a flip to land it clean!", "Hats give perks in the race.", "Stomp riders beside you to bail them." };
		UITexture tutorial = Add<UITexture>("Tutorial Picture", main);
		// The selector and the texture it is given share one object.
		Set(tutorial.gameObject.AddComponent<TutorialSelector>(), "_texture", tutorial);
		GameObject logoParent = Make("Logo Parent", main);
		LogoAnimator logo = logoParent.AddComponent<LogoAnimator>();
		logoParent.AddComponent<AudioSource>().clip = new AudioClip("Logo Whoosh");
		// The logo sprite sits at y = 200 under its parent, while the start transform, a separate
		// child of the main panel, sits at y = 1000. The animator gets both, with a 0.5 delay, a
		// duration of 1 and two shakes of amount 5 over 0.3.
		logo.sprite = Make("Logo", logoParent.transform);
		logo.sprite.AddComponent<UISprite>().spriteName = "Logo";
		logo.sprite.transform.position = new Vector3(0f, 200f, 0f);
		logo.parentGO = logoParent;
		logo.startTransform = Make("Logo Start", main).transform;
		logo.startTransform.position = new Vector3(0f, 1000f, 0f);
		logo.delay = 0.5f; logo.animationDuration = 1f;
		logo.logoShake = true; logo.shakeAmount = 5f; logo.shakeDuration = 0.3f; logo.numberOfShakes = 2;
		sorter.logoAnimator = logo;
		// The reminder is a child of UI Root, not of the main panel, so deactivating the main
		// panel leaves it active.
		LoginReminder reminder = Make("Login Reminder", ui).AddComponent<LoginReminder>();
		reminder.gameObject.AddComponent<Animation>();
		reminder.anim = reminder.gameObject.AddComponent<UIPlayAnimation>();
		reminder.messageLabel = Add<UILabel>("Reminder Label", reminder.transform);
		reminder.message = "Sign in with id.net to keep your coins and hats!";

		// Store and character select.
		Transform store = storePanel.transform;
		// The store GUI and its StoreGUICatch share a root object; the Chars and Hats buttons call
		// the catch, while the back button calls the sorter.
		StoreGUI storeGui = Make("Store GUI").AddComponent<StoreGUI>();
		StoreGUICatch storeCatch = storeGui.gameObject.AddComponent<StoreGUICatch>();
		storeCatch.mmSorter = sorter;
		sorter.storeGUI = storeGui;
		Button("Chars Button", store, storeCatch, "OnCharsButtonHit");
		Button("Hats Button", store, storeCatch, "OnHatsButtonHit");
		Button("Store Back Button", store, sorter, "StoreToMainMenu");
		GameObject confirm = Make("Confirm Button", store);
		GameObject errorObj = Make("Error", store);
		errorObj.AddComponent<Animator>();
		// The stats overlay object starts inactive, but its StatsOverlay component lives on the
		// store GUI's object and only gets the overlay as a field.
		GameObject stats = Make("Stats Overlay", store, false);
		StatsOverlay overlay = storeGui.gameObject.AddComponent<StatsOverlay>();
		UILabel[] statLabels = new UILabel[6];
		UISlider[] sliders = new UISlider[6];
		// There are six stat rows: label i, slider i and maximum i (10 for each) belong together,
		// so the three arrays have to keep one length and order.
		for (int i = 0; i < 6; i++)
		{
			statLabels[i] = Add<UILabel>("Stat Label " + i, stats.transform);
			sliders[i] = Add<UISlider>("Stat Slider " + i, stats.transform);
		}
		Set(overlay, "statsOverlay", stats);
		Set(overlay, "statLabels", statLabels);
		// The sliders are stored in the field named statValueLabels.
		Set(overlay, "statValueLabels", sliders);
		Set(overlay, "MaximumStatValue", new[] { 10f, 10f, 10f, 10f, 10f, 10f });
		Set(storeGui, "characterName", Add<UILabel>("Character Name", store));
		Set(storeGui, "coinCostsLabel", Add<UILabel>("Coin Cost", store));
		Set(storeGui, "modelPreviewPosition", preview.gameObject);
		Set(storeGui, "storeGrid", Add<UIGrid>("Store Grid", store));
		Set(storeGui, "scrollBar", Add<UIScrollBar>("Store Scroll Bar", store));
		// The store's coin button opens the coin pop-up by calling ShowBuyMoreCoinsPrompt on the
		// BuyMoreCoins object built above.
		Set(storeGui, "iapCoinsButton", Button("Coins Button", store, coins, "ShowBuyMoreCoinsPrompt"));
		Set(storeGui, "confirmSprite", confirm.AddComponent<UISprite>());
		Set(storeGui, "confirmButtonListener", confirm.AddComponent<UIEventListener>());
		Set(storeGui, "infoDisplayer", info);
		Set(storeGui, "buyMoreCoins", coins);
		Set(storeGui, "errorObj", errorObj);
		Set(storeGui, "modelPreview", preview);
		Set(storeGui, "statsOverlay", overlay);
		Set(storeGui, "fullModelCam", fullCam);
		Set(storeGui, "hatModelCam", hatCam);
		// The drag area carries both the listener and the mover; the mover receives the rotater's
		// object to turn, with sensitivity 0.5.
		GameObject drag = Make("Drag Area", store);
		UIEventListener dragListener = drag.AddComponent<UIEventListener>();
		ModelPreviewMover mover = drag.AddComponent<ModelPreviewMover>();
		Set(mover, "modelPreview", rotater.gameObject);
		Set(mover, "sensitivity", 0.5f);
		Set(mover, "uiListener", dragListener);

		// World and level select.
		LevelSelectGUI levels = levelPanel.AddComponent<LevelSelectGUI>();
		// LevelSelectGUI sits on the level panel, yet the world panel's three world buttons call
		// it directly.
		Button("Vegas Button", worldPanel.transform, levels, "LoadVegasLevels");
		Button("Japan Button", worldPanel.transform, levels, "LoadJapanLevels");
		Button("Hawaii Button", worldPanel.transform, levels, "LoadHawaiiLevels");
		Button("World Back Button", worldPanel.transform, sorter, "WorldSelectToJoin");
		UIScrollView scroll = Add<UIScrollView>("Level Scroll View", levelPanel.transform);
		// The Templates parent is inactive, so the slide template stays inactive in the hierarchy
		// even though it is active itself; LevelSelectGUI receives it as slideTemplate.
		LevelSelectSlide slide = Make("Level Slide", Make("Templates", levelPanel.transform, false).transform).AddComponent<LevelSelectSlide>();
		slide.levelPreivewSprite = slide.gameObject.AddComponent<UISprite>();
		slide.button = slide.gameObject.AddComponent<UIButton>();
		slide.gameObject.AddComponent<UIPlaySound>();
		slide.dragScrollView = slide.gameObject.AddComponent<UIDragScrollView>();
		slide.trackNumber = Add<UILabel>("Track Number", slide.transform);
		slide.comingSoonOverlay = Make("Coming Soon", slide.transform, false).AddComponent<UISprite>();
		Set(levels, "levelSelectScrollView", scroll);
		Set(levels, "levelSelectGrid", Add<UIGrid>("Level Grid", scroll.transform));
		Set(levels, "slideTemplate", slide);
		Set(levels, "worldLabel", Add<UILabel>("World Label", levelPanel.transform));
		Set(levels, "mainMenuSorter", sorter);
		Set(levels, "modelPreview", preview);
		Set(levels, "regularColor", Color.white);
		// These set four tints: regular white, onHover 0.9 grey, onSelect 0.8 grey and selected a
		// light green.
		Set(levels, "onHoverColor", new Color(0.9f, 0.9f, 0.9f, 1f));
		Set(levels, "onSelectColor", new Color(0.8f, 0.8f, 0.8f, 1f));
		Set(levels, "selectedColor", new Color(0.5f, 1f, 0.5f, 1f));
		Button("Go Race Button", levelPanel.transform, levels, "OnGoRaceClicked");
		Button("Level Back Button", levelPanel.transform, sorter, "LevelSelectToWorldSelect");

		// Join and room list.
		Button("Join Button", joinPanel.transform, sorter, "LoadRoomList");
		// Join loads the room list, Host goes to world select and Back goes to character select,
		// all through the sorter.
		Button("Host Button", joinPanel.transform, sorter, "JoinGameToWorldSelect");
		Button("Join Back Button", joinPanel.transform, sorter, "JoinGameToCharSelect");
		LobbyMenu lobby = roomPanel.AddComponent<LobbyMenu>();
		lobby.buttonPos = Make("Room Button Pos", Make("Room List", roomPanel.transform).transform).transform;
		// The room list starts at buttonPos, under Room List, with buttonHeight 60 and maxRooms 6.
		lobby.buttonHeight = 60; lobby.maxRooms = 6;
		lobby.highlightColor = new Color(1f, 0.92f, 0.016f, 1f);
		lobby.joinPanel = joinPanel; lobby.store = storeGui; lobby.preview = preview;
		GameObject template = Make("Room Button", roomPanel.transform, false);
		UISprite roomSprite = template.AddComponent<UISprite>();
		lobbyButton labels = template.AddComponent<lobbyButton>();
		labels.hostName = Add<UILabel>("Host Label", template.transform);
		labels.players = Add<UILabel>("Players Label", template.transform);
		labels.level = Add<UILabel>("Level Label", template.transform);
		// The room button template is inactive; its click calls RoomClick with two arguments, the
		// template object and its sprite.
		Button(template, lobby, "RoomClick", template, roomSprite);
		lobby.buttonTemplate = template;
		lobby.goButton = Make("Go Button", roomPanel.transform);
		lobby.backButton = Make("Room Back Button", roomPanel.transform);
		// Go and back both call OnClick on the lobby, each passing its own object as the only
		// argument, which is how the two calls can be told apart.
		Button(lobby.goButton, lobby, "OnClick", lobby.goButton);
		Button(lobby.backButton, lobby, "OnClick", lobby.backButton);
		Make("Quit Button", roomPanel.transform).AddComponent<QuitButton>();
	}

	/// <summary>
	/// Builds and registers the store prefabs under StoreChars: the store item at StoreChars/Store
	/// Item, four character models by name, and six hats at StoreChars/Hats/ plus the name, e.g.
	/// StoreChars/Hats/Shark Hat.
	/// </summary>
	public static void Prefabs()
	{
		GameObject item = Make("Store Item");
		StoreItemGUI gui = item.AddComponent<StoreItemGUI>();
		gui.backgroundSprite = item.AddComponent<UISprite>();
		gui.mainButton = item.AddComponent<UIButton>();
		item.AddComponent<UIEventListener>();
		gui.charPreview = Add<UISprite>("Preview", item.transform);
		gui.lockedSprite = Add<UISprite>("Locked", item.transform);
		// The locked sprite's component is disabled while its object stays active, whereas the
		// info button's whole object starts inactive.
		gui.lockedSprite.enabled = false;
		GameObject infoButton = Make("Info Button", item.transform, false);
		gui.infoButton = infoButton.AddComponent<UIButton>();
		infoButton.AddComponent<UIEventListener>();
		Host.RegisterPrefab("StoreChars/Store Item", item);
		foreach (string name in new[] { "Rick", "Yami", "El Volcan", "Tough Guy" })
		{
			GameObject model = Make(name);
			// Each character model gets a Hat Joint child holding a Wig child, the only content of
			// these model prefabs.
			HatJoint joint = Make("Hat Joint", model.transform).AddComponent<HatJoint>();
			joint.wig = Make("Wig", joint.transform);
			Host.RegisterPrefab("StoreChars/" + name, model);
		}
		Hat<CowboyHat>("Cowboy Hat"); Hat<RomanHat>("Roman Hat"); Hat<TurnipHat>("Turnip Hat");
		Hat<FrankensteinHat>("Frankenstein Hat"); Hat<RussianHat>("Russian Hat"); Hat<SharkHat>("Shark Hat");
	}

	/// <summary>
	/// Registers a hat prefab: an object of the given name carrying a T component, at
	/// StoreChars/Hats/ plus the name.
	/// </summary>
	static void Hat<T>(string name) where T : Hat
	{
		GameObject hat = Make(name);
		hat.AddComponent<T>();
		Host.RegisterPrefab("StoreChars/Hats/" + name, hat);
	}

	/// <summary>
	/// Creates a named object; a null parent leaves it a root, and active false deactivates it
	/// after it is parented.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Creates a named child of parent and returns the new T component on it.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

	// A button whose click calls target.method (with the given arguments, as NGUI's inspector wires it).
	static UIButton Button(string name, Transform parent, MonoBehaviour target, string method) => Button(Make(name, parent), target, method);
	/// <summary>
	/// Adds a UIButton to go and appends a delegate to target.method to its onClick. Each extra
	/// argument, in order, becomes one EventDelegate parameter; with none, the parameters are left
	/// as the delegate made them.
	/// </summary>
	static UIButton Button(GameObject go, MonoBehaviour target, string method, params Object[] args)
	{
		UIButton b = go.AddComponent<UIButton>();
		EventDelegate d = new EventDelegate(target, method);
		if (args.Length > 0) d.parameters = System.Array.ConvertAll(args, a => new EventDelegate.Parameter(a));
		b.onClick.Add(d);
		return b;
	}

	// Sets a serialized (often private) field, as the inspector does.
}
