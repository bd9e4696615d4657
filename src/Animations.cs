/*
 * Every frame, plays the rider's IdleRide clip on riderAnims and sets it to loop.
 */
using UnityEngine;

public class Animations : MonoBehaviour {

	public GameObject riderAnims;
	
	void Start () {
	
	}
	
	void Update () {
		riderAnims.GetComponent<Animation>().Play("IdleRide");
		riderAnims.GetComponent<Animation>().wrapMode = WrapMode.Loop;
	}
}
