/*
 * Flips fullscreen on press, ignoring presses within 0.2 seconds of the last flip or of startup.
 */
using UnityEngine;

public class FullscreenToggle : MonoBehaviour {

    const float cooldown = 0.2f;
    float lastToggle;
    public void OnPress()
    {
        if(lastToggle + cooldown > Time.time)
        {
            return;
        }

        Screen.fullScreen = !Screen.fullScreen;
        lastToggle = Time.time;
    }
}
