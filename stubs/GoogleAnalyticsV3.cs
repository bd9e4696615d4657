// Stand-in for the Google Analytics V3 Unity plugin (analytics service): a component that prints sessions, screens and events.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession() { Debug.Log("GoogleAnalytics: session started"); }
	public void LogScreen(string title) { Debug.Log("GoogleAnalytics: screen '" + title + "'"); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GoogleAnalytics: event " + eventCategory + " / " + eventAction + " / " + eventLabel + " = " + value);
	}
}
