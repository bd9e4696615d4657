using UnityEngine;

public class GuiSettingButtons : MonoBehaviour
{	
	public static void Display(GUISkin buttonSkin, GUISkin facebookSkin)
	{
		if (GuiInfo.getPage() == GuiInfo.EGuiPage.Options)
		{
			// A null skin draws the background with Unity's default skin. buttonSkin then applies
			// to the panel.
			GUI.skin = null;
			GUI.Box(new Rect(-10, -10, Screen.width+20, Screen.height+20), "");		//Background
			GUI.skin = buttonSkin;

			//Value for the box
			float boxW = 3*(Screen.width/5);
			float boxH = 3*(Screen.height/5);
			float boxX = 1*(Screen.width/5);
			float boxY = 1*(Screen.height/5);

			GUI.Box (new Rect (boxX, boxY, boxW, boxH), "Settings");



			float buttonW = boxW/3;
			float buttonH = boxH/4;
			float buttonX = boxX + buttonW*(0.2f);
			// This is measured from the screen top, not from boxY. At a height of 600, the box
			// starts at 120 and this is 240.
			float buttonY = 2*(boxH/3);
			string buttonText = "";
			// The label shows the current state. Pressing the button flips it.
			if(GuiInfo.IsMusicActive()) 
				buttonText = "Mute Music";
			if(!GuiInfo.IsMusicActive())
				buttonText = "Unmute Music";


			if(GUI.Button(new Rect(buttonX, buttonY, buttonW, buttonH), buttonText))
			{
				GuiInfo.setMusic();
				
			}



			float buttonW2 = boxW/3;
			float buttonH2 = boxH/4;
			// Right-aligned, 0.2 button widths inside the box's right edge, matching the first
			// button's left inset.
			float buttonX2 = boxX + boxW - buttonW2*1.2f;
			float buttonY2 = 2*(boxH/3);
			string buttonText2 = "";
			if(GuiInfo.IsFXActive())
				buttonText2 = "Mute Effects";
			if(!GuiInfo.IsFXActive())
				buttonText2 = "Unmute Effects";
			
			if(GUI.Button(new Rect(buttonX2, buttonY2, buttonW2, buttonH2), buttonText2))
			{
				GuiInfo.setFX();
			}


			// facebookSkin applies only to this button. buttonSkin is restored after it so later GUI
			// calls are unaffected.
			GUI.skin = facebookSkin;
			float buttonW3 = Screen.width/5;
			float buttonH3 = Screen.height/8;
			float buttonX3 = Screen.width/2 - buttonW3/2;
			float buttonY3 = buttonY2 + buttonH2*1.5f;			
			if(GUI.Button(new Rect(buttonX3, buttonY3, buttonW3, buttonH3), "logout facebook"))
			{
				if (GuiInfo.getPage() == GuiInfo.EGuiPage.StartingPage)
				{
				}
			}
			
			GUI.skin = buttonSkin;
		}
		
	}
}
