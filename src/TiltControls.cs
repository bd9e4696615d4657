/*
 * Drives one racer's bike in a lane-based race that runs along the negative z axis, for both the
 * local player and AI riders. Each Update samples wheel contact, then runs the boost, landing and
 * bail state machines in turn and finally clamps pitch. FixedUpdate applies constant forward
 * acceleration, gravity and rotation constraints. Player or AI input arrives through processInput,
 * and track triggers call boost, hitBarrier, hitDirtPatch, rampResponse, lap and stop. These paths
 * share integer state fields and currentMaxSpeed, and lane changes only set a target x that the
 * LaneSwitching coroutine eases toward each frame.
 */
using System.Collections;
using UnityEngine;

using Items;

public class TiltControls : MonoBehaviour
{
	/// <summary>
	/// Input codes for processInput. SLIDE and TURBO have no effect there.
	/// </summary>
	public const int
		ACCELERATE = 0,
		TILTBACK = 1,
		TILTFORWARD = 2,
		SWITCHLANEUP = 3,
		SWITCHLANEDOWN = 4,
		STOMPDOWN = 5,
		TURBO = 6,
		BAILCORRECTION = 7,
		ITEM = 8,
		SLIDE = 9,
		BUNNYHOP = 10;

	/// <summary>
	/// Values for wheelieState. Any value above NOWHEELIE means a wheelie coroutine is running.
	/// RETURN is also stored in BailState for the post-bail recovery phase.
	/// </summary>
	private const int
		NOWHEELIE = -1,
		BEGINWHEELIE = 0,
		RETURN = 1;

	/// <summary>
	/// Boost phases run in order. RAMPUP raises the speed cap over rampUpTime, HOLD keeps it for
	/// boostHoldTime, and RAMPDOWN lowers it over rampDownTime before returning to NOBOOST.
	/// </summary>
	private const int
		NOBOOST = -1,
		RAMPUP = 0,
		HOLD = 1,
		RAMPDOWN = 2;

	/// <summary>
	/// Values for LandingState. AIR is set when both wheels leave the ground and NOAIR on touchdown
	/// or bail.
	/// </summary>
	public const int
		NOAIR = -1,
		AIR = 0,
		GOODLANDING = 1;

	/// <summary>
	/// rampResponse sets R_RAMP. The LandingState setter resets it to R_NORAMP on every return to
	/// NOAIR.
	/// </summary>
	public const int
		R_RAMP = 1,
		R_NORAMP = 0;

	/// <summary>
	/// BAIL is the crash phase. It is followed by RETURN (1) while the bike is rotated upright,
	/// then NOBAIL.
	/// </summary>
	public const int
		NOBAIL = -1,
		BAIL = 0;

	private const int RIGHTBIKE = 1;

	public float stompDownGravityAddition = 15000;
	/// <summary>
	/// Extra force added to each ACCELERATE step while useRampResponse is true.
	/// </summary>
	public float rampAcceleration = 500;
	public float tiltThreshold = 0.4f;

	/// <summary>
	/// Reference compared against this to decide which racer drives engine pitch, camera data,
	/// messages and stat counters.
	/// </summary>
	public static TiltControls MainPlayer;
	public float mYVelocity;
	public float mZVelocity;

	[HideInInspector]
	public BikeStats CharStats;
	private bool useBounceGravity = true;
	/// <summary>
	/// Last position sampled by the stuck check in Update. It is only updated when the bike has
	/// moved.
	/// </summary>
	private Vector3 mLastPosition = Vector3.zero;
	/// <summary>
	/// Lane index handed out in Awake. It also indexes the placement array in onPlace and the
	/// player tags in OnDestroy.
	/// </summary>
	private int racerID = -1;
	private int place = 1;
	public float rotationAcceleration;
	private int lane = -1;
	/// <summary>
	/// x offset that LaneSwitching eases the bike toward.
	/// </summary>
	private float targetLaneCoord = -1f;
	private int wheelieState = NOWHEELIE;
	/// <summary>
	/// Speed cap read by ACCELERATE, the boost phases and bails. It is overwritten by boosts, dirt
	/// patches and barrier pops, and reset to CharStats.maxSpeed by suddenStop, startBail and the
	/// end of a boost.
	/// </summary>
	private float currentMaxSpeed;

	[SerializeField]
	private float upSlopeBoostModifier = 2f;
	[SerializeField]
	private float downSlopeBoostModifier = 2f;
	private int boostState = NOBOOST;
	private float boostNewMaxSpeed;

	private int _landingState = NOAIR;

	[SerializeField]
	private float avoidForce = 100000f;

	[SerializeField]
	private float bailRotationAcceleration = 120f;
	[SerializeField]
	private float barrierBoostSpeed = 20f;

	private int _bailState = NOBAIL;
	[SerializeField]
	private float dirtPatchPercentage = 0.2f;

	private bool started;
	private bool useRampResponse;

	private int bunnyHopsDone;

	/// <summary>
	/// Seconds left after a RampLaunch boost during which a bunny hop gets double upward velocity.
	/// </summary>
	private float mRampLaunchWindow;

	private float wheelieDuration;

	private float mStuckTimer;
	/// <summary>
	/// While positive and the body is non-kinematic, FixedUpdate zeroes velocity each step instead
	/// of accelerating.
	/// </summary>
	private float pauseTimer;

	private AudioClip lastClip;

	private AIController AIPlayer;

	private bool finished;

	public int RacerID
	{
		get { return racerID; }
	}

	/// <summary>
	/// Based on the front wheel's renderer, so it reports false when only the frame is on screen.
	/// </summary>
	public bool Visible
	{
		get
		{
			return frontWheel.GetComponent<Renderer>().isVisible;
		}
	}

	/// <summary>
	/// During a switch this reports the lane derived from the target x, not the lane field.
	/// </summary>
	public int Lane
	{
		get
		{
			if (switchingLanes)
			{
				return LaneController.Instance.GetLaneFromOffset(targetLaneCoord);
			}
			else
			{
				return lane;
			}
		}
		set
		{
			lane = value;
		}
	}

