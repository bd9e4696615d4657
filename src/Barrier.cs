/*
 * Calls hitBarrier(false) on any collider that enters this trigger; it need not handle it.
 */
using UnityEngine;

public class Barrier : MonoBehaviour
{

	void OnTriggerEnter(Collider other)
    {
		other.SendMessage("hitBarrier",false,SendMessageOptions.DontRequireReceiver);
	}
}
