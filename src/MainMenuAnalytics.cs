/*
 * Logs a screen whenever the menu sorter's current panel changes. The starting MainMenu panel is
 * not logged by this script.
 */
using UnityEngine;

public class MainMenuAnalytics : MonoBehaviour {
	private Analytics analytics;
	public MainMenuSorter menuSorter;
	private MainMenuSorter.Panel currentPanel;

	void Start () {
		currentPanel = MainMenuSorter.Panel.MainMenu;
		analytics = GameObject.FindWithTag ("Analytics").GetComponent<Analytics>();
	}
	
	void Update () {
		if (menuSorter.CurrentPanel != currentPanel) {
			currentPanel = menuSorter.CurrentPanel;
			analytics.LogScreen(currentPanel.ToString());
		}
	}
}
