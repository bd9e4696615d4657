using UnityEngine;

/// <summary>
/// RequireComponent guarantees the AudioSource that Start plays.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class SmoothMusicPlay : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        GetComponent<AudioSource>().Play();
	}
}
