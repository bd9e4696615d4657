// Scene 3 "Desert": the OnGUI prototype (MainGUI pages, Spawner, Photon match) with the stage selection and main menu controller.
using UnityEngine;
using static Program;
using UserInterfaces;

public static class DesertScene
{
	public static void Build()
	{
		MainGUI gui = Make("MainGUI").AddComponent<MainGUI>();
		gui.buttonType1 = new GUISkin { name = "buttonType1" };
		gui.settingsButton = new GUISkin { name = "settingsButton" };
		gui.faceBookButton = new GUISkin { name = "faceBookButton" };
		gui.emptySkin = new GUISkin { name = "emptySkin" };
		gui.trophyLabel = new Texture2D(64, 64) { name = "trophy" };

		Make("Start Count Down").AddComponent<UILabel>();
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		foreach (string light in new[] { "RED", "YELLOW", "GREEN" }) Make(light, cam).AddComponent<Renderer>();
		StartingLine line = cam.AddComponent<StartingLine>();
		line.startTimer = 3f;
		Set(line, "diffuse", new Material { name = "diffuse" });
		Set(line, "emmisive", new Material { name = "emmisive" });

		Spawner spawner = Make("Spawner").AddComponent<Spawner>();
		spawner.playerPrefab = Resources.Load<GameObject>("Player Bike");
		spawner.networkPlayerPrefab = Resources.Load<GameObject>("Network Bike");
		Set(spawner, "AIPrefabs", new[] { Resources.Load<GameObject>("AI Bike") });
		// A restart reloads this scene with the race page still up: the race spawns at once.
		if (GuiInfo.getPage() == GuiInfo.EGuiPage.InGame) Make("SpawnOnLoad").AddComponent<SpawnOnLoad>();
		Make("PhotonMultiplayerInstantiator").AddComponent<PhotonMultiplayerInstantiator>().prefab = Resources.Load<GameObject>("PhotonMultiplayer");

		GameObject grid = Make("UI Grid", Make("Stage Scroll View"));
		grid.AddComponent<UICenterOnChild>();
		string[] stages = { "Desert", "Mountain", "Beach" };
		UIButton[] buttons = new UIButton[stages.Length];
		for (int i = 0; i < stages.Length; i++)
		{
			GameObject stage = Make(stages[i], grid);
			stage.transform.localPosition = new Vector3(300f * i, 0f, 0f);
			stage.AddComponent<BoxCollider>();
			buttons[i] = stage.AddComponent<UIButton>();
		}
		Set(Make("StageSelectionManager").AddComponent<StageSelectionManager>(), "_stages", buttons);

		GameObject main = Make("MainMenu"), settings = Make("SettingsMenu");
		Make("Settings", Make("Buttons", main)).AddComponent<UIButton>();
		Make("Exit", settings).AddComponent<UIPlayAnimation>();
		settings.SetActive(false);
		MainMenuController menus = Make("MainMenuController").AddComponent<MainMenuController>();
		Set(menus, "_mainMenu", main);
		Set(menus, "_settingsMenu", settings);
	}

	public static void Prefabs()
	{
		GameObject pm = new GameObject("PhotonMultiplayer");
		pm.AddComponent<PhotonView>();
		pm.AddComponent<PhotonMultiplayer>();
		Host.RegisterPrefab("PhotonMultiplayer", pm);
		// Plain racers: the race's riders need its Client, lanes and HUD, and a Photon owner (NetworkPlayer.Start).
		foreach (string bike in new[] { "Player Bike", "Network Bike", "AI Bike" }) Host.RegisterPrefab(bike, new GameObject(bike));
	}

	// Sets a private [SerializeField] as the inspector does.
}
