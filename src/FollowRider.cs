/*
 * Camera behavior that snaps each update to the rider plus a world-space offset and faces
 * cameraForward. It never reports itself finished.
 */
using UnityEngine;

public class FollowRider : CameraBehavior {
	
	//dynamic vars
	public Vector3 riderLocalOffset;
	public Vector3 cameraForward;
	
	void Awake () {
		if( idKey == UNSET_KEY )
			idKey = "FollowRider";
	}
	
	
	public override bool CameraUpdate( Camera cbCamera )
	{

		GameObject rider = (GameObject)GetData("rider");
		
		// A zero cameraForward means unset and falls back to Vector3.back, since LookRotation
		// needs a nonzero direction.
		Vector3 forwardToUse = (cameraForward == Vector3.zero) ? Vector3.back : cameraForward;
		
		Vector3 location = rider.transform.position + riderLocalOffset;
		
		cbCamera.transform.rotation = Quaternion.LookRotation(forwardToUse);
		cbCamera.transform.position = location;
		
		return false;
	}
	
}
