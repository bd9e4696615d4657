/*
 * Follows a target object in physics steps, keeping the camera zOffset units behind it on z.
 */
using UnityEngine;

public class CamTrack : MonoBehaviour {
    [SerializeField]
    private GameObject      TrackThisPlayer;
    [SerializeField]
    private float           trackSpeed;
    [SerializeField]
    private float zOffset;

	void Start () {
        // With no target assigned, it falls back to the scene object named GameObject.
        if (!TrackThisPlayer) {
            TrackThisPlayer = GameObject.Find("GameObject");    
        }
	}
	
	void FixedUpdate () {
        // trackSpeed is a fixed per-step Lerp fraction, not scaled by time: 0.1 closes 10 percent
        // of the gap each FixedUpdate.
        transform.position = Vector3.Lerp(transform.position, TrackThisPlayer.transform.position - new Vector3(0,0,zOffset), trackSpeed);
	}
}
