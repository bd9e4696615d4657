using UnityEngine;
using System.Collections;

/// <summary>
/// Drives a remote-control car backwards down the lanes toward a target rider, stepping one lane at
/// a time to dodge obstacles and otherwise steering into the rider's lane.
/// </summary>
public class RCCarControls : MonoBehaviour {

	[SerializeField] private LayerMask laneMask;
	public Transform rcEffect;

	private float lookAheadTimerInterval = 0.1f;
	[SerializeField] private float lookAheadDistance = 6.0f;

	[SerializeField] private float carSpeed = 50.0f;

	private TiltControls targetBike;

	/// <summary>
	/// Setting null starts the five-second self-destruct, so clearing the target always ends the
	/// car.
	/// </summary>
	public TiltControls TargetBike {
		set {
			targetBike = value;
			if (targetBike == null)
			{
				StartCoroutine (deathCountDown());
			}
		}
	}

	private int lane;
	/// <summary>
	/// Stays -1 until the first lane switch sets a real offset.
	/// </summary>
	private float targetLaneCoord = -1.0f;

	private bool switchingLanes = false;
	private float laneTimer = 0;
	private float switchTime;
	private float switchStartPos;

	void Awake () {

		// The starting lane comes from the spawn x position, so the car must be placed on a lane
		// before Awake runs.
		lane = LaneController.Instance.GetLaneFromOffset (transform.position.x);

	}

	void Start () {

		// The car travels along -z, toward riders coming from behind it.
		GetComponent<Rigidbody>().velocity = Vector3.back * carSpeed;

		StartCoroutine (driveLogic ());
		StartCoroutine (LaneSwitching ());

	}
	
	void FixedUpdate () {

		// Constant downward push keeps the car pressed to the track.
		GetComponent<Rigidbody> ().AddForce (Vector3.down * 500.0f);

		// Below carSpeed it keeps accelerating backwards; at or above it the velocity is clamped
		// to exactly carSpeed in its current direction.
		if (GetComponent<Rigidbody>().velocity.sqrMagnitude < (carSpeed * carSpeed))
		{
			GetComponent<Rigidbody> ().AddForce ( Vector3.back * 200.0f );
		}
		else {
			GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * carSpeed;
		}
	}

	IEnumerator driveLogic () {

		while (true)
		{
			// Fresh obstacle flags each pass. Four slots assume lanes 0 to 3.
			bool[] obstacles = new bool[4];

			//If we want to de-couple the control,
			//as soon as they pass, activate destroy coItem.
			if (targetBike != null)
			{
				// Once the car is more than 2 units behind the rider on z it has passed, so it
				// drops the target and starts the self-destruct.
				if (Mathf.Abs(transform.position.z - targetBike.transform.position.z) > 2.0f)
				{
					if (transform.position.z < targetBike.transform.position.z)
					{
						StartCoroutine (deathCountDown ());
						targetBike = null;
					}
				}
			}

			Collider[] hitColliders = Physics.OverlapSphere (transform.position, lookAheadDistance);

			foreach (Collider hit in hitColliders)
			{

				// The lane lookup gives -1 beyond x of ±3: such a hit is off the lanes and marks none.
				int hitLane = LaneController.Instance.GetLaneFromOffset (hit.transform.position.x);
				if ((hit.tag == "Obstacle" || hit.tag == "Barrier") && hitLane >= 0)
				{
					obstacles [hitLane] = true;
				}
			}

			if (obstacles[lane])
			{
				//Car is about to hit an obstacle in its lane.

				switch (lane)
				{

				case 0:// Obstacle.
					//Move to the center lane
					switchLane(true);

					if (obstacles[1])
					{
						//If center is also blocked, move to second lane.
						switchLane(true);
					}
					break;
				case 1:
				case 2:
					//If the obstacle is in a center lane,
					//randomly pick which side to try first.
					int randomPick = Random.Range (0, 101);

					// Ranges cover 0-19, 31-40, 51-60, 71-80 and 91-100, which is 60 of the 101
					// values, so the car tries the lower lane first about 59% of the time.
					if (randomPick < 20 
						|| (randomPick >= 31 && randomPick <= 40)
						|| (randomPick >= 51 && randomPick <= 60)
						|| (randomPick >= 71 && randomPick <= 80)
						|| (randomPick >= 91 && randomPick <= 100))
					{
						//Check to make sure we have a free spot
						//first,  pick the other center lane
						if (!obstacles[lane - 1])
						{
							//move to lane to
							switchLane(false);
						}
						else
						{
							// The lower lane was blocked, so the car tries the higher lane
							// instead.
							switchLane(true);//Chosen lane didnt work, try reverse
						}
					
						
					}
					else
					{
						//First option was the right side
						if (!obstacles [lane + 1])
						{
							switchLane (true);
						}
						else
						{
							switchLane(false);
						}
					}

					break;
				case 3:// Obstacle.
					//Move to the other lane & second
					switchLane(false);

					if (obstacles[2])
					{
						switchLane(false);
					}
					break;
				default:
					//You done messed up now.
					break;
				
				}
			}
			else
			{
				//No worrisome obstacles ahead,
				//and we have a target
				if (targetBike != null)
				{
					// With nothing ahead it closes on the rider one lane per tick, every 0.1 s.
					if (targetBike.Lane > lane)
					{
						switchLane(true);
					}
					else if (targetBike.Lane < lane)
					{
						switchLane(false);
					}
				}
			}
			yield return new WaitForSeconds(lookAheadTimerInterval);
		}
	}

