using UnityEngine;

public class LaneObject : MonoBehaviour
{
	private float yCoordinate;
	private float zoffset;
	
	// Use this for initialization
	void Start ()
	{
		
	   yCoordinate = transform.position.y;
	   zoffset = transform.position.z - transform.parent.position.z;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// Follows the parent's z at a fixed offset while keeping its start height and
		// world-aligned rotation.
		transform.position = new Vector3(transform.position.x, yCoordinate, transform.parent.position.z + zoffset);
		transform.rotation = Quaternion.identity;
	}
	
}
