/*
 * On click, restores normal time scale and asks every Photon client to run EndRace on the
 * ClientObject.
 */
using UnityEngine;
namespace GamePlayUI
{
    public class RestartButton : MonoBehaviour
    {
        // Use this for initialization
        void Awake()
        {
			UIButton restartButton = GetComponent<UIButton>();
			EventDelegate.Add(restartButton.onClick, restart);
        }

        void restart()
        {
            if (Time.timeScale != 1f)
            {
                Time.timeScale = 1f;
            }

			// Requires a GameObject named ClientObject that carries a PhotonView.
			GameObject.Find ("ClientObject").GetComponent<PhotonView> ().RPC ("EndRace", PhotonTargets.All);
        }
    }
}
