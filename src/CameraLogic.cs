/*
 * Moves the camera to a set position and rotation over about one second of scaled time; assigning
 * a track first also enables the SplineController on this object.
 */
using UnityEngine;
using System.Collections;

public class CameraLogic : MonoBehaviour {
    [SerializeField] private bool camMoveIntoScreen;
    
    GameObject camtrack;
    /// <summary>
    /// Must be set before focusOnRacer is called, since lerpToRacer reads the track's position.
    /// </summary>
    public GameObject CamTrack {
        set {
            camtrack = value;
            GetComponent<SplineController>().enabled = true;
        }
    }

    Vector3 posOffSet = Vector3.zero;
    [SerializeField] private Vector3 targetPosition = Vector3.zero;
    [SerializeField] private Vector3 targetRot = Vector3.zero;

	public void focusOnRacer()
    {
        Debug.Log("focusracer");
        StartCoroutine(lerpToRacer());
    }

	    IEnumerator lerpToRacer() {
        posOffSet = targetPosition - camtrack.transform.position;
        float timer = 0f;
        Vector3 startingPos = transform.position;
        Quaternion startingRot = transform.rotation;
        // timer / 1f is the blend fraction: with 0.25 s frames it runs 0.25, 0.5, 0.75, 1.0 and
        // lands on the target; with uneven frames the last step can pass 1, which Lerp and Slerp
        // clamp.
        while (timer < 1f) {

            timer += Time.deltaTime;
            transform.position = Vector3.Lerp(startingPos, targetPosition, timer / 1f);
            transform.rotation = Quaternion.Slerp(startingRot, Quaternion.Euler(targetRot), timer / 1f);
            yield return null;
        }
       
        // Re-enables this component once the move has ended.
        this.enabled = true;
    }
    
}
