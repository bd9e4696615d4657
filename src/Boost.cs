/*
 * When a collider named WheelFront enters this trigger, sends a boost message up that wheel's
 * object and its parents, and can also send wheelie.
 */
using UnityEngine;

public class Boost : MonoBehaviour
{
	public BoostType boostType;
	public bool performWheelie;
	public float customBoostSpeed;

	void OnTriggerEnter(Collider other)
	{
		if(other.name == "WheelFront")
		{
            // A zero or negative customBoostSpeed means the preset boostType is sent to boost; any
            // positive value goes to doBoost as an exact speed.
            if (customBoostSpeed <= 0f)
            {
                other.SendMessageUpwards("boost", boostType, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                other.SendMessageUpwards("doBoost", customBoostSpeed, SendMessageOptions.DontRequireReceiver);
            }
			
            if (performWheelie)
            {
                other.SendMessageUpwards("wheelie", SendMessageOptions.DontRequireReceiver);
            }
		}
	}

	public enum BoostType{GroundBoost, Ramp, RampBoost, GoodLandingBoost, GoodFlipLandingBoost, RampLaunch}
}
