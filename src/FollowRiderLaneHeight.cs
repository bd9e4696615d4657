using UnityEngine;

public class FollowRiderLaneHeight : CameraBehavior {
	//dynamic vars
	public Vector3 riderLocalOffset;
	public Vector3 cameraForward;
	
	private float currentY;

	//inputs
	public float springiness = 30.0f;
	//how close it is allowed to get to the ceiling
	public float ceilingCollideDistance = 3.2f;
	//how fast it will adjust when close to the ceiling
	public float ceilingcollisionLerpSpeed = 30.0f;
	//the maximum distance in to the wall the camera may go when jumping, etc.
	public float maxBoostdistance = 3.0f;
	//the speed that the max boost distance is adjusted by. 
	public float boostSpringiness = 60.0f;

	private float boostDuration;
	private float boostTotal;
	
	void Awake () {
		if( idKey == UNSET_KEY )
			idKey = "FollowRiderLaneHeight";
	}

	/// <summary>
	/// Resets shared flags each time the behavior starts.
	/// </summary>
	public override void CameraInit()
	{
		SetData("yFollowEnabled", true);
		SetData("boosting", false);
	}
	
	
	public override bool CameraUpdate( Camera cbCamera )
	{
		GameObject rider = (GameObject)GetData("rider");
		
		Vector3 forwardToUse = (cameraForward == Vector3.zero) ? Vector3.back : cameraForward;
		
		Vector3 location = rider.transform.position + riderLocalOffset;

		// With y follow off, height holds at the lane value in data.
		if( (bool)GetData("yFollowEnabled") )
			currentY = rider.transform.position.y;
		else
			currentY = (float)GetData("currentLaneY");

		
		// Height eases at springiness units per second.
		location.y = Mathf.MoveTowards(cbCamera.transform.position.y, 
		                               currentY + riderLocalOffset.y, 
		                               springiness * Time.deltaTime);
		
		// A boost request is consumed once and its duration copied here.
		if( (bool)GetData("boosting") ){
			boostDuration = boostTotal = (float)GetData("boostDuration");
			SetData("boosting", false);
		}
		
		if( boostDuration > 0 ){
			// Push toward the wall shrinks as the boost runs out; e.g. half left gives 1.5 of 3.
			location.z = Mathf.MoveTowards(cbCamera.transform.position.z, 
			                               location.z + maxBoostdistance * (boostDuration/boostTotal), 
			                               boostSpringiness * Time.deltaTime);
			boostDuration -= Time.deltaTime;
		}
		
		// Ray from rider toward the camera finds a lane ceiling between them.
		Vector3 towardRider = (rider.transform.position - location).normalized;
		
		Vector3 start = rider.transform.position;
		float dist = (rider.transform.position - location).magnitude;
		RaycastHit hit;
		if(Physics.Raycast(start, -towardRider, out hit, dist + ceilingCollideDistance)){
			if(hit.collider.name.Contains("lane")){
				// Only lane colliders pull the camera in, holding it ceilingCollideDistance short
				// of the hit.
				location = hit.point + towardRider * ceilingCollideDistance;
			}
		}

		cbCamera.transform.rotation = Quaternion.LookRotation(forwardToUse);
		cbCamera.transform.position = location;
		
		return false;
	}

}
