/*
 * Sends chargeTurbo with turboChargeAmount, 20 by default, up the hierarchy of any collider tagged
 * Rider that enters.
 */
using UnityEngine;

public class TurboChargeItem : MonoBehaviour
{
	[SerializeField]
	float turboChargeAmount = 20f;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Rider")
		{
			other.SendMessageUpwards("chargeTurbo",turboChargeAmount, SendMessageOptions.DontRequireReceiver);
		}
	}
}
