/*
 * Holds the startup scene until the user profile is loaded, then loads the first level, and shows
 * a connection message once timeout seconds have passed without it.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour {
    [SerializeField] private string firstLevelToLoad;
    [SerializeField] private CBManager cbManager;
    [SerializeField] private KongregateAPI kAPI;
    [SerializeField] private GameObject registerButton;
    [SerializeField] private GameObject pleaseWait;
    [SerializeField] private GameObject connectionLabel;
    [SerializeField] private float timeout;
    float waitedTime = 0;
    void Update()
    {
        // Checked every frame, so the load is requested again on each frame until the scene
        // changes.
        if(CBManager.Instance.IsUserObjectLoaded)
        {
            Application.LoadLevel(firstLevelToLoad);
        }        

        waitedTime += Time.deltaTime;
        // The counter never resets, so with a timeout of 10 the label appears about 10 seconds
        // after this scene starts and stays on.
        if (waitedTime >= timeout)
        {
            connectionLabel.SetActive(true);
        }
    }
}
