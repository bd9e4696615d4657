/*
 * Calls hitDirtPatch on a collider with false when it enters this trigger and with true when it
 * leaves.
 */
using UnityEngine;

public class DirtTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		other.SendMessage("hitDirtPatch",false,SendMessageOptions.DontRequireReceiver);
	}
		
	void OnTriggerExit(Collider other)
	{
		other.SendMessage("hitDirtPatch",true,SendMessageOptions.DontRequireReceiver);
	}
}
