/*
 * Calls OnPickup on whatever enters the trigger, passing the assigned tControl.
 */
using UnityEngine;

public class ItemCollector : MonoBehaviour {

	[SerializeField]
	private TiltControls tControl;
	
	void OnTriggerEnter(Collider c)
	{	c.GetComponent<ItemObject>().OnPickup(tControl);		
	}
}
