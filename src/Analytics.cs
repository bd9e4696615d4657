/*
 * Wraps a GoogleAnalyticsV3 reference that persists across scene loads. It opens a session on
 * wake, and each later screen log is prefixed with the loaded level index and name. Screen and
 * event logs made through its methods are printed to the console before they are forwarded.
 */
using UnityEngine;

public class Analytics : MonoBehaviour {
	public GoogleAnalyticsV3 analytics;
	private int currentLevel;

	/// <summary>
	/// The first screen is logged straight to the tracker, without the level prefix or console
	/// echo.
	/// </summary>
	void Awake () {
		DontDestroyOnLoad (gameObject);
		analytics.StartSession ();
		analytics.LogScreen (Application.loadedLevelName);
		
	}

	/// <summary>
	/// Stores the index that LogScreen prefixes. Loading scene 1 also records whether the user is
	/// logged in with ID Net or as a guest.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		currentLevel = level;
		LogScreen (string.Empty);
		if (level == 1) {
			if(Idnet.User.LoggedIn()) {
				LogEvent ("User", "Logged In", "With ID Net", 0);
			}
			else {
				LogEvent ("User", "Logged In", "As Guest", 0);
			}
		}
	}

	public void LogScreen (string info) {
		print ("Logged: " + currentLevel + ": " + Application.loadedLevelName + " " + info);
		// Example: in level 2 with info "Race Started", this sends "2: " plus the scene name plus
		// " Race Started".
		analytics.LogScreen (currentLevel + ": " + Application.loadedLevelName + " " +info);
	}

	public void LogEvent (string catagory, string action, string label, long value) {
		print ("Logged: " + catagory + " " + action + " " + label + " " + value);
		analytics.LogEvent (catagory, action, label, value);
	}
	
}
