/*
 * Sends rampResponse(true) up the hierarchy when WheelFront enters and rampResponse(false) when
 * WheelRear exits, so the ramp state lasts from front entry to rear exit.
 */
using UnityEngine;

public class RampTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "WheelFront"){
			other.SendMessageUpwards("rampResponse",true,SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.name == "WheelRear"){
			other.SendMessageUpwards("rampResponse",false,SendMessageOptions.DontRequireReceiver);
		}
	}
}
