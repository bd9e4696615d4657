/*
 * Network-spawned car that drops onto the ground and picks the nearest Player-tagged object other
 * than thisPlayer. Each frame it copies that target's x, hugs the ground or pitches when it leaves
 * it, and drives along its local back direction. Touching a player makes them bail and explodes
 * the car; breakables, obstacles, barriers and bouncy objects only explode it. With no target, it
 * is destroyed after noTargetDestroyTime.
 */
using UnityEngine;

public class NewRCCar : MonoBehaviour {
	public float Speed;
	public LayerMask mask;
	private float gravity;
	private bool rotatingDown;
	private Transform target;
	[HideInInspector]
	public Transform thisPlayer;
	public float noTargetDestroyTime;
	public Transform rcEffect;

	void Start ()
	{
		// Pitch rate in degrees per second while airborne, scaled to speed: Speed 10 gives -22.
		gravity = -Speed * 2.2f;
		RaycastHit hit;

		Vector3 point = transform.position;
		// Casts from 1 unit above over 10 units, so ground up to 9 units below is found.
		if (Physics.Raycast (point + Vector3.up * 1f, Vector3.down, out hit, 10f, mask)) {
			transform.position = new Vector3(point.x, hit.point.y, point.z);
		}

		float closestDistance = Mathf.Infinity;

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player")) {
			float distance = Vector3.Distance(transform.position, go.transform.position);

			// If no other player exists, target stays null.
			if (distance < closestDistance && go.transform != thisPlayer) {
				closestDistance = distance;
				target = go.transform;
			}
		}
	}

	void Update ()
	{
		if (target != null) {
			transform.position = new Vector3(target.position.x, transform.position.y, transform.position.z);
		}

		Vector3 p = transform.position;
		RaycastHit hit;
		RaycastHit hit2;
		float groundY = 0f;
		float rot = 0f;

		// Two probes, one at the car and one 1 unit toward -z, each reach 0.2 units below the car.
		// Both must hit for it to count as grounded.
		if (Physics.Raycast (p + Vector3.up * 1f, Vector3.down, out hit, 1.2f, mask) && Physics.Raycast(p + new Vector3 (0f, 1f, -1f), Vector3.down, out hit2, 1.2f, mask)) {
			groundY = hit.point.y;
			// Pitch comes from the probe height gap: the probe at the car sitting 0.1 above the
			// other gives 0.1 * -0.6 * 90 = -5.4 degrees.
			rot = (hit.point.y - hit2.point.y) * -0.6f * 90f;
			transform.position = new Vector3 (p.x, groundY, p.z);
			transform.eulerAngles = new Vector3 (rot, 0f, 0f);
			rotatingDown = false;
		} else {
			// Airborne, the pitch changes by gravity degrees per second.
			transform.Rotate (Vector3.right * (Time.deltaTime * gravity));

			if (transform.eulerAngles.x > 300f && !rotatingDown) {
				rotatingDown = true;
			}
			
			// Once tipping has begun past 300, any reading below 270, or with z at 180, pins the
			// pitch at 270.
			if (transform.eulerAngles.x < 270f || transform.eulerAngles.z == 180f) {
				if (rotatingDown) {
					transform.eulerAngles = new Vector3 (270f, 0f, 0f);
				}
			}

		}

		// Moves along local back, so the pitch set above tilts its path.
		transform.Translate (Vector3.back * (Time.deltaTime * Speed), Space.Self);

		if (target != null) {
			// Compares the position from before this frame's move; dropping below the target's z
			// clears the target.
			if (p.z < target.position.z) {
				target = null;
			}
		}

		if (target == null) {
			Invoke("destroy", noTargetDestroyTime);
		}
		
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			// Tells the hit player's hierarchy to bail, without requiring a receiver.
			other.SendMessageUpwards ("netBail", SendMessageOptions.DontRequireReceiver);
			DarkTonic.MasterAudio.MasterAudio.PlaySound("Explosion");
			Instantiate(rcEffect, transform.position, transform.rotation);
			destroy();
		} else if (other.GetComponent<Collider>().tag == "Breakable" || other.GetComponent<Collider>().tag == "Obstacle" || other.GetComponent<Collider>().tag == "Barrier" || other.GetComponent<Collider>().tag == "Bouncy") {
			destroy();
		}
	}

	void destroy () {
		DarkTonic.MasterAudio.MasterAudio.PlaySound("Explosion", 1f, 1f, 0f, "rc_explos");
		// Removes the car on all clients through Photon.
		PhotonNetwork.Destroy(this.gameObject);
	}
}
