/*
 * Switches between the main menu and settings panels: the main menu's Settings button and the end
 * of the settings Exit animation both call toggleMainMenu, which shows whichever panel was hidden.
 */
using UnityEngine;
namespace UserInterfaces
{
    public class MainMenuController : MonoBehaviour
    {
        [SerializeField]
        GameObject _mainMenu;
        [SerializeField]
        GameObject _settingsMenu;

        // Use this for initialization
        void Awake()
        {
            // These warnings do not stop Awake; subscribeToEvents still runs and reads both
            // panels.
            if (_mainMenu == null)
            {
                Debug.LogWarning("The main menu panel has not been asigned in the script MainMenuController attached to the gameobject, " + name);
            }
            if (_settingsMenu == null)
            {
                Debug.LogWarning("The options menu panel has not been asigned in the script MainMenuController attached to the gameobject, " + name);
            }
            subscribeToEvents();
        }

        void subscribeToEvents()
        {
            // Relies on the child paths Buttons/Settings under the main menu and Exit under the
            // settings panel.
            UIButton btn = _mainMenu.transform.Find("Buttons").Find("Settings").GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, toggleMainMenu);
            UIPlayAnimation animationDone = _settingsMenu.transform.Find("Exit").GetComponent<UIPlayAnimation>();
            EventDelegate.Add(animationDone.onFinished, toggleMainMenu);

        }

        public void toggleMainMenu()
        {
            // Order matters: settings takes the main menu's state before that state flips, so an
            // active main menu turns settings on and is then hidden.
            NGUITools.SetActive(_settingsMenu, _mainMenu.activeSelf);
            NGUITools.SetActive(_mainMenu, !_mainMenu.activeSelf);
        }
    }
}
