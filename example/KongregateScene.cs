// Scene 4 "Kongregate": the Kongregate/Cloudbase boot (GameInitializer, CBManager, KongregateAPI with KongoDebug); it hands on to the sign-in, scene 0.
using UnityEngine;
using static Program;

/// <summary>
/// Builds the boot scene: a debug display with a disabled camera and three TextMesh labels, the API
/// and CB manager objects, and a GameInitializer wired to them with the login scene's name, a wait
/// label, a hidden connection-failure label and a 10-second timeout, all set through private
/// serialized fields.
/// </summary>
public static class KongregateScene
{
	public static void Build()
	{
		GameObject camera = new GameObject("KongoDebugCamera");
		camera.AddComponent<Camera>().enabled = false;
		KongoDebug debug = new GameObject("KongoDebug").AddComponent<KongoDebug>();
		Set(debug, "kongoDebugCamera", camera.GetComponent<Camera>());
		// Each name is both the child object's name and the KongoDebug field its TextMesh goes
		// into, so it must match that field's name exactly.
		foreach (string f in new[] { "userName", "kongoID", "token" })
		{
			GameObject label = new GameObject(f);
			label.transform.parent = debug.transform;
			Set(debug, f, label.AddComponent<TextMesh>());
		}

		KongregateAPI api = new GameObject("KongregateAPI").AddComponent<KongregateAPI>();
		api.debugGUI = debug;
		CBManager cb = new GameObject("CBManager").AddComponent<CBManager>();

		GameInitializer init = new GameObject("GameInitializer").AddComponent<GameInitializer>();
		Set(init, "firstLevelToLoad", "Login");
		Set(init, "cbManager", cb);
		Set(init, "kAPI", api);
		Set(init, "registerButton", new GameObject("RegisterButton"));
		GameObject wait = new GameObject("PleaseWait");
		wait.AddComponent<UILabel>().text = "Please wait...";
		Set(init, "pleaseWait", wait);
		GameObject connection = new GameObject("ConnectionLabel");
		connection.AddComponent<UILabel>().text = "Unable to connect. Please check your connection.";
		connection.SetActive(false);
		Set(init, "connectionLabel", connection);
		Set(init, "timeout", 10f);
	}

	// The inspector's part: a serialized private field.
}
