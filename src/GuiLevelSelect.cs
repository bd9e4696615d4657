/*
 * Draws a paged grid of level buttons that slides sideways between pages, and starts a
 * single-player race when a level is picked. Each of the numberOfPages pages is one screen wide
 * and holds two rows of five buttons, each with the trophy texture below it. The arrow buttons
 * change levelPage, and every Display call moves lvlXSlide 8 pixels toward levelPage times the
 * screen width, which offsets every button.
 */
using UnityEngine;

public class GuiLevelSelect : MonoBehaviour
{
	/// <summary>
	/// Ranges from 0 down to -(numberOfPages - 1), so later pages slide in from the right.
	/// </summary>
	static int levelPage = 0;
	static int lvlXSlide = 0;
	static int numberOfPages = 3;
	static int lvlXSlideDestination = 0;
	
	/// <summary>
	/// Computed once, when the class is first used. At 1920x1080, buttons are 240 px wide and the
	/// rows sit at y 324 and 648.
	/// </summary>
	static float lvlButtonW = Screen.width/8;
	static float lvlRow1 = 1.5f*(Screen.height/5);
	static float lvlRow2 = 3f*(Screen.height/5);

	public static void Display(GUISkin buttonSkin, GUISkin emptySkin, Texture2D trophyLabel)  
	{
		GUI.skin = buttonSkin;
		// Numbers run across pages: page 0 holds levels 1 to 10, page 1 holds 11 to 20.
		int levelIndex = 1;	
		for(int i = 0; i < numberOfPages; i++)
		{
			for(int j = 0; j < 5; j++)
			{
				//Row 1
				if (GUI.Button(new Rect(i*Screen.width + lvlXSlide + lvlButtonW + lvlButtonW * 1.25f *j,lvlRow1, lvlButtonW, lvlButtonW), "lvl" + levelIndex.ToString()))
				{
					GuiInfo.SelectLevel(levelIndex);
					Spawner.SpawnRacers();
					GuiInfo.setPage(GuiInfo.EGuiPage.InGame);
					StartingLine startLine = Camera.main.GetComponent<StartingLine>();
					startLine.StartCountdown();				
				}
				GUI.Label(new Rect(i*Screen.width + lvlXSlide + lvlButtonW + lvlButtonW * 1.25f *j,lvlRow1 + lvlButtonW, lvlButtonW, lvlButtonW), trophyLabel);
				levelIndex++;
			}
			for(int j = 0; j < 5; j++)
			{
				//Row 2
				if(GUI.Button(new Rect(i*Screen.width + lvlXSlide + lvlButtonW + lvlButtonW * 1.25f *j, lvlRow2, lvlButtonW, lvlButtonW), "lvl" + levelIndex.ToString()))
				{
					GuiInfo.SelectLevel(levelIndex);
					Spawner.SpawnRacers();
					GuiInfo.setPage(GuiInfo.EGuiPage.InGame);
					StartingLine startLine = Camera.main.GetComponent<StartingLine>();
					startLine.StartCountdown();				
				}
				GUI.Label(new Rect(i*Screen.width + lvlXSlide + lvlButtonW + lvlButtonW * 1.25f *j, lvlRow2 + lvlButtonW, lvlButtonW, lvlButtonW), trophyLabel);
				levelIndex++;
			}
		}
		
		float guiButtonW = Screen.width/10;
		float guiButtonH = Screen.width/10;
		if(GUI.Button(new Rect(20, Screen.height - 80, guiButtonW, guiButtonH), "<"))
		{			
			if(levelPage < 0)
			levelPage++;
		}
		if(GUI.Button(new Rect(Screen.width - 80, Screen.height - 80, guiButtonW, guiButtonH), ">"))
		{
			if(levelPage > -1*numberOfPages+1)
			levelPage--;
		}
		
		lvlXSlideDestination = levelPage*Screen.width;
		if(lvlXSlide != lvlXSlideDestination)
		{
			if(lvlXSlide < lvlXSlideDestination)
				lvlXSlide = Mathf.Min(lvlXSlide + 8, lvlXSlideDestination);
			else
				lvlXSlide = Mathf.Max(lvlXSlide - 8, lvlXSlideDestination);
		}
	}
}
