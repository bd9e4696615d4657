/*
 * Draws a row of ten bike buttons across the middle of the screen. Two hold-to-repeat buttons
 * slide the row by changing a static offset, so the position is kept between frames.
 */
using UnityEngine;

public class GuiBikeStore : MonoBehaviour
{
    private static int bikesCount = 10;
    private static int buttonHeight = 150;
    private static int buttonWidth = 100;
    private static float scrollButtonsX = Screen.width / 2 - buttonWidth;

    public static void Display()
    {
        


        for (int i = 0; i < bikesCount; i++)
        {
            // Each button sits 125 px after the previous one (100 * 1.25). With width 800 the
            // offset starts at 300, so bike1 is at x=360 and bike2 at x=485.
            GUI.Button(new Rect(60f + (buttonWidth * 1.25f) * i + scrollButtonsX, Screen.height / 2 - buttonHeight / 2, buttonWidth, buttonHeight), "bike" + (i + 1));
        }

        float scrollButtonWidth = Screen.width / 10;
        float scrollButtonHeigth = Screen.width / 10;
        if (GUI.RepeatButton(new Rect(20, Screen.height - 80, scrollButtonWidth, scrollButtonHeigth), "<"))
        {
            scrollButtonsX -= 5;
        }
        if (GUI.RepeatButton(new Rect(Screen.width - 80, Screen.height - 80, scrollButtonWidth, scrollButtonHeigth), ">"))
        {
            scrollButtonsX += 5;
        }
    }
}
