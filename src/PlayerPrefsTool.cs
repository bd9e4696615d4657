/*
 * Deletes both plain and obscured saved preferences whenever the wipePlayerPrefs flag is set,
 * checking it at Awake and every frame, then clears the flag.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerPrefsTool : MonoBehaviour {

    public bool wipePlayerPrefs;

    void Update() {
        if(wipePlayerPrefs) {
            WipePlayerPrefs();
        }
    }

    // Use this for initialization
    void Awake() {

        if(wipePlayerPrefs) {
            WipePlayerPrefs();
        }
    }

    public void WipePlayerPrefs() {
        wipePlayerPrefs = false;
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.DeleteAll();
    }
}
