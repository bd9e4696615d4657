/*
 * Sends lap with the end portal's z position to any collider entering this trigger.
 */
using UnityEngine;

public class LapPortal : MonoBehaviour
{
	public Transform endPortal;
	
	void OnTriggerEnter(Collider other)
	{
		other.SendMessage("lap",endPortal.position.z,SendMessageOptions.DontRequireReceiver);
	}
}