	/// <summary>
	/// Moves one lane up (true) or down (false) when no other lane-detection collider sits within
	/// 1.6 units on that side; does nothing at the edge lanes 0 and 3.
	/// </summary>
	private void switchLane (bool switchUp) {

		bool free;
		Collider[] hitColliders;

		if (switchUp)
		{
			hitColliders = Physics.OverlapSphere(transform.position, 1.6f, laneMask);
			free = true;

			for (int i = 0; i < hitColliders.Length; i++)
			{
				Collider hit = hitColliders[i];

				// Only other cars' lane-detection colliders count; the car's own collider is
				// skipped.
				if (hit.tag != "LaneDetection" || (hit.gameObject == this.gameObject))
				{
					continue;
				}



				if (LaneController.Instance.GetLaneFromOffset(hit.transform.position.x) > lane)
				{
					free = false;
					break;
				}
			}

			if (free)
			{
				if (lane != 3)
				{
					switchStartPos = transform.position.x;

					targetLaneCoord = LaneController.Instance.GetOffsetFromtLane (++lane);
					// A full lane move takes 0.25 s. When the car is already within 1 unit of the
					// target the time shrinks in proportion; e.g. 0.875 away gives 0.25 * (1 -
					// 0.5) = 0.125 s.
					switchTime = 0.25f * ((Mathf.Abs (switchStartPos - targetLaneCoord) < 1) ? 1.0f - (Mathf.Abs(switchStartPos - targetLaneCoord) / 1.75f) : 1.0f);
					switchingLanes = true;


					laneTimer = 0;
				}
			}
		}
		else
		{
			hitColliders = Physics.OverlapSphere(transform.position, 1.6f, laneMask);
			free = true;

			foreach (var hit in hitColliders)
			{
				if (hit.tag != "LaneDetection" || (hit.gameObject == this.gameObject))
				{
					continue;
				}

				if (LaneController.Instance.GetLaneFromOffset(hit.transform.position.x) < lane)
				{
					free = false;
					break;
				}
			}

			if (free)
			{
				if (lane != 0)
				{
					switchStartPos = transform.position.x;

					targetLaneCoord = LaneController.Instance.GetOffsetFromtLane (--lane);
					switchTime = 0.25f * ((Mathf.Abs (switchStartPos - targetLaneCoord) < 1) ? 1.0f - (Mathf.Abs(switchStartPos - targetLaneCoord) / 1.75f) : 1.0f);
					switchingLanes = true;


					laneTimer = 0;
				}
			}
		}
	}

	IEnumerator deathCountDown() {
		yield return new WaitForSeconds(5.0f);
		Destroy (gameObject);
	}

	/// <summary>
	/// Lerps x from the start offset toward the target offset each frame. Switching again mid-move
	/// restarts from the current x because switchStartPos is reset.
	/// </summary>
	IEnumerator LaneSwitching() {
		while (true) {
			if (switchingLanes) {
				transform.position = new Vector3 (Mathf.Lerp (switchStartPos, targetLaneCoord, (laneTimer / switchTime)), transform.position.y, transform.position.z);

				if (laneTimer < switchTime) {
					laneTimer += Time.deltaTime;
				} else {
					switchingLanes = false;
					laneTimer = 0;
				}
			}

			yield return null;
		}
	}


	void OnCollisionEnter (Collision collision) {

		//Without a target player there is nothing to hit.
		if (targetBike == null)
		{
			return;
		}

		if (collision.collider.tag == "Rider")
		{
			// Only a rider collider parented to the target bike counts; other riders pass through.
			if (collision.collider.transform.parent == targetBike.transform)
			{
				//Friendly Fire!
				targetBike.hitBarrier(true);
				// Deactivated before the effect is spawned and the object destroyed, so the car
				// cannot register a second hit this frame.
				this.gameObject.SetActive(false);
				Instantiate(rcEffect, this.transform.position, this.transform.rotation);
				Destroy (gameObject);
			}
			
		}

	}

}
