/*
 * Drives a computer-controlled rider by sending the same TiltControls inputs a player would.
 * FixedUpdate corrects the frame's pitch whenever LandingState equals NOAIR. Meanwhile a coroutine
 * started in Start repeatedly scans a sphere around the frame, marks which of four lanes hold
 * obstacles or nearby riders, then steers away from blockers or toward riders. Awake must fetch
 * TiltControls before Start or FixedUpdate use it.
 */
using UnityEngine;
using System.Collections;

public class AIController : MonoBehaviour 
{
	/// <summary>
	/// Component on the same object that receives every input this AI issues; Lane, LandingState,
	/// Started and frame are also read from it.
	/// </summary>
	private TiltControls controls;
	[SerializeField]
	private float AITurboWaitTime = 2.0f;
	/// <summary>
	/// Radius of the OverlapSphere scan around the frame, in world units; lookAheadTimeInterval is
	/// the wait in seconds between scans.
	/// </summary>
	public float lookAheadDistance;
	public float lookAheadTimeInterval;


	void Awake () 
	{
		controls = GetComponent<TiltControls>();
	}
	
	void Start ()
    {
        StartCoroutine(obstacleCheck());
    }

    void FixedUpdate()
    {
        if (controls.LandingState == TiltControls.NOAIR)
        {
            float xrotation = controls.frame.transform.rotation.eulerAngles.x;
            // eulerAngles.x runs 0 to 360. The first test covers 10 to 322 and tilts back, so only
            // 322 to 350 reaches the forward branch. For example 330 tilts forward, 100 tilts
            // back, and 5 or 355 sends nothing.
            if (xrotation > 10.0f && xrotation < 322.0f)
            {
                controls.processInput(TiltControls.TILTBACK, 1.0f);
            }
            else if (xrotation < 350.0f && xrotation > 28.0f)
            {
                controls.processInput(TiltControls.TILTFORWARD, 1.0f);
            }
        }
    }

