/*
 * Sends stop to any collider entering the finish trigger, if it handles it.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		other.SendMessage("stop",SendMessageOptions.DontRequireReceiver);
	}
}
