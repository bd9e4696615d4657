/*
 * Camera behavior that eases the camera each frame toward a point offset from the rider and toward
 * a fixed facing, and never reports itself finished.
 */
using UnityEngine;

public class TransitionToFollow : CameraBehavior
{
	public Vector3 riderLocalOffset;
	public Vector3 cameraForward;
	public float speed;

	private void Awake()
	{
		if (idKey == UNSET_KEY)
		{
			idKey = "TransitionToFollow";
		}
	}

	public override bool CameraUpdate(Camera cbCamera)
	{
		// Expects a GameObject stored under the key rider through SetData before the first update.
		GameObject rider = (GameObject)GetData("rider");

		var targetForward = cameraForward == Vector3.zero ? Vector3.back : cameraForward;
		var targetPos = rider.transform.position + riderLocalOffset;
		var targetRot = Quaternion.LookRotation(targetForward);

		// speed * deltaTime as the blend moves the camera a share of the remaining gap each frame:
		// speed 2 at 60 fps closes about 3.3 percent per frame.
		cbCamera.transform.rotation = Quaternion.Slerp(cbCamera.transform.rotation, targetRot, speed * Time.deltaTime);
		cbCamera.transform.position = Vector3.Lerp(cbCamera.transform.position, targetPos, speed * Time.deltaTime);

		return false;
	}
}
