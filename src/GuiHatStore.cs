/*
 * Draws the hat store as a row of ten hat buttons that scroll, like the bike store. Here the
 * static offset is bounded in both directions, and the screen size is logged on each call.
 */
using UnityEngine;

public class GuiHatStore : MonoBehaviour
{
    void Start() {
    }
    private static int hatsCount = 10;
    private static int buttonHeight = 150;
    private static int buttonWidth = 100;
    private static float scrollButtonsX = Screen.width/2 - buttonWidth;

    public static void Display()
    {
        print(Screen.width+","+Screen.height);

        for (int i = 0; i < hatsCount; i++)
        {
            GUI.Button(new Rect(60f + (buttonWidth*1.25f)*i +scrollButtonsX, Screen.height / 2 - buttonHeight / 2, buttonWidth, buttonHeight), "hat" + (i + 1));
        }

        
        float scrollButtonWidth = Screen.width / 10;
        float scrollButtonHeigth = Screen.width / 10;
        if (GUI.RepeatButton(new Rect(20, Screen.height - 80, scrollButtonWidth, scrollButtonHeigth), "<"))
        {
            // Left scrolling stops once the offset is no longer above 10*125*-1+300 = -950. At
            // that offset hat10 sits at x=235.
            if(scrollButtonsX > hatsCount * buttonWidth*1.25 * -1+buttonWidth*3)
                scrollButtonsX -= 5;
        }
        if (GUI.RepeatButton(new Rect(Screen.width - 80, Screen.height - 80, scrollButtonWidth, scrollButtonHeigth), ">"))
        {
            // Right scrolling stops once the offset reaches the screen width minus 300.
            if(scrollButtonsX < Screen.width - (buttonWidth * 3))
            scrollButtonsX += 5;
        }
    }
}
