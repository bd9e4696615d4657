/*
 * Draws a placeholder box for the title image, a third of the screen wide, centred horizontally
 * and a tenth of the screen height from the top.
 */
using UnityEngine;

public class GuiTitleImage : MonoBehaviour 
{	
	public static void Display()
	{
		//Title GUI
		float boxW = Screen.width;
		float boxH = Screen.height;
		
		float titleImageWidth = boxW/3;
		float titleImageHeight = boxH/5;
		float titleImageX = titleImageWidth;
		float titleImageY = titleImageHeight * 0.5f;
		
		GUI.Box(new Rect(titleImageX, titleImageY, titleImageWidth, titleImageHeight), "[title img]");
	}
}
