using UnityEngine;

//USES
//rampUpTime - the amount of time used to ramp the boost up in the camera
//rampDownTime - the amount of time used to ramp the boost down in the camera
//holdTime - the amount of time held at top boost speed.

public class BoostCameraBehavior : CameraBehavior {

	//dynamic vars
	public float rampUpTime;
	public float holdTime;
	public float rampDownTime;

	//timer
	private int currentState;
	private float timer;

	//imput
	public float backForce = 3.0f;
	public float minimumRampTime = 0.2f;
	

	void Awake () {
		// Keeps an inspector key if one was set.
		if( idKey == UNSET_KEY )
			idKey = "Boost";
	}


	public override void CameraInit(){
		timer = 0;
		currentState = 0;

		// A nonzero inspector value is kept; a zero one is read from data.
		rampUpTime = (rampUpTime != 0) ? rampUpTime : (float)GetData("rampUpTime");
		holdTime = (holdTime != 0) ? holdTime : (float)GetData("holdTime");
		rampDownTime = (rampDownTime != 0) ? rampDownTime : (float)GetData("rampDownTime");

		// The minimum also stops division by zero in the ramp formulas.
		if(rampUpTime < minimumRampTime)
			rampUpTime = minimumRampTime;
		if(rampDownTime < minimumRampTime)
			rampDownTime = minimumRampTime;

	}

	public override bool CameraUpdate( Camera cbCamera ){
		// Timer resets on every state change, so it always counts within the current state.
		timer += Time.deltaTime;

		Vector3 force = Vector3.forward * backForce;

		switch (currentState) {
			//Ramp Up
			case 0:
				// Force grows linearly; e.g. half of rampUpTime gives half of backForce.
				force = Vector3.forward * ((timer / rampUpTime) * backForce);
				if(timer > rampUpTime){
					currentState = 1;
					timer = 0;
				}
				break;

			//Hold;
			case 1:
				force = Vector3.forward * backForce;
				if(timer > holdTime){
					currentState = 2;
					timer = 0;
				}
				break;

			//Ramp down
			case 2:
				// Mirrors ramp up, falling to zero.
				force = Vector3.forward * ((1f-(timer / rampDownTime)) * backForce);
				if(timer > rampDownTime){
					// Returns before moving, so the last frame adds no push.
					return true;
				}
				break;
		}

		// Each frame's force times delta moves the camera forward, so the whole boost shifts it.
		cbCamera.transform.position += force * Time.deltaTime;

		return false;
	}

}