    private IEnumerator obstacleCheck()
    {
        // One flag per lane, indexed by GetLaneFromOffset's 0 to 3 results; controls.Lane must
        // also be 0 to 3 to index these arrays.
        bool[] obstacles = new bool[4];
        bool[] riders = new bool[4];
        float wheelieBoostChance = 1.0f;
        // A rider is marked only when the roll exceeds this, so about 15% of rider hits count.
        float knockChance = 0.85f;
        // Random.Range(0, 1) never reaches 2, so every barrier in a lane marks it just as an
        // obstacle does.
        float barrierAvoidChance = 2.0f;
        float turboWaitTimer = AITurboWaitTime;

        while (this.enabled)
        {
            if (!controls.Started)
            {
                yield return new WaitForSeconds(lookAheadTimeInterval);
                continue;
            }

            if (turboWaitTimer > 0.0f)
            {
                turboWaitTimer -= lookAheadTimeInterval;
            }

            Collider[] hitColliders = Physics.OverlapSphere(controls.frame.transform.position, lookAheadDistance);
            foreach (Collider hit in hitColliders)
            {
                // GetLaneFromOffset returns -1 beyond x of ±3: such a hit is off the lanes and marks
                // none.
                int hitLane = LaneController.Instance.GetLaneFromOffset(hit.transform.position.x);
                if (hit.tag == "Obstacle")
                {
                    if (hitLane >= 0)
                        obstacles[hitLane] = true;
                }
                else if (hit.tag == "Barrier")
                {
                    if (hitLane >= 0 && Random.Range(0.0f, 1.0f) < barrierAvoidChance)
                        obstacles[hitLane] = true;
                }
                else if (hit.tag == "Ramp")
                {
                    // Ramp hits act only when LandingState is not NOAIR, tilting back when pitch
                    // lies between 310 and 355.
                    if (controls.LandingState != TiltControls.NOAIR)
                    {
                        float xrotation = controls.frame.transform.rotation.eulerAngles.x;
                        if (xrotation < 355.0f && xrotation > 310.0f && Random.Range(0.0f, 1.0f) < wheelieBoostChance)
                        {
                            controls.processInput(TiltControls.TILTBACK, 1.0f);
                        }
                    }
                }
                else if (hit.tag == "Rider")
                {
                    // Skips colliders parented to this rider and counts only riders within one
                    // unit along z.
                    if (hit.transform.parent != transform)
                    {
                        if (Mathf.Abs(hit.transform.position.z - transform.position.z) < 1.0f)
                        {
                            if (hitLane >= 0 && Random.Range(0.0f, 1.0f) > knockChance)
                            {
                                riders[hitLane] = true;
                            }
                        }
                    }
                }
            }
            // At most one reaction per pass: leave a blocked lane, otherwise move toward a marked
            // rider in an adjacent lane.
            if (obstacles[controls.Lane])//obstacle and current lane
            {
                switch (controls.Lane)
                {

                    case 0: //left lane
                        // SWITCHLANEUP moves one way and SWITCHLANEDOWN the other, matching the keyboard
                        // mapping; a second input is sent when the next lane is blocked too.
                        controls.processInput(TiltControls.SWITCHLANEUP, 1.0f);
                        if (obstacles[1])
                        {
                            controls.processInput(TiltControls.SWITCHLANEUP, 1.0f);
                        }
                        break;
                    case 1: //center left
                    case 2: // center right
						// Integer Random.Range excludes the upper bound, so picks run 0 to 100.
						// The listed ranges cover 60 of those 101 values; they prefer
						// SWITCHLANEDOWN unless the lower lane is blocked, and the rest prefer
						// SWITCHLANEUP unless the higher lane is blocked.
						int randomPick = Random.Range(0, 101);
						if ((randomPick < 20) || (randomPick >= 31 && randomPick <=40) || (randomPick >= 51 && randomPick <=60) || (randomPick >=71 && randomPick <=80) || (randomPick >=91 && randomPick <=100))
						{
							if (!obstacles[controls.Lane - 1])
							{
                            	controls.processInput(TiltControls.SWITCHLANEDOWN, 1.0f);
							}
							else
							{
                            	controls.processInput(TiltControls.SWITCHLANEUP, 1.0f);
							}
                        }
                        else if (!obstacles[controls.Lane + 1])
                        {
                            controls.processInput(TiltControls.SWITCHLANEUP, 1.0f);
                        }
                        else
                        {
                            controls.processInput(TiltControls.SWITCHLANEDOWN, 1.0f);
                        }
                        break;
                    case 3: //right lane
                        // Mirror of lane 0: one step down, and a second step when lane 2 is
                        // blocked as well.
                        controls.processInput(TiltControls.SWITCHLANEDOWN, 1.0f);
                        if (obstacles[2])
                        {
                            controls.processInput(TiltControls.SWITCHLANEDOWN, 1.0f);
                        }
                        break;
                    default:
                        break;
                }

            }
            else //no obstacle in current lane
            {
                switch (controls.Lane)
                {
                    case 0: //left lane
                        if (riders[1])
                        {
                            controls.processInput(TiltControls.SWITCHLANEUP, 1.0f);
                        }
                        break;
                    case 1: //center left
                    case 2: // center right
                        // The higher lane is checked first, so with riders on both sides the AI
                        // moves up.
                        if (riders[controls.Lane + 1])
                        {
                            controls.processInput(TiltControls.SWITCHLANEUP, 1.0f);
                        }
                        else if (riders[controls.Lane - 1])
                        {
                            controls.processInput(TiltControls.SWITCHLANEDOWN, 1.0f);
                        }
                        break;
                    case 3: //right lane
                        if (riders[2])
                        {
                            controls.processInput(TiltControls.SWITCHLANEDOWN, 1.0f);
                        }
                        break;
                    default:
                        break;
                }
            }

            // The arrays outlive each pass, so clearing them here keeps earlier scans from
            // steering later ones.
            for (int i = 0; i < obstacles.Length; ++i)
            {
                obstacles[i] = false;
                riders[i] = false;
            }

            yield return new WaitForSeconds(lookAheadTimeInterval);
        }
    }
}
