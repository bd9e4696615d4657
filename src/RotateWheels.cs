/*
 * Keeps a visual wheel in step with a WheelCollider each physics step. It spins the wheel while
 * the bike moves on z, and rests it on ground hit within suspension plus radius, or at full
 * suspension drop otherwise.
 */
using UnityEngine;

public class RotateWheels : MonoBehaviour {

	public Transform wheel;
	public Transform wheelScripts;
	public WheelCollider wheelCol;
	RaycastHit hit;
	public Rigidbody bikeRigid;
	/// <summary>
	/// Rays ignore layer 8.
	/// </summary>
	private  int layerMask = ~(1 << 8);

	void FixedUpdate () {
		// rpm * 6 converts revolutions per minute into degrees per second (360 / 60).
		if(bikeRigid.velocity.z != 0) 
			wheel.Rotate(wheelCol.rpm * 6f * Time.deltaTime, 0f, 0f);

		if(Physics.Raycast(wheelCol.transform.position, -wheelCol.transform.up, out hit, wheelCol.suspensionDistance + wheelCol.radius, layerMask)){
			wheel.position = hit.point + wheelCol.transform.up * wheelCol.radius;
		}else{
			wheel.position = wheelCol.transform.position - wheelCol.transform.up * wheelCol.suspensionDistance;
		}
		wheelScripts.position = wheel.position;
	}
}
