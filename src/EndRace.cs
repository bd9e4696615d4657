/*
 * Camera behavior that eases toward the rider's position plus PositionOffset and toward a fixed
 * world rotation. It never reports itself finished.
 */
using UnityEngine;

public class EndRace : CameraBehavior {
	
	//dynamic vars
	public Vector3 PositionOffset;
	public Vector3 RotationOffset;
	public float SmoothSpeed;
	
	void Awake () {
		if( idKey == UNSET_KEY )
			idKey = "EndRace";
	}
	
	
	public override bool CameraUpdate( Camera cbCamera ) {
		
		GameObject rider = (GameObject)GetData("rider");
		// The Lerp fraction is SmoothSpeed times frame time: with SmoothSpeed 2 at 60 fps, about
		// 3.3 percent of the gap closes each frame.
		cbCamera.transform.position = Vector3.Lerp(cbCamera.transform.position, rider.transform.position + PositionOffset, SmoothSpeed * Time.deltaTime);
		cbCamera.transform.rotation = Quaternion.Slerp(cbCamera.transform.rotation, Quaternion.Euler(RotationOffset), SmoothSpeed * Time.deltaTime);
		
		return false;
	}
	
}
