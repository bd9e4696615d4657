/*
 * Applies a vertical force to a rigidbody on the first physics step on which a downward ray finds
 * the masked layers and the height change is below speedThreshhold.
 */
using UnityEngine;


public class BounceFix : MonoBehaviour {
	
	public float rayLength; 
	public float speedThreshhold;
	public float bounceUpThreshhold;
	public Rigidbody mainRigidbody;
	public float forceMultiplier;
	
	private float lastPos;
	private float yVelocity;
	public LayerMask layerMask;
	private bool contacting;
	
	
	void FixedUpdate () 
	{
		// Change in height per physics step, not per second; the first step compares against
		// lastPos's default of 0.
		yVelocity = transform.position.y - lastPos;
        if (Physics.Raycast(transform.position, Vector3.down, rayLength, layerMask))
        {

            if (yVelocity < speedThreshhold && !contacting)
            {
                // The force scales with the signed change, so with a positive multiplier a falling
                // step pushes downward.
                mainRigidbody.AddForce(Vector3.up * forceMultiplier * yVelocity);
            }
            contacting = true;
        }
        else
        {
            contacting = false;
        }
		
		
		lastPos = transform.position.y;
	}
}
