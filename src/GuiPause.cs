/*
 * Draws the pause overlay: a box covering the screen and four stacked buttons to resume, restart
 * the scene, open the store or quit.
 */
using UnityEngine;

public class GuiPause : MonoBehaviour {
	
	public static void Display()
	{
		// Extends 10 px past each edge so no border shows at the sides of the screen.
		GUI.Box(new Rect(-10, -10, Screen.width+20, Screen.height+20), "");		//Background

		float buttonWidth = Screen.width/5;
		float buttonHeight = Screen.height/8;
		// A fifth-wide button at two fifths of the width is centred. The four buttons sit at 2,
		// 3.5, 5 and 6.5 eighths of the height.
		float buttonX = buttonWidth * 2;
		float buttonY = buttonHeight * 2;

		if(GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "resume"))
		{
			GuiInfo.Pause();
		}

		float buttonWidth2 = Screen.width/5;
		float buttonHeight2 = Screen.height/8;
		float buttonX2 = buttonWidth2 * 2;
		float buttonY2 = buttonHeight * 3.5f;

		if(GUI.Button(new Rect(buttonX2, buttonY2, buttonWidth2, buttonHeight2), "restart"))
		{
			Application.LoadLevel(Application.loadedLevel);
			GuiInfo.Pause();
			// MainGUI.Update holds Time.timeScale at 0 while GuiInfo reports a pause.
			Time.timeScale = 1;
		}

		float buttonWidth3 = Screen.width/5;
		float buttonHeight3 = Screen.height/8;
		float buttonX3 = buttonWidth3 * 2;
		float buttonY3 = buttonHeight3 * 5;
		
		if(GUI.Button(new Rect(buttonX3, buttonY3, buttonWidth3, buttonHeight3), "store"))
		{
			GuiInfo.setPage(GuiInfo.EGuiPage.StoreMain);
		}

		float buttonWidth4 = Screen.width/5;
		float buttonHeight4 = Screen.height/8;
		float buttonX4 = buttonWidth4 * 2;
		float buttonY4 = buttonHeight4 * 6.5f;
		
		if(GUI.Button(new Rect(buttonX4, buttonY4, buttonWidth4, buttonHeight4), "exit"))
		{
			Application.Quit();
		}
	}
}
