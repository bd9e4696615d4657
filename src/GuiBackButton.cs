/*
 * Draws a back button in the top-left corner. When clicked, it moves the shared page kept by
 * GuiInfo one level up the menu. Pages not listed keep the current page.
 */
using UnityEngine;

public class GuiBackButton : MonoBehaviour {
    /// <summary>
    /// These sizes are computed once, when the class is first used, with integer division. A screen
    /// width of 800 gives an 80x80 button at (20,20).
    /// </summary>
    static float backW = Screen.width / 10;
    static float backH = backW;
    static float backX = backW * .25f;
    static float backY = backH * .25f;
    
    public static void Display()
    {
        if (GUI.Button(new Rect(backX, backY, backW, backH), "<--")) 
        {
            switch (GuiInfo.getPage())
            {
                case GuiInfo.EGuiPage.Options:
                case GuiInfo.EGuiPage.LevelSelect:
                case GuiInfo.EGuiPage.StoreMain:
                    GuiInfo.setPage(GuiInfo.EGuiPage.StartingPage);
                    break;

                case GuiInfo.EGuiPage.Bikes:
                case GuiInfo.EGuiPage.Hats:
                    GuiInfo.setPage(GuiInfo.EGuiPage.StoreMain);
                    break;
            }
        }
    }
}
