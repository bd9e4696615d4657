/*
 * Sizes the orthographic camera from screen width only, as width / (2 × AdjustSize); for example,
 * 700 pixels wide with 350 gives 1.
 */
using UnityEngine;
public class PixelPerfectCam : MonoBehaviour
{
	#region PRIVATE_VARIABLES 
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private float AdjustSize = 350;
	#endregion

	void Awake(){
		cam = GetComponent<Camera> ();
	}

	void Start(){
		cam.orthographicSize = (float)Screen.width / (2.0f * AdjustSize);
	}
}
