/*
 * Holds shared menu state as statics: the current page, the pause flag, the selected level, and
 * the music and effects switches. The other GUI classes read and change this state through the
 * static methods, so there is one copy however many components exist.
 */
using UnityEngine;




public class GuiInfo : MonoBehaviour {
   
    private static bool isMusicActive = true;
    private static bool isFXActive = true;	
	

    /// <summary>
    /// It starts as StartingPage, value 0 of the enum, until setPage is called.
    /// </summary>
    private static GuiInfo.EGuiPage guiPage;


    /// <summary>
    /// It starts false. GuiGameControls calls Pause only while this is false.
    /// </summary>
    private static bool isPaused;
	
	
    private static int selectedLevel;

    /// <summary>
    /// Bikes and Hats go back to StoreMain, and Options, LevelSelect and StoreMain go back to
    /// StartingPage; the back button leaves the other pages unchanged.
    /// </summary>
    public enum EGuiPage { StartingPage, Options, LevelSelect, InGame, Pause, LevelComplete, StoreMain, Bikes, Hats, 
        MultiplayerLobby, MultiplayerInGame, MultiplayerResults }
    


    public static void setPage(EGuiPage page)
    {
        guiPage = page;
    }

    public static EGuiPage getPage()
    {
        return guiPage;
    }
	
	public static void Pause()
	{
		// Toggles isPaused. justPaused records that the first branch just paused, so the second
		// check does not undo it.
		bool justPaused = false;
		if(!isPaused)
		{
			isPaused= true;
			justPaused = true;
		}
		if(isPaused&&!justPaused)
		{
			isPaused = false;
		}
	}
	
	public static bool GetPause()
	{return isPaused;}
	
	
	
    /// <summary>
    /// The level is stored without any range check.
    /// </summary>
    public static void SelectLevel(int level)
    {
        selectedLevel = level;
    }

    public static void setMusic()
    {
        // Toggles the flag; justMuted keeps the second branch from undoing the first.
        bool justMuted = false;
        if(isMusicActive)
        {
            isMusicActive = false;
            justMuted = true;
        }
        if(!isMusicActive && !justMuted)
        {
            isMusicActive = true;
        }
    }

    public static bool IsMusicActive()
    {return isMusicActive;}
	
	/// <summary>
	/// This uses the same toggle pattern as setMusic: a true flag becomes false and a false flag
	/// becomes true.
	/// </summary>
	public static void setFX()
    {
        bool justMuted = false;
        if(isFXActive)
        {
            isFXActive = false;
            justMuted = true;
        }
        if(!isFXActive && !justMuted)
        {
            isFXActive = true;
        }
    }

    public static bool IsFXActive()
    {return isFXActive;}
}
