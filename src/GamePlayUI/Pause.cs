/*
 * Pauses and resumes the game from an NGUI button by setting timeScale to 0 or 1 and pausing or
 * playing the main camera's AudioSource.
 */
using UnityEngine;
namespace GamePlayUI
{
    public class Pause : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared across instances; Awake resets it so each newly loaded instance
        /// starts unpaused.
        /// </summary>
        private static bool _isPaused;
        private AudioSource mainMusic;

        // button settings
        void Awake()
        {  // subscribe to event
            _isPaused = false;
            UIButton pauseButton = GetComponent<UIButton>();
            EventDelegate.Add(pauseButton.onClick, togglePause);
            // Requires Camera.main to carry an AudioSource at Awake.
            mainMusic = Camera.main.GetComponent<AudioSource>();
        }

        /// <summary>
        /// Toggels the pause.
        /// </summary>
        public void togglePause()
        {
            _isPaused = !_isPaused;

            if (_isPaused)
            {
                Debug.Log("Pause");
                Time.timeScale = 0f;
                Debug.Log("Time scale changed to 0");

                mainMusic.Pause();
            }
            else
            {
                Time.timeScale = 1f;
                Debug.Log("Time scale changed to 1");
                mainMusic.Play();
            }
        }
    }
}
