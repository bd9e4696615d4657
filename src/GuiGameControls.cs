/*
 * Draws pause and restart buttons in the top corners. Both do nothing while GuiInfo reports the
 * game paused, and restart reloads the current scene.
 */
using UnityEngine;

public class GuiGameControls : MonoBehaviour {
    private static int buttonWidth = 50;
    private static int buttonHeight = 50;

    public static void Display()
    {
        if (GUI.Button(new Rect(Screen.width - buttonWidth, 0, buttonWidth, buttonHeight), "[p]"))
		{ if (!GuiInfo.GetPause()) { GuiInfo.Pause(); } }

		if (GUI.Button(new Rect(0, 0, buttonWidth, buttonHeight), "[r]"))
		{ if (!GuiInfo.GetPause()) {Application.LoadLevel(Application.loadedLevel); } }
    }
}
