/*
 * Quits the application when the attached NGUI button is clicked, subscribing through its onClick
 * list in Awake.
 */
using UnityEngine;
namespace GamePlayUI
{
    public class ExitGameButton : MonoBehaviour
    {
        // button settings
        void Awake()
        {  // subscribe to event

            // Needs a UIButton on the same object.
            UIButton exitButton = GetComponent<UIButton>();
            EventDelegate.Add(exitButton.onClick, exitGame);
        }

        void exitGame()
        {
            Application.Quit();
            
        }
    }
}
