/*
 * Draws the store menu: two square buttons that open the bike store page or the hat store page.
 */
using UnityEngine;

public class GuiStoreMain : MonoBehaviour {

	public static void Display()
	{
		//bike store
		float buttonW = Screen.width/5;
		float buttonH = Screen.width/5;
		float buttonX = ((Screen.width/5)) * 1;
		// Vertically centred: at 1920x1080 the 384 px square sits at y 348.
		float buttonY = (Screen.height/2) - (buttonH/2);
		if(GUI.Button(new Rect(buttonX, buttonY, buttonW, buttonH), "bikes"))
		{
			GuiInfo.setPage(GuiInfo.EGuiPage.Bikes);
		}

		//Hats Store
		float buttonW3 = Screen.width/5;
		float buttonH3 = Screen.width/5;
		float buttonX3 = ((Screen.width/5) * 3);
		float buttonY3 = (Screen.height/2) - (buttonH3/2);
		if(GUI.Button(new Rect(buttonX3, buttonY3, buttonW3, buttonH3), "hats"))
		{
			GuiInfo.setPage(GuiInfo.EGuiPage.Hats);
		}
	}
}
