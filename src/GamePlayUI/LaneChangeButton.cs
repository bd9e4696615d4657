/*
 * While the button is held, sends a lane switch up or down to the shared bike controls every 0.09
 * seconds.
 */
using UnityEngine;
using System.Collections;
namespace GamePlayUI
{
    public class LaneChangeButton : MonoBehaviour
    {
        /// <summary>
        /// Static and shared by every lane button; it must be non-null by the time a button is
        /// held.
        /// </summary>
        public static TiltControls mainBikeControls;
        bool pressed = false;
        public bool isUpButton = true;
        float inputDelay = 0.09f;
        // Use this for initialization
        void Start()
        {
            StartCoroutine(buttonUpdate());
        }

        IEnumerator buttonUpdate()
        {
            while (true)
            {
                if (pressed)
                {
                    mainBikeControls.processInput(isUpButton ?
                        TiltControls.SWITCHLANEUP :
                        TiltControls.SWITCHLANEDOWN);
                }
                // WaitForSeconds runs on scaled time, so while timeScale is 0 the loop stalls and
                // sends no switches.
                yield return new WaitForSeconds(inputDelay);
            }
        }

        void OnPress(bool pressed)
        {
            this.pressed = pressed;
        }
    }
}
