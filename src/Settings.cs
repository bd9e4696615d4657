/*
 * Saves a sound on/off toggle in ObscuredPrefs under "Sound". On first run it stores false, so
 * sound starts muted. Start copies the saved value into the toggle and applies it. UpdateToggle
 * saves the toggle and sets the listener volume to 1 when on and 0 when off.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Settings : MonoBehaviour 
{
    public UIToggle toggle;
    private string SETTINGS_KEY = "Sound";

    void Start()
    {
		if(!ObscuredPrefs.HasKey(SETTINGS_KEY)){
			Debug.Log("Resetting Mute setting");
			ObscuredPrefs.SetBool(SETTINGS_KEY, false);
        }

        toggle.value = ObscuredPrefs.GetBool(SETTINGS_KEY);
        UpdateToggle();
    }

    public void UpdateToggle()
    {
        ObscuredPrefs.SetBool(SETTINGS_KEY,toggle.value);

        if(!toggle.value)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
    }
}
