// Scene 0 "Login": IDManager, sign-in buttons, player name window, GUI blocker, analytics.
using UnityEngine;
using static Program;

/// <summary>
/// Builds the sign-in scene around one IDManager, shared by reference with the guest and login
/// buttons, the clean-up initializer and the profile viewer. The ID manager is told to load the
/// title menu next and gets the achievement list. A GUI blocker with a loading child, a player name
/// window that starts hidden, and an analytics object are built alongside it. The name window's
/// demo mode comes from the environment rather than from a fixed value.
/// </summary>
public static class LoginScene
{
	/// <summary>
	/// Display names only; the matching keys are derived from them when the scene is built.
	/// </summary>
	static readonly string[] achievements = { "VIP", "First Place", "Lose the training wheels", "Wheelie Legend",
		"Landing Pro", "Landing God", "Flip Pro", "Flip God", "Pain Filled", "Zeus", "Riding in style",
		"Unlock Character", "Unlock FrankenHat", "Unlock Tough Guy" };

	public static void Build()
	{
		IDManager id = new GameObject("IDManager").AddComponent<IDManager>();
		id.appID = "motocross-racer";
		Set(id, "firstLevelToLoad", "Title Menu");
		// Each key is the lower-cased name with spaces turned into hyphens, e.g. "First Place"
		// becomes "first-place" and "VIP" becomes "vip"; other characters are kept as they are.
		foreach (string a in achievements)
			id.AchievementList.Add(new IDManager.AchievementObject { name = a, key = a.ToLower().Replace(' ', '-') });

		GameObject blocker = new GameObject("GUIBlocker");
		blocker.AddComponent<UISprite>();
		blocker.AddComponent<BoxCollider>();
		blocker.AddComponent<GUIBlocker>().loading = Make("Loading", blocker);

		GuestLoginButton guest = Make("GuestLoginButton").AddComponent<GuestLoginButton>();
		guest.manager = id;
		guest.buttonText = Label("GuestLoginLabel", guest.gameObject, "Play as Guest");
		guest.registerBtn = Make("RegisterButton");
		// The register button's click runs the guest button's onRegister, so the guest button must
		// exist before this line.
		guest.registerBtn.AddComponent<UIButton>().onClick.Add(new EventDelegate(guest.onRegister));
		LoginButton login = Make("LoginButton").AddComponent<LoginButton>();
		login.manager = id;
		login.logged = Label("LoginLabel", login.gameObject, "Login");
		login.guestBtn = guest;
		Make("idnetLogin").AddComponent<idnetLogin>();

		PlayerNameWindow names = Make("PlayerNameWindow").AddComponent<PlayerNameWindow>();
		GameObject window = Make("NameWindow", names.gameObject);
		UIButton start = Make("StartButton", window).AddComponent<UIButton>();
		start.onClick.Add(new EventDelegate(names.OnFinish));
		Set(names, "window", window);
		Set(names, "inputbox", Label("NameInput", window, "Enter Name..."));
		Set(names, "lblError", Label("NameError", window, ""));
		Set(names, "startbtn", start);
		Set(names, "welcomelbl", Label("WelcomeLabel", names.gameObject, ""));
		Set(names, "profanityFilter", new[] { "fuck", "shit", "bitch", "cunt", "damn" });
		// The inspector's Demo, ticked with its name when DEMO_NAME is set.
		names.DemoName = System.Environment.GetEnvironmentVariable("DEMO_NAME") ?? "";
		// An empty DEMO_NAME counts the same as an unset one, since the null case has already
		// become "" by this point.
		names.Demo = names.DemoName != "";
		window.SetActive(false);

		GameObject analytics = Make("Analytics");
		analytics.tag = "Analytics";
		GoogleAnalyticsV3 ga = analytics.AddComponent<GoogleAnalyticsV3>();
		Analytics al = analytics.AddComponent<Analytics>();
		al.analytics = ga;
		CleanUpInitializer cleanUp = Make("CleanUpInitializer").AddComponent<CleanUpInitializer>();
		cleanUp.ID = id;
		cleanUp.AL = al;
		// Left unticked: until a profile loads, its every Update logs "UO hasn't been initialized correctly".
		UserObjectViewer viewer = Make("UserObjectViewer").AddComponent<UserObjectViewer>();
		viewer.id = id;
		viewer.enabled = false;
	}

	/// <summary>
	/// Makes a child object carrying a UILabel with its starting text set, e.g. the name input's
	/// "Enter Name..." placeholder.
	/// </summary>
	static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel l = Make(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// Sets a private [SerializeField] as the inspector does.
}
