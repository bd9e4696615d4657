/*
 * Drives the menu system. Update maps GuiInfo's pause flag onto Time.timeScale, and OnGUI picks
 * which Gui classes to draw from GuiInfo's current page. The checks are separate ifs, so one page
 * can stack several panels, drawn in call order with later ones on top.
 */
using UnityEngine;

public class MainGUI : MonoBehaviour {
	
	private float		timeSc;

	//skin
	public GUISkin buttonType1;
	public GUISkin settingsButton;
	public GUISkin faceBookButton;
	public GUISkin emptySkin;
	public Texture2D trophyLabel;

	// Use this for initialization
	void Start () {
		// Saved so Update can restore the starting time scale after a pause ends.
		timeSc = Time.timeScale;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(GuiInfo.GetPause())
		{
			Time.timeScale = 0;
		}else
		{
			Time.timeScale = timeSc;
		}
	}

	void OnGUI()
	{	
		GuiInfo.EGuiPage currentPage = GuiInfo.getPage();
		if ((currentPage == GuiInfo.EGuiPage.Options
			|| currentPage == GuiInfo.EGuiPage.StoreMain
		    || currentPage == GuiInfo.EGuiPage.Bikes
		    || currentPage == GuiInfo.EGuiPage.Hats
		    || currentPage == GuiInfo.EGuiPage.LevelSelect))
		{
			GuiBackButton.Display();
		}
		if ((currentPage == GuiInfo.EGuiPage.StartingPage
		     || currentPage == GuiInfo.EGuiPage.Options))
		{
			// On the options page the title buttons are drawn first and the settings panel covers
			// them. GuiSettingButtons draws nothing on other pages.
			GuiTitleButtons.Display(buttonType1, settingsButton, faceBookButton);
			GuiSettingButtons.Display(buttonType1, faceBookButton);
		}
		if (currentPage == GuiInfo.EGuiPage.InGame)
		{
			GuiGameControls.Display();
			if (GuiInfo.GetPause())
			{
				// Drawn after the game controls so the overlay lies over them.
				GuiPause.Display ();
			}
		}
		if(currentPage == GuiInfo.EGuiPage.StoreMain)
		{
			GuiStoreMain.Display ();
		}		
		if(currentPage == GuiInfo.EGuiPage.Bikes)
		{
			GuiBikeStore.Display();
		}		
		if(currentPage == GuiInfo.EGuiPage.Hats)
		{
			GuiHatStore.Display();
		}
	
		if(currentPage == GuiInfo.EGuiPage.LevelSelect)
		{
			GuiLevelSelect.Display(buttonType1, emptySkin, trophyLabel);
		}
		if(currentPage == GuiInfo.EGuiPage.MultiplayerLobby)
		{
			GuiMultiplayerLobby.Display();
		}
		if(currentPage == GuiInfo.EGuiPage.MultiplayerInGame)
		{
			GuiMultiplayerControls.Display();
		}
		if(currentPage == GuiInfo.EGuiPage.MultiplayerResults)
		{
			GuiMultiplayerResults.Display();
		}
	}
}
