using UnityEngine;

public class QuitOnEscapeOrBack : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // In Unity, Escape is also reported for the Android back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Application.Quit does nothing in the editor.
            Application.Quit();
        }
    }
}