	public Rigidbody frame;
	public float pauseTime = 0.5f;

	private bool touchingRear;

	private bool touchingFront;

	private WheelTouch frontWheel;

	private WheelTouch rearWheel;

	/// <summary>
	/// Set by tilt input. FixedUpdate skips applying its constraints for one step when this is set,
	/// then clears it.
	/// </summary>
	private bool hasRotationApplied;

	private bool switchingLanes;
	private float laneTimer;
	private float switchTime;
	private float switchStartPos;

	[SerializeField]
	private LayerMask laneMask;
	[SerializeField]
	private LayerMask bikerMask;

	private float boostTimer;

	private bool downHillTest;

	private float landingTimer;
	private float velocityValue;

	public bool Started
	{
		get { return started; }
	}

	public bool WheelieActive
	{
		get
		{
			if (wheelieState > NOWHEELIE)
			{
				return true;
			}

			return false;
		}
	}

	private int _rampState;

	public int RampState
	{
		get { return _rampState; }
		private set
		{
			_rampState = value;
		}
	}

	/// <summary>
	/// Every transition to NOAIR clears the bunny hop count and ramp state. For the main player it
	/// also turns camera y-follow back on.
	/// </summary>
	public int LandingState
	{
		get { return _landingState; }
		private set
		{
			_landingState = value;

			switch (_landingState)
			{
				case NOAIR:
					bunnyHopsDone = 0;
					RampState = R_NORAMP;

					if (MainPlayer == this)
					{
						CameraManager.SetData("FollowRiderLaneHeight", "yFollowEnabled", true);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Shared timer. It counts the bail and recovery phases and also times the 0.5 s barrier boost.
	/// </summary>
	private float bailTimer;
	private bool isBarrierBoost;

	public int BailState
	{
		get { return _bailState; }
		private set
		{
			_bailState = value;
		}
	}

	private float bunnyHopStartY;

	public int LapsCompleted
	{
		get { return lapsCompleted; }
	}

	private LayerMask bailMask;

	private Quaternion endBailRotation;

	private SphereCollider bailCollider;

	private int lapsCompleted;
	private float lapTimer;

	/// <summary>
	/// Both racerID and lane get the same index from RequestLane, and the bike is moved to that
	/// lane's x. The onPlace subscription made here is removed in OnDestroy.
	/// </summary>
	private void Awake()
	{
		AIPlayer = GetComponent<AIController>();

		if (LaneController.Instance != null)
		{
			racerID = lane = LaneController.Instance.RequestLane();
			transform.position = new Vector3(LaneController.Instance.GetOffsetFromtLane(lane), transform.position.y, transform.position.z);
			GamePlayUI.PositionMeter.Instance.onPlace += onPlace;
			positionLabel = GameObject.Find("PositionLabel").GetComponent<UILabel>();
		}
	}

	/// <summary>
	/// Transform.Find with a plain name only searches direct children. TrainingWheels, WheelRear
	/// and WheelFront must exist there, or these lookups throw. LaneSwitching runs for the object's
	/// whole life.
	/// </summary>
	private void Start()
	{
		if (LaneController.Instance != null)
		{
			transform.position = new Vector3(LaneController.Instance.GetOffsetFromtLane(lane), transform.position.y, transform.position.z);
		}

		currentMaxSpeed = CharStats.maxSpeed;

		trainingWheels = transform.Find("TrainingWheels").gameObject;

		rearWheel = transform.Find("WheelRear").GetComponent<WheelTouch>();
		frontWheel = transform.Find("WheelFront").GetComponent<WheelTouch>();
		bailCollider = GetComponent<SphereCollider>();

		ItemEffectHandler.Instance.registerPlayer(this);

		inputScript = GetComponent<InputManager>();

		StartCoroutine(LaneSwitching());
	}

	private Item currentItem;

	private void Update()
	{
		if (this == MainPlayer)
		{
			// Squared speed over squared max speed, scaled by 3. At max speed the pitch is 3. At
			// half speed it is 0.25 × 3 = 0.75. At rest 0 is clamped up to 0.4.
			float multiplier = (frame.velocity.sqrMagnitude / (CharStats.maxSpeed * CharStats.maxSpeed)) * 3f;
			float pitchClamp = Mathf.Clamp(multiplier, 0.4f, 3.75f);

			DarkTonic.MasterAudio.PlaylistController.InstanceByName("BikePL").ActiveAudioSource.pitch = pitchClamp;
		}

		lapTimer += Time.deltaTime;

		// Wheel contact is sampled once per frame. The landing logic and the tilt input both read
		// these cached flags.
		touchingRear = rearWheel.isTouchingGround();
		touchingFront = frontWheel.isTouchingGround();

		if (started && !frame.isKinematic)
		{
			// Every 0.25 s the position is compared with the last sample. A move under 0.01 units
			// (square root of 0.0001) counts as stuck, and the bike respawns one unit up and three
			// along +z.
			if (mStuckTimer > 0.25f)
			{
				if (Vector3.SqrMagnitude(mLastPosition - transform.position) > 0.0001f)
				{
					mLastPosition = transform.position;
				}
				else
				{
					RespawnPlayer(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z + 3f));
				}

				mStuckTimer = 0f;
			}

			mStuckTimer += Time.deltaTime;
		}

		// Countdown for the ramp-launch double hop window.
		if (mRampLaunchWindow > 0)
		{
			mRampLaunchWindow -= Time.deltaTime;
		}

		switch (boostState)
		{
			case RAMPUP:
				// The cap is interpolated from the base max speed, not the current cap. With
				// maxSpeed 20, boost target 30, rampUpTime 0.5 and boostTimer 0.25, the cap is 25.
				// Velocity keeps its own direction while moving along -z, otherwise it is pointed
				// along the bike's forward axis.
				currentMaxSpeed = Mathf.Lerp(CharStats.maxSpeed, boostNewMaxSpeed,
					boostTimer / CharStats.rampUpTime);

				if (!frame.isKinematic)
				{
					frame.velocity = (frame.velocity.z < 0 ? frame.velocity.normalized : transform.forward) * currentMaxSpeed;
				}

				if (boostTimer < CharStats.rampUpTime)
				{
					boostTimer += Time.deltaTime;
				}
				else
				{
					boostTimer = 0f;
					boostState = HOLD;
				}
				break;
			case HOLD:
				if (!frame.isKinematic)
				{
					frame.velocity = frame.velocity.normalized * currentMaxSpeed;
				}

				if (boostTimer < CharStats.boostHoldTime)
				{
					boostTimer += Time.deltaTime;
				}
				else
				{
					boostTimer = 0f;
					boostState = RAMPDOWN;
				}
				break;
			case RAMPDOWN:
				currentMaxSpeed = Mathf.Lerp(boostNewMaxSpeed, CharStats.maxSpeed,
					boostTimer / CharStats.rampDownTime);
				frame.velocity = frame.velocity.normalized * currentMaxSpeed;
				if (boostTimer < CharStats.rampDownTime)
				{
					boostTimer += Time.deltaTime;
				}
				else
				{
					currentMaxSpeed = CharStats.maxSpeed;
					boostTimer = 0f;
					boostState = NOBOOST;

					CameraManager.SetData("FollowRiderLaneHeight", "boosting", false);
				}
				break;
		}

		switch (LandingState)
		{
			case NOAIR:
				// Leaving the ground requires both wheels off, no bail and a started race. The
				// speed at takeoff is stored here.
				if (!touchingFront && !touchingRear  && BailState == NOBAIL && started)
				{
					useBounceGravity = true;
					LandingState = AIR;

					velocityValue = frame.velocity.magnitude;
				}

				if (BailState == NOBAIL)
				{
					float zAngle = transform.rotation.eulerAngles.z;
					float xAngle = transform.rotation.eulerAngles.x;

					// Euler angles are in 0..360. A roll between 90 and 270 with pitch within 25
					// degrees of level means the bike is lying upside down on the track.
					if (zAngle > 90 && zAngle < 270)
					{
						if (xAngle < 25 || xAngle > 335)
						{
							startBail();
						}
					}

					// Grounded frames clear the air flags. tilted lets the pitch clamp apply
					// again, and flipped picks which landing reward the next jump can give.
					tilted = false;
					flipped = false;
				}

				// Stall detection. Dropping below speed 1 starts a timer, and only rising above 5
				// stops it. If the bike is still counting 1.5 s later, it gets a RampBoost. For
				// example, crawling at speed 3 for 1.5 s after a stop still triggers the boost.
				if (started)
				{
					if (frame.velocity.magnitude > 5)
					{
						counting = false;
					}

					if (frame.velocity.magnitude < 1)
					{
						if (frame.velocity.magnitude > -1)
						{
							if (!counting)
							{
								counting = true;
								stallStartTime = Time.time;
							}
						}
					}

					if (counting && Time.time > (stallStartTime + 1.5f))
					{
						counting = false;

						boost(Boost.BoostType.RampBoost);
					}
				}
				break;

			case AIR:
				// A roll past 90 degrees at any time in the air marks the jump as a flip.
				float currentZAngle = transform.eulerAngles.z;
				if (currentZAngle > 90 || currentZAngle < -90)
				{
					flipped = true;
				}

				if (frame.position.y > CameraManager.Instance.transform.position.y)
				{
					CameraManager.SetData("FollowRiderLaneHeight", "yFollowEnabled", true);
				}

				// Once the bike falls below the height where a bunny hop began, camera y-follow
				// resumes. The start height is set to -500 so this fires once per hop.
				if (bunnyHopsDone >= 1)
				{
					if (bunnyHopStartY > frame.position.y)
					{
						bunnyHopStartY = -500;
						CameraManager.SetData("FollowRiderLaneHeight", "yFollowEnabled", true);
					}
				}

				// Touching down with roll past 90, or pitch between 60 and 300 (more than 60
				// degrees from level either way), is a crash.
				if (touchingFront || touchingRear)
				{
					if (BailState == NOBAIL)
					{
						float xAngle = transform.rotation.eulerAngles.x;
						if (currentZAngle > 90 || currentZAngle < -90 || (xAngle > 60 && xAngle < 300))
						{
							startBail();
						}
					}
				}

				// If startBail ran above, its switch to NOAIR already reset RampState, so this
				// block is skipped. With a goodAngleLandingWindow of 20, pitch must be under 20 or
				// over 340 to reward. Only the main player gets the message, boost and counters,
				// but any racer returns to NOAIR here.
				if (RampState == R_RAMP && BailState != BAIL)
				{
					if (touchingFront || touchingRear)
					{
						float xAngle = transform.rotation.eulerAngles.x;
						if (xAngle < CharStats.goodAngleLandingWindow || xAngle > 360 - CharStats.goodAngleLandingWindow)
						{
							if (MainPlayer == this)
							{
								if (!flipped)
								{
									MessageBoard.Instance.postMessage(MessageBoard.MessageType.GoodLanding);
									boost(Boost.BoostType.GoodLandingBoost);

									// Achievements unlock when the counter equals 20 or 100
									// exactly and the user is logged in.
									IDManager.Instance.UO.landings++;

									if (Idnet.User.LoggedIn())
									{
										if (IDManager.Instance.UO.landings == 20)
										{
											IDManager.Instance.UnlockAchievement("Landing Pro");
										}

										if (IDManager.Instance.UO.landings == 100)
										{
											IDManager.Instance.UnlockAchievement("Landing God");
										}
									}
								}
								else
								{
									MessageBoard.Instance.postMessage(MessageBoard.MessageType.GoodFlipLanding);
									boost(Boost.BoostType.GoodFlipLandingBoost);

									IDManager.Instance.UO.flips++;

									if (Idnet.User.LoggedIn())
									{
										if (IDManager.Instance.UO.flips == 20)
										{
											IDManager.Instance.UnlockAchievement("Flip Pro");
										}

										if (IDManager.Instance.UO.flips == 100)
										{
											IDManager.Instance.UnlockAchievement("Flip God");
										}
									}
								}
							}
						}

						LandingState = NOAIR;
					}
				}
				else if (touchingFront && touchingRear)
				{
					LandingState = NOAIR;
				}
				break;
		}

		switch (BailState)
		{
			case BAIL:
				gameObject.GetComponent<SphereCollider>().enabled = true;
				// Each frame the bike is pushed back along its forward axis and spun around x.
				// Velocity is scaled down linearly, so at half of bailTime it is currentMaxSpeed ×
				// 0.5. BAILCORRECTION taps add to bailTimer, which shortens this phase.
				frame.transform.Translate((transform.forward * -CharStats.minBailSpeed) * Time.deltaTime);

				transform.Rotate(Vector3.right * bailRotationAcceleration * Time.deltaTime);
				if (bailTimer < CharStats.bailTime)
				{
					bailTimer += Time.deltaTime;

					float bailProgress = bailTimer / CharStats.bailTime;

					if (!frame.isKinematic)
					{
						frame.velocity = (frame.velocity.normalized * currentMaxSpeed) * (1 - bailProgress);
					}
				}
				else
				{
					// The final rotation is stored as the start of the recovery slerp. All
					// constraints are frozen so physics cannot move the bike while it is turned
					// upright.
					endBailRotation = transform.rotation;
					frame.constraints = RigidbodyConstraints.FreezeAll;
					BailState = RETURN;
					bailTimer = 0f;
				}
				break;
			case RETURN:
				gameObject.GetComponent<SphereCollider>().enabled = false;
				bailTimer += Time.deltaTime;
				// Recovery lasts 0.5 s. The bike slerps from where the bail left it to upright facing
				// y = 180, then physics constraints are released.
				if (bailTimer / 0.5f >= 1f)
				{
					BailState = NOBAIL;
					transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
					bailTimer = 0f;
					bailCollider.enabled = false;
					if (!frame.isKinematic)
					{
						frame.angularVelocity = Vector3.zero;
					}
					// Releasing every constraint here is undone in the next FixedUpdate, which
					// reapplies its freeze set when no tilt or wheelie is active.
					frame.constraints = RigidbodyConstraints.None;
				}
				else
				{
					transform.rotation = Quaternion.Slerp(endBailRotation, Quaternion.Euler(new Vector3(0f, 180f, 0f)),
						bailTimer / 0.5f);
				}
				break;
		}

		// Ends a barrier pop. hitBarrier resets bailTimer, so 0.5 s later the cap returns to
		// maxSpeed and velocity is set straight along -z.
		if (isBarrierBoost)
		{
			bailTimer += Time.deltaTime;
			if (bailTimer > 0.5f)
			{
				isBarrierBoost = false;
				currentMaxSpeed = CharStats.maxSpeed;
				frame.velocity = Vector3.back * currentMaxSpeed;
			}
		}

		// AI riders are always clamped when not bailing. The main player is clamped when neither
		// tilting nor tilted this airtime, or always on mobile.
		if ((MainPlayer != this && BailState == NOBAIL) ||
			(
				MainPlayer == this &&
				((!inputScript.tilting && BailState == NOBAIL && !tilted) ||
					(
						//tilt only works on android and iphone
						(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) &&
						BailState == NOBAIL
					)
					)
			)
		)
		{
			// Pitch is snapped into the range from 28 forward to 322 (38 back). For example, x =
			// 40 becomes 28 and x = 300 becomes 322. Yaw is forced to 180 and roll to 0 at the
			// same time.
			if (transform.rotation.eulerAngles.x > 28f && transform.rotation.eulerAngles.x < 180)
			{
				transform.eulerAngles = new Vector3(28, 180, 0);
			}
			else if (transform.rotation.eulerAngles.x < 322f && transform.rotation.eulerAngles.x > 180)
			{
				transform.eulerAngles = new Vector3(322, 180, 0);
			}
		}
	}

	/// <summary>
	/// Outside a pause, any motion faster than 1 unit/s along +z is zeroed before the usual forward
	/// acceleration. The downward gravity force is applied every non-kinematic step, grounded or
	/// not.
	/// </summary>
	private void FixedUpdate()
	{
		if (!frame.isKinematic)
		{

			if (pauseTimer > 0f)
			{
				pauseTimer -= Time.fixedDeltaTime;

				suddenStop(false);
			}
			else
			{
				if (frame.velocity.z > 1f)
				{
					suddenStop(false);
				}
				processInput(ACCELERATE, 1f);
			}

			frame.AddForce(Vector3.down * CharStats.inAirGravity * Time.fixedDeltaTime);
		}

		// Position x and rotation y/z are frozen unless a tilt or wheelie is rotating the bike.
		// Lane changes still work because LaneSwitching writes the transform directly.
		if (!hasRotationApplied && wheelieState == NOWHEELIE)
		{
			frame.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
		else
		{
			hasRotationApplied = false;
		}
	}

	/// <summary>
	/// A clip only plays when the source is idle and it differs from the last request. lastClip is
	/// updated even when skipped, so a clip requested while another plays is then blocked until a
	/// different one is requested.
	/// </summary>
	private void PlaySound(AudioClip clip)
	{
		if (!GetComponent<AudioSource>().isPlaying && clip != lastClip)
		{
			GetComponent<AudioSource>().clip = clip;
			GetComponent<AudioSource>().Play();
		}

		lastClip = clip;
	}

	public void processInput(int inputType, float leanFactor = 1f)
	{
		// If you're bailing you only correct
		if ((BailState == BAIL && inputType != BAILCORRECTION) || (boostState != NOBOOST && inputType == ACCELERATE))
		{
			return;
		}

		switch (inputType)
		{
			case ACCELERATE:
				{
					if (!started)
					{
						break;
					}

					// Below the cap, force is added. Above it, velocity is clamped to the cap,
					// keeping its direction when moving along -z and otherwise pointing along -z.
					if (frame.velocity.sqrMagnitude <= currentMaxSpeed * currentMaxSpeed)
					{
						frame.AddForce(transform.forward * (CharStats.speedAcceleration + (useRampResponse ? rampAcceleration : 0)));
					}
					else
					{
						frame.velocity = (frame.velocity.z < 0 ?
											frame.velocity.normalized :
											Vector3.back) * currentMaxSpeed;
					}

					break;
				}
			case TILTFORWARD:
				{
					// Tilting only works in the air. The main player rotates freely and sets
					// tilted to lift the pitch clamp. AI only rotates while pitch is under 30 or
					// over 320.
					if (!touchingFront && !touchingRear)
					{
						if (MainPlayer == this)
						{
							frame.freezeRotation = true;

							transform.Rotate(Vector3.right * CharStats.flipSpeedForward * Time.deltaTime * leanFactor);
							hasRotationApplied = true;
							tilted = true;
						}
						else
						{
							if (transform.rotation.eulerAngles.x < 30f || transform.rotation.eulerAngles.x > 320f)
							{
								frame.freezeRotation = true;

								transform.Rotate(Vector3.right * rotationAcceleration * Time.deltaTime * leanFactor);
								hasRotationApplied = true;
							}
						}
					}

					break;
				}
			case TILTBACK:
				{
					if (!touchingFront && !touchingRear)
					{
						if (MainPlayer == this)
						{
							frame.freezeRotation = true;

							transform.Rotate(-Vector3.right * CharStats.flipSpeedBackward * Time.deltaTime * leanFactor);
							hasRotationApplied = true;
							tilted = true;
						}
						else
						{
							if (transform.rotation.eulerAngles.x < 30f || transform.rotation.eulerAngles.x > 320f)
							{
								frame.freezeRotation = true;

								transform.Rotate(-Vector3.right * rotationAcceleration * Time.deltaTime * leanFactor);
								hasRotationApplied = true;
							}
						}
					}

					break;
				}
			case SWITCHLANEUP:
				{
					if (!started)
					{
						break;
					}

					// A lane collider within 1.6 units whose bounds the +x ray hits, and whose
					// centre is over 0.2 away in x, blocks the move. The collider within 0.2 in x
					// is the current piece. If both share a name or a z position, the lane counts
					// as free.
					Collider[] colliders = Physics.OverlapSphere(frame.transform.position, 1.6f, laneMask);

					bool laneAvailable = true;

					Collider currentCol = null;
					Collider targetCol = null;

					for (int i = 0; i < colliders.Length; i++)
					{
						Collider col = colliders[i];

						Ray midRay = new Ray(transform.position, Vector3.right);
						Physics.Raycast(midRay, 1.6f);

						if (col.bounds.IntersectRay(midRay))
						{
							if (Mathf.Abs(transform.position.x - col.transform.position.x) > 0.2f)
							{
								laneAvailable = false;
								targetCol = col;
							}
						}

						if (Mathf.Abs(transform.position.x - col.transform.position.x) < 0.2f)
						{
							currentCol = col;
						}
					}

					if (currentCol != null && targetCol != null)
					{
						if (currentCol.name == targetCol.name || currentCol.transform.position.z == targetCol.transform.position.z)
						{
							laneAvailable = true;
						}
					}

					// Lanes run from 0 to 3, so an upward switch stops at 3.
					if (laneAvailable && lane != 3)
					{
						switchStartPos = transform.position.x;
						targetLaneCoord = LaneController.Instance.GetOffsetFromtLane(++lane);
						// A shorter distance gets a shorter switch. With a distance of 0.5, time
						// is laneSwitchTime × (1 − 0.5/1.75) ≈ 0.71 × laneSwitchTime. Distances of
						// 1 or more use the full time.
						switchTime = CharStats.laneSwitchTime * (Mathf.Abs(switchStartPos - targetLaneCoord) < 1 ? (1 - (Mathf.Abs(switchStartPos - targetLaneCoord) / 1.75f)) : 1);

						switchingLanes = true;
						laneTimer = 0;
						if (this == MainPlayer)
						{
							DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Whoosh");
						}
					}
					break;
				}
			case SWITCHLANEDOWN:
				{
					if (!started)
					{
						break;
					}

					bool laneAvailable = true;
					Collider[] colliders = Physics.OverlapSphere(frame.transform.position, 1.6f, laneMask);

					Collider currentCol = null;
					Collider targetCol = null;

					for (int i = 0; i < colliders.Length; i++)
					{
						Collider col = colliders[i];

						Ray midRay = new Ray(transform.position, Vector3.left);
						Physics.Raycast(midRay, 1.6f);

						if (col.bounds.IntersectRay(midRay))
						{
							if (Mathf.Abs(transform.position.x - col.transform.position.x) > 0.2f)
							{
								laneAvailable = false;
								targetCol = col;
							}
						}

						if (Mathf.Abs(transform.position.x - col.transform.position.x) < 0.2f)
						{
							currentCol = col;
						}
					}

					if (currentCol != null && targetCol != null)
					{
						if (currentCol.name == targetCol.name || currentCol.transform.position.z == targetCol.transform.position.z)
						{
							laneAvailable = true;
						}
					}

					// A downward switch stops at lane 0. The overlap test mirrors SWITCHLANEUP
					// with the ray along -x.
					if (laneAvailable && lane != 0)
					{
						switchStartPos = transform.position.x;
						targetLaneCoord = LaneController.Instance.GetOffsetFromtLane(--lane);
						switchTime = CharStats.laneSwitchTime * (Mathf.Abs(switchStartPos - targetLaneCoord) < 1 ? (1 - (Mathf.Abs(switchStartPos - targetLaneCoord) / 1.75f)) : 1);
						switchingLanes = true;
						laneTimer = 0;
						if (this == MainPlayer)
						{
							DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Whoosh");
						}
					}
					break;
				}
			case STOMPDOWN:
				{
					// Applied once per call, and only while in the air.
					if (LandingState == AIR)
					{
						frame.AddForce(Vector3.down * 1000000f);
					}

					break;
				}
			case BAILCORRECTION:
				{
					if (BailState == BAIL)
					{
						// Each tap moves the bail timer forward by tapTimeAdded, which ends the
						// crash sooner.
						bailTimer += CharStats.tapTimeAdded;
					}

					break;
				}
			case ITEM:
				{
					if (currentItem != null)
					{
						useCurrentItem();
					}
					break;
				}
			case SLIDE:
				{
					break;
				}
			case BUNNYHOP:
				{
					doBunnyHop();
					break;
				}
		}
	}

	private void doBunnyHop()
	{
		// The hop count is limited per airtime and cleared by the LandingState setter on
		// touchdown. Off a ramp, camera y-follow is paused until Update sees the bike drop below
		// its start height. Inside the ramp-launch window the upward velocity is doubled.
		if (BailState == NOBAIL && bunnyHopsDone < CharStats.bunnyHopsAllowedBeforeLanding)
		{
			bunnyHopStartY = frame.position.y;

			if (RampState == R_NORAMP)
			{
				CameraManager.SetData("FollowRiderLaneHeight", "yFollowEnabled", false);
			}
			CameraManager.SetData("FollowRiderLaneHeight", "currentLaneY", frame.position.y);

			float upBoost = mRampLaunchWindow <= 0f ? CharStats.bunnyHopUpVelocity : CharStats.bunnyHopUpVelocity * 2f;

			frame.velocity += transform.up * upBoost;
			bunnyHopsDone++;
		}
	}

	public void exitDownHill()
	{
		downHillTest = false;
	}

	/// <summary>
	/// Ground and landing boosts also start the camera boost effect. RampBoost does not, and
	/// RampLaunch only opens the one-second double-hop window.
	/// </summary>
	public void boost(Boost.BoostType bt)
	{

		switch (bt)
		{
			case Boost.BoostType.GroundBoost:
				doBoostCamera();
				doBoost(CharStats.maxSpeed + CharStats.groundBoostSpeed);
				break;
			case Boost.BoostType.GoodLandingBoost:
				doBoostCamera();
				doBoost(CharStats.maxSpeed + CharStats.goodLandingBoostSpeed);
				break;
			case Boost.BoostType.GoodFlipLandingBoost:
				doBoostCamera();
				doBoost(CharStats.maxSpeed + CharStats.goodFlipLandingBoostSpeed);
				break;
			case Boost.BoostType.RampBoost:
				doBoost(CharStats.maxSpeed + CharStats.rampBoostSpeed);
				break;
			case Boost.BoostType.RampLaunch:
				mRampLaunchWindow = 1.0f; // One second to get a double boost
				break;
		}
	}

	/// <summary>
	/// Ignored while bailing. Calling during a running boost restarts RAMPUP from zero with the new
	/// target.
	/// </summary>
	public void doBoost(float newMaxSpeed)
	{
		if (BailState != NOBAIL)
		{
			return;
		}

		boostNewMaxSpeed = newMaxSpeed;
		boostState = RAMPUP;
		boostTimer = 0f;
	}

	void doBoostCamera()
	{
		if (MainPlayer == this)
		{
			CameraManager.SetData("FollowRiderLaneHeight", "boosting", true);
			CameraManager.SetData("FollowRiderLaneHeight", "boostDuration", CharStats.rampUpTime + CharStats.boostHoldTime + CharStats.rampDownTime);
		}
	}

	/// <summary>
	/// The wheelie lasts as long as a boost's ramp-up plus hold.
	/// </summary>
	public void wheelie()
	{
		StartCoroutine(wheelieLogic(CharStats.rampUpTime + CharStats.boostHoldTime));
	}

	public void stop()
	{
		// A lap only counts if laps remain and more than 3 s have passed since the last counted
		// one, so repeated trigger calls within that time are not counted.
		if (lapsCompleted < LapHandler.Instance.numberOfLaps && lapTimer > 3f)
		{
			if(MainPlayer == this){
				MessageBoard.Instance.postLap();
			}
			lapTimer = 0f;
			lapsCompleted++;
		}

		// On the final lap the input source is disabled, the states are reset and this component
		// is disabled, which stops Update and FixedUpdate. Coroutines started by this component
		// keep running.
		if (lapsCompleted == LapHandler.Instance.numberOfLaps)
		{
			if (!frame.isKinematic)
			{
				Debug.Log(name + " Finished " + MessageBoard.Instance.printTime());
				if (AIPlayer.enabled == false)
				{
					GetComponent<InputManager>().enabled = false;
				}
				else
				{
					GetComponent<AIController>().enabled = false;
				}
				BailState = NOBAIL;
				boostState = NOBOOST;

				CameraManager.SetData("FollowRiderLaneHeight", "boosting", false);

				LandingState = NOAIR;
				wheelieState = NOWHEELIE;
				this.enabled = false;
			}

			// Only the network owner reports the finish, and only once. The main player switches
			// to the end-race camera. Other racers slide into the lane given by finishing order.
			if (GetComponent<PhotonView>().isMine && !finished)
			{
				finished = true;
				Client.Instance.photonView.RPC("PlayerFinish", PhotonTargets.All, this == MainPlayer, 
					GetComponent<NetworkPlayer>().co.name, MessageBoard.Instance.timeSinceStart);

				if (this == MainPlayer)
				{
					CameraManager.SetData("EndRace", "rider", gameObject);
					CameraManager.SetCameraBehavior("EndRace");
				}
				else
				{
					FreezeFinish(Client.Instance.playersFinished - 1);
				}
			}
		}
		else
		{
			if (this == MainPlayer)
			{
				MessageBoard.Instance.postMessage(MessageBoard.MessageType.Lap);
			}
		}
	}

	/// <summary>
	/// The finishing place is used as a lane index. The bike becomes kinematic, so only
	/// LaneSwitching moves it, and that coroutine still runs after stop disables the component.
	/// </summary>
	public void FreezeFinish(int place)
	{
		switchStartPos = transform.position.x;
		targetLaneCoord = LaneController.Instance.GetOffsetFromtLane(place);
		switchTime = CharStats.laneSwitchTime * (Mathf.Abs(switchStartPos - targetLaneCoord) < 1 ? (1 - (Mathf.Abs(switchStartPos - targetLaneCoord) / 1.75f)) : 1);

		switchingLanes = true;
		laneTimer = 0;

		frame.isKinematic = true;
	}

	public void hitBarrier(bool isItemAttack)
	{
		// During a wheelie a barrier is popped over instead of causing a crash. The bike gets an
		// upward force and a fixed speed along -z for 0.5 s. Item attacks always cause a bail.
		if (wheelieState != NOWHEELIE && !isItemAttack)
		{
			if (this == MainPlayer)
			{
				MessageBoard.Instance.postMessage(MessageBoard.MessageType.BarrierPop);
			}
			frame.AddForce(transform.up * avoidForce);
			isBarrierBoost = true;
			currentMaxSpeed = barrierBoostSpeed;
			frame.velocity = Vector3.back * currentMaxSpeed;
			bailTimer = 0f;
		}
		else
		{
			startBail();
		}
	}

	public void hitDirtPatch(bool leaving)
	{
		if (BailState == NOBAIL)
		{
			// Entering caps speed at 0.2 × maxSpeed, so a maxSpeed of 20 becomes 4. Ignored while
			// bailing.
			currentMaxSpeed = leaving ? CharStats.maxSpeed : dirtPatchPercentage * CharStats.maxSpeed;
		}
	}

	public void lap(float zPos)
	{
		// Only z changes. Lane, height and velocity are kept.
		transform.position = new Vector3(transform.position.x, transform.position.y, zPos);
	}

	private IEnumerator LaneSwitching()
	{
		while (true)
		{
			// Lane Changing Event
			if (switchingLanes)
			{
				if (laneTimer < switchTime)
				{
					laneTimer += Time.deltaTime;
					float t = laneTimer / switchTime;
					// An ease-in curve of 1 − cos(t·π/2). At half time t is about 0.29, so the
					// move starts slowly and finishes fast. Mathf.Lerp clamps t, so an
					// overshooting last frame still lands exactly on the target.
					t = 1 - Mathf.Cos(t * Mathf.PI * 0.5f);
					transform.position = new Vector3(Mathf.Lerp(switchStartPos, targetLaneCoord, t),
						transform.position.y, transform.position.z);
				}
				else
				{
					switchingLanes = false;
					laneTimer = 0;
				}
			}

			yield return null;

		}
	}

	private IEnumerator wheelieLogic(float duration)
	{
		wheelieDuration = duration;

		// A second call while one runs sends the running coroutine back to the lean-back phase.
		// The new coroutine then finds the state above NOWHEELIE and ends at once.
		if (wheelieState != NOWHEELIE)
		{
			wheelieState = BEGINWHEELIE;
		}

		if (wheelieState == NOWHEELIE)
		{
			wheelieState = BEGINWHEELIE;
			frame.freezeRotation = true;

			while (wheelieState > NOWHEELIE)
			{
				switch (wheelieState)
				{
					// Start Wheelie
					case BEGINWHEELIE:
						{
							// Lean back
							transform.Rotate(-Vector3.right * rotationAcceleration * Time.deltaTime);

							// Check if done
							if (Mathf.Abs(transform.rotation.eulerAngles.x - 322) < 3f)
							{
								wheelieState = RETURN;

								// wait till duration is up
								yield return new WaitForSeconds(wheelieDuration);
							}
							else if (!touchingFront && !touchingRear)
							{
								wheelieState = NOWHEELIE;
								yield return null;
							}
							else
							{
								// Wait for next frame
								yield return null;
							}
							break;
						}
					// Return to proper tilt
					case RETURN:
						{
							// Forward tilt
							transform.Rotate(Vector3.right * rotationAcceleration * Time.deltaTime);

							// Done when you hit it or you leave the track
							if (touchingFront || (!touchingFront && !touchingRear))
							{
								wheelieState = NOWHEELIE;
								frame.freezeRotation = false;
							}

							// Wait for next frame
							yield return null;
							break;
						}
				}
			}
		}
	}

	GameObject trainingWheels;
	public Transform twheelEffect;

	private void startBail()
	{
		// Disabled racers, including ones that have finished, cannot bail.
		if (!enabled)
		{
			return;
		}

		// Active training wheels absorb one crash and are then hidden. A call during an ongoing
		// bail also just hides them.
		if (trainingWheels.activeSelf || BailState == BAIL)
		{
			//only one chance
			trainingWheels.SetActive(false);
			return;
		}

		if (this == MainPlayer && BailState != BAIL)
		{
			Client.Instance.bails++;
			MessageBoard.Instance.postMessage(MessageBoard.MessageType.Bail);

			PlaySound(CharStats.BailSounds[Random.Range(0, CharStats.BailSounds.Length)]); // Random each time is fun

			IDManager.Instance.UO.bails++;
			if (Idnet.User.LoggedIn() && IDManager.Instance.UO.bails == 100)
			{
				IDManager.Instance.UnlockAchievement("Pain Filled");
			}
		}

		velocityValue = frame.velocity.sqrMagnitude;
		BailState = BAIL;
		bailTimer = 0f;
		bailCollider.enabled = true;

		//lose all upgrades, and remove associated camera effects
		if (boostState != NOBOOST)
		{
			boostState = NOBOOST;

			CameraManager.SetData("FollowRiderLaneHeight", "boosting", false);
			currentMaxSpeed = CharStats.maxSpeed;
		}

		//revert back to normal
		if (velocityValue > currentMaxSpeed * currentMaxSpeed)
		{
			velocityValue = currentMaxSpeed;
		}

		// Going to NOAIR also clears the bunny hop count and ramp state through the setter.
		LandingState = NOAIR;
		downHillTest = false;
	}

	/// <summary>
	/// Turns on physics and the started flag that gates acceleration, lane changes and stuck
	/// checks. It also starts reporting position every 0.25 s.
	/// </summary>
	public void onStart()
	{
		started = true;
		frame.isKinematic = false;

		if (this == TiltControls.MainPlayer)
		{
			CameraManager.SetData("FollowRiderLaneHeight", "rider", gameObject);
			CameraManager.SetData("FollowRiderLaneHeight", "currentLaneY", 0f);
			CameraManager.SetCameraBehavior("FollowRiderLaneHeight");
		}

		StartCoroutine(positionPoster());
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.tag == "Obstacle")
		{
			suddenStop(false);
		}
	}

	/// <summary>
	/// With shouldPause, FixedUpdate keeps zeroing velocity for pauseTime seconds of non-kinematic
	/// steps.
	/// </summary>
	public void suddenStop(bool shouldPause)
	{
		if (!frame.isKinematic)
		{
			frame.velocity = Vector3.zero;
		}
		currentMaxSpeed = CharStats.maxSpeed;
		if (shouldPause)
		{
			pauseTimer = pauseTime;
		}
	}

	public void RespawnPlayer(Vector3 position)
	{
		// The pause only counts down once physics returns. The bike stays kinematic for 0.5 s
		// until SetKinimatic, then velocity stays zeroed for pauseTime more.
		frame.isKinematic = true;
		suddenStop(true);

		if (BailState == BAIL)
		{
			BailState = NOBAIL;
			bailCollider.enabled = false;
		}

		transform.position = position;
		transform.eulerAngles = new Vector3(0f, -180f, 0f);

		boostState = NOBOOST;

		PlaySound(CharStats.BailSounds[Random.Range(0, CharStats.BailSounds.Length)]);

		// The lane is rederived from the new x so lane switching continues from the right index.
		lane = LaneController.Instance.GetLaneFromOffset(transform.position.x);
		Invoke("SetKinimatic", 0.5f);

		if (this == MainPlayer)
		{
			MessageBoard.Instance.postMessage(MessageBoard.MessageType.Killed);
		}
	}

	/// <summary>
	/// Restores physics after a respawn and restarts the stuck timer so the bike is not judged
	/// stuck at once.
	/// </summary>
	private void SetKinimatic()
	{
		frame.isKinematic = false;
		frame.velocity = Vector3.zero;
		boostState = NOBOOST;
		mStuckTimer = 0f;
	}

	public void rampResponse(bool enteringRamp)
	{
		// The argument only toggles the extra acceleration. RampState becomes R_RAMP either way
		// and is only cleared on landing.
		useRampResponse = enteringRamp;
		RampState = R_RAMP;
	}

	public void assignItem(Item newItem)
	{
		// Only one item is held at a time. Pickups while holding one or bailing are dropped.
		if (currentItem == null && BailState == NOBAIL)
		{
			currentItem = newItem;

			// AI racers use an item at once unless its sprite name is Lightning.
			if (AIPlayer.enabled && currentItem._ButtonSpriteName != "Lightning")
			{
				useCurrentItem();
			}

			if (this == MainPlayer)
			{
				InGamePanel.Instance.itemButton.transform.parent.GetComponent<GamePlayUI.ItemButton>().ButtonDownName = newItem._ButtonSpriteDown;
				InGamePanel.Instance.itemButton.spriteName = newItem._ButtonSpriteName;
				InGamePanel.Instance.itemButton.enabled = true;
			}
		}
	}

	private void useCurrentItem()
	{
		if (this == MainPlayer && currentItem._ButtonSpriteName == "Lightning")
		{
			print("Used Lightning");
			IDManager.Instance.UO.lightnings++;
			if (Idnet.User.LoggedIn())
			{
				if (IDManager.Instance.UO.lightnings == 20)
				{
					IDManager.Instance.UnlockAchievement("Zeus");
				}
			}
		}

		// The effect runs before the slot is cleared. assignItem ignores new pickups until this
		// point.
		currentItem.itemEffect(this);
		currentItem = null;
	}

	public void activateTrainingWheels()
	{
		if (this == MainPlayer)
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound("Tires");
		}
		trainingWheels.SetActive(true);
	}

	UILabel positionLabel;

	private IEnumerator positionPoster()
	{
		while (true)
		{
			// Reports z progress every 0.25 s until the object is destroyed.
			GamePlayUI.PositionMeter.Instance.updateIndicator(racerID, transform.position.z, this == MainPlayer);

			yield return new WaitForSeconds(0.25f);
		}
	}

	bool tilting;
	bool counting;
	bool tilted = false;
	bool flipped = false;

	float stallStartTime;

	public void onPlace(int[] placement)
	{
		// placement is indexed by racerID. The main player's label only changes when the place
		// differs and the racer is started and enabled, but place is always stored.
		if (this == MainPlayer && place != placement[racerID] && started && enabled)
		{
			positionLabel.text = MessageBoard.Instance.placeToLabel(placement[racerID]);
		}

		place = placement[racerID];
	}

	/// <summary>
	/// Undoes the registrations. The player tag at this racer's index is hidden.
	/// </summary>
	private void OnDestroy()
	{
		LaneController.Instance.racers--;
		Client.Instance.startingLine.onStart -= onStart;
		GamePlayUI.PositionMeter.Instance.onPlace -= onPlace;

		InGamePanel.Instance.playertags[racerID].gameObject.SetActive(false);

		ItemEffectHandler.Instance.unRegisterPlayer(this);
	}

	InputManager inputScript;
}
