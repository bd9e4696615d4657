/*
 * Draws the title screen's buttons for single player, multiplayer, Facebook, settings and store.
 * It swaps GUI.skin and GUI.backgroundColor between them and restores buttonSkin and white at the
 * end. MainGUI also calls it while the options page is open, so each click handler checks that the
 * page is still StartingPage. The buttons stay visible under the settings panel but do nothing
 * there.
 */
using UnityEngine;

public class GuiTitleButtons : MonoBehaviour
{
	/// <summary>
	/// A null settingsSkin or facebookSkin falls back to Unity's default skin.
	/// </summary>
	public static void Display(GUISkin buttonSkin, GUISkin settingsSkin = null, GUISkin facebookSkin = null)
	{
		GUI.skin = buttonSkin;
		//single player
		float buttonWidth = Screen.width/4;
		float buttonHeight = Screen.height/6;
		// 1.5 quarters plus half of a quarter-wide button reaches the middle, so the button is
		// centred horizontally.
		float buttonX = buttonWidth * 1.5f;
		float buttonY = buttonHeight * 2f;

		if(GUI.Button(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), "Single Player"))
		{
			if (GuiInfo.getPage() == GuiInfo.EGuiPage.StartingPage)
			{
				GuiInfo.setPage(GuiInfo.EGuiPage.LevelSelect);
			}
		}
		
		//multi player
		float buttonWidth2 = Screen.width/4;
		float buttonHeight2 = Screen.height/6;
		float buttonX2 = buttonWidth * 1.5f;
		float buttonY2 = buttonHeight * 3.2f;

		if(GUI.Button(new Rect(buttonX2, buttonY2, buttonWidth2, buttonHeight2), "MultiPlayer"))
		{
			if (GuiInfo.getPage() == GuiInfo.EGuiPage.StartingPage)
			{
				// The connection starts before the page switch. The lobby returns to StartingPage
				// if the connection later ends up Disconnected.
				PhotonMultiplayer.Connect();
				GuiInfo.setPage(GuiInfo.EGuiPage.MultiplayerLobby);
			}
		}

		GUI.skin = facebookSkin;

		//facebook login
		float buttonW3 = Screen.width/5;
		float buttonH3 = Screen.height/8;
		float buttonX3 = 2 * buttonW3; 
		float buttonY3 = buttonY2 + buttonHeight2 * 1.2f;
		
		if(GUI.Button(new Rect(buttonX3, buttonY3, buttonW3, buttonH3), "facebook log-in"))
		{
			if (GuiInfo.getPage() == GuiInfo.EGuiPage.StartingPage)
			{
			}
		}

		GUI.skin = settingsSkin;

		//settings
		if (GuiInfo.getPage() == GuiInfo.EGuiPage.StartingPage)
		{
			float buttonW6 = Screen.width/10;
			float buttonH6 = Screen.width/10;
			float buttonX6 = buttonW6 * 0.5f;
			float buttonY6 = Screen.height - buttonW6 * 1.5f;


			// The empty label leaves the button's look to settingsSkin.
			if(GUI.Button(new Rect(buttonX6, buttonY6, buttonW6, buttonH6), ""))
			{
				GuiInfo.setPage(GuiInfo.EGuiPage.Options);
			}
		}

		GUI.skin = buttonSkin;
		Color translucentBlue = new Color(0.5f, 0.5f, 1f, 0.5f);
		GUI.backgroundColor = translucentBlue;

		//Store
		float buttonW5 = Screen.width/5;
		float buttonH5 = Screen.height/6;
		// Puts the store button in the bottom-right corner, inset from the right and bottom edges
		// by half its height.
		float buttonX5 = Screen.width - (buttonW5+buttonH5*0.5f);
		float buttonY5 = Screen.height - (buttonH5+buttonH5*0.5f);
		
		if(GUI.Button(new Rect(buttonX5, buttonY5, buttonW5, buttonH5), "Store"))
		{
			if (GuiInfo.getPage() == GuiInfo.EGuiPage.StartingPage)
			{
				GuiInfo.setPage(GuiInfo.EGuiPage.StoreMain);
			}			
		}

		GUI.backgroundColor = Color.white;
	}
}
