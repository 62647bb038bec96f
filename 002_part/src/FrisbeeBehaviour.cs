/*
 * Moves a frisbee through a set of states. While it is Ready or PickedUp, Update follows the first
 * touch, drags the kinematic body around the spawn point and throws it when the finger lifts fast
 * enough. Once it is Flying, FixedUpdate drains queued boosts, applies a lift-versus-gravity rule,
 * steers from mouse, tap or tilt input and banks the disc. Trigger and collision callbacks, plus
 * the public enter methods, move it into the tunnel, water, crash, goal and out-of-bounds states.
 * enterState applies the rigidbody settings, boost clearing and scene-controller notifications for
 * each state.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class FrisbeeBehaviour : MonoBehaviour
{
	/// <summary>
	/// A release counts as a throw only if 8 times the smoothed drag speed reaches MIN_SPEED; the
	/// throw itself is always launched with MAX_SPEED.
	/// </summary>
	private const float MIN_SPEED = 10f;
	private const float MAX_SPEED = 10000f;

	/// <summary>
	/// Seconds over which the launch force from Shoot is spread by the boost queue.
	/// </summary>
	private const float SHOOT_BOOST_TIME = 0.6f;

	private const float MAX_THROW_ANGLE = 2.0f;			// max 2 degrees left or right when throwing (this avoids that throwing the frisbee doesn't accidentally go into the crowd)
	/// <summary>
	/// A release whose heading differs from the disc's yaw by more than this is not thrown at all.
	/// </summary>
	private const float MAX_THROW_ANGLE_BEFORE_SHOT_IS_CANCELLED = 90f; // avoids shots of clipping through the ground and flying into the void

	/// <summary>
	/// Caps tilt input and also scales tap and mouse steering, so the steering angle per step is at
	/// most this times steeringStrength.
	/// </summary>
	private const float MAX_ACCELEROMETER_INPUT = 0.4f;

	/// <summary>
	/// Clearance band that FixedUpdate uses to choose between adding lift and gravity or damping
	/// vertical speed.
	/// </summary>
	private const float DESIRED_DISTANCE_TO_GROUND_MIN = 18f;
	private const float DESIRED_DISTANCE_TO_GROUND_MAX = 26f;

	private const float LIFT_MULTIPLIER = 0.006f;		// change this to alter how quickly the frisbee looses altitude
	/// <summary>
	/// Added straight to vertical velocity each physics step, not scaled by time, while Crashed;
	/// combined with lift while Flying.
	/// </summary>
	private static readonly float GRAVITY = -0.3f;		// a lower value better emphasizes the problems of normal physics in this game
	private static readonly float GRAVITY_CRASHED_INTO_WATER = -1f;		// make the frisbee sink fast
	private const float DRAG_NORMAL = 0.3f;
	private const float DRAG_CRASHED = 1f;
	private const float DRAG_CRASHED_INTO_WATER = 30f;

	private const float TAP_STEERING_ZONE_SIZE = 0.4f;	// touching less or more than x% from the left/right half of the screen
	/// <summary>
	/// Per-step blend factors for targetSteeringRotation: 0.1 while one side is held, 0.5 when
	/// easing back to straight. The 0.1 value is also used as low-speed drag and as the trail-time
	/// scale.
	/// </summary>
	private const float TAP_STEERING_LERP_TOUCHED = 0.1f;
	private const float TAP_STEERING_LERP_UNTOUCHED = 0.5f;

	private float lift = 0f;
	private float launchSpeed = 0f;

	private Transform thisTransform;
	private Vector3 initialPosition;
	public Rigidbody thisRigidbody;
	/// <summary>
	/// Horizontal (x,z) speed, refreshed each physics step while Flying.
	/// </summary>
	public float discSpeed = 0f;
	public ParticleEmitter particle;
	public TrailRenderer stripesLeft;
	public TrailRenderer stripesRight;
	public bool inspectorShoot = false;
	private GameObject dropShadow;

	private bool autoShoot = false;

	/// <summary>
	/// Cleared at the start of every FixedUpdate and set only when castDistanceToGroundRay hits, so
	/// distanceToGround holds an old value unless this is true.
	/// </summary>
	private bool distanceToGroundIsValid = false;
	private float distanceToGround = 0f;
	private RaycastHit distanceToGroundRayHit;

	/// <summary>
	/// Largest velocity seen while Flying, compared by squared magnitude including y; this class
	/// never resets it.
	/// </summary>
	private Vector3 maxVelocity;

	private GameController gameCont;
	private GameSceneController gameSceneCont;

	public AudioSource flightSoundObject;
	public AudioClip shootSound;
	public AudioClip enterTunnelSound;
	public AudioSource insideTunnelLoopSound;
	public AudioClip exitTunnelSound;
	public AudioClip crashSound;
	public AudioClip crashGroundSound;
	public AudioClip crashWaterSound;
	public AudioClip enterSpeedzoneSound;
	public AudioSource insideSpeedzoneLoopSound;
	private const float SPEEDZONE_LOOPSOUND_VOLUME_FADE_SPEED = 2f;
	/// <summary>
	/// Count of speed zones the disc is inside. With overlapping zones, the entry sound and loop
	/// start only on the first entry, and the loop stops only when the last zone is left.
	/// </summary>
	private int isInSpeedZoneCounter = 0;
	/// <summary>
	/// Update fades the loop volume toward 1 or 0 based on this flag; crash and out-of-bounds
	/// states clear it.
	/// </summary>
	private bool speedzoneLoopSoundShouldPlay = false;

	/// <summary>
	/// Changed only through enterState.
	/// </summary>
	private State state;

	private const float GOAL_REACHED_TARGET_SPEED = 1000f;
	private GoalReachedTargets goalReachedTargets;
	private Transform goalReachedFlyToTarget;

	/// <summary>
	/// steeringRotation chases targetSteeringRotation each physics step and is applied to velocity;
	/// input code writes only the target.
	/// </summary>
	private Quaternion steeringRotation = Quaternion.identity;
	private Quaternion targetSteeringRotation = Quaternion.identity;

	private Animation tunnelTargetAnimation;
	private GameObject tunnelTargetObject;
	private GameObject tunnelColliderObject;
	private TunnelType tunnelType;
	/// <summary>
	/// Time.time when the tunnel began; it drives the pull and drag ramps in FixedUpdate.
	/// </summary>
	private float tunnelStartTime = 0f;
	/// <summary>
	/// Scale of the velocity added as an extra boost on tunnel exit; zero or less means no boost.
	/// </summary>
	private float tunnelExitBoostMultiplier;

	public GameObject waterSplashPrefab;

	private float damping = 6f;
	private Quaternion getRotation;

	/// <summary>
	/// Touch tracking for the pick-up gesture. touchHasEnded stays true after release until the
	/// next Began, and pickedUpPos is the screen point where the disc was grabbed.
	/// </summary>
	private bool isTouched;
	private bool touchHasEnded;
	private Vector2 touchStart;
	private Vector2 touchCurrent;
	private Vector2 pickedUpPos;

	/// <summary>
	/// Caches components, finds the goal targets and controllers, and places the disc at the
	/// Spawnpoint with its yaw. initialPosition is the anchor that Update adds every drag offset
	/// to.
	/// </summary>
	public virtual void Start()
	{
		thisTransform = transform;
		thisRigidbody = rigidbody;

		GameObject targsObj = GameObject.Find("GoalReachedTargets");
		if(targsObj == null)
			Debug.LogError("No 'GoalReachedTargets' object found in scene");
		goalReachedTargets = (targsObj.GetComponent(typeof(GoalReachedTargets))) as GoalReachedTargets;

		gameCont = GameController.getInstance();
		gameSceneCont = GameSceneController.findController();

		GameObject spawnpoint = GameObject.Find("Spawnpoint");
		initialPosition = spawnpoint.transform.position;
		thisTransform.position = initialPosition;
		float spawnRotY = spawnpoint.transform.eulerAngles.y;
		thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, spawnRotY, thisTransform.eulerAngles.z);

		dropShadow = GameObject.Find("dropShadow");
	}

	/// <summary>
	/// Sets the state and applies its side effects. Idle, Ready and PickedUp make the body
	/// kinematic so Update can move it by hand. FlyingInTunnel returns without touching physics
	/// because FixedUpdate pulls it through the tunnel. Crashed, CrashedIntoWater, OutOfWorldBounds
	/// and GoalReached each drop queued boosts.
	/// </summary>
	public virtual void enterState(State newState)
	{
		state = newState;

		if(state == State.Idle || state == State.Ready || state == State.PickedUp)
		{
			thisRigidbody.isKinematic = true;
			if(state == State.PickedUp)
				gameSceneCont.frisbeeWasPickedUp();
		}
		else if(state == State.FlyingInTunnel)
		{
			return;
		}
		else if(state == State.Flying)
		{
			thisRigidbody.drag = DRAG_NORMAL;
			thisRigidbody.isKinematic = false;
		}
		else if(state == State.Crashed)
		{
			speedzoneLoopSoundShouldPlay = false;
			boosts.Clear();
			thisRigidbody.drag = DRAG_CRASHED;
			// Tilts the disc 75 degrees about z and adds spin so the crash tumbles.
			thisTransform.localEulerAngles = new Vector3(thisTransform.localEulerAngles.x, thisTransform.localEulerAngles.y, thisTransform.localEulerAngles.z + 75);
			thisRigidbody.AddTorque(270f, 310f, 370f);
			gameSceneCont.frisbeeCrashed();
		}
		else if(state == State.CrashedIntoWater)
		{
			speedzoneLoopSoundShouldPlay = false;
			audio.PlayOneShot(crashWaterSound);
			boosts.Clear();
			thisRigidbody.drag = DRAG_CRASHED_INTO_WATER;
			// Spawns a splash object and starts its rings at the disc position.
			GameObject waterSplashObj = Instantiate(waterSplashPrefab) as GameObject;
			WaterRingsBehaviour waterSplash = (waterSplashObj.GetComponent(typeof(WaterRingsBehaviour))) as WaterRingsBehaviour;
			waterSplash.splash(thisTransform.position);
			gameSceneCont.frisbeeCrashed();
		}
		else if(state == State.OutOfWorldBounds)
		{
			speedzoneLoopSoundShouldPlay = false;
			boosts.Clear();
			gameSceneCont.frisbeeFlewOutOfWorldBounds();
		}
		else if(state == State.GoalReached)
		{
			// Collisions are switched off so the disc can fly through scenery toward the goal
			// targets.
			thisRigidbody.detectCollisions = false;
			boosts.Clear();
			gameSceneCont.frisbeeReachedGoal();
		}
	}

	/// <summary>
	/// Only a flying disc can enter a tunnel. Boosts are cleared, the target animation starts and
	/// the tunnel's collider is deactivated. FixedUpdate then pulls the disc toward the animated
	/// target until the animation stops.
	/// </summary>
	public virtual void enterTunnelState(TunnelEntry tunnelEntry)
	{
		if(state == State.Flying)
		{
			tunnelExitBoostMultiplier = tunnelEntry.exitBoostMultiplier;
			boosts.Clear();
			tunnelStartTime = Time.time;
			tunnelTargetObject = tunnelEntry.targetGameObject;
			tunnelTargetAnimation = tunnelEntry.targetAnimation;
			tunnelTargetAnimation.Play();
			tunnelColliderObject = tunnelEntry.tunnelColliderObject;
			tunnelColliderObject.active = false;
			tunnelType = tunnelEntry.type;
			enterState(State.FlyingInTunnel);
			audio.PlayOneShot(enterTunnelSound);
			insideTunnelLoopSound.Play();
		}
	}

	/// <summary>
	/// Called from FixedUpdate once the tunnel animation stops. Steering is reset so the disc
	/// leaves straight, an optional boost is queued for 0.5 s, and the tunnel collider is
	/// reactivated before returning to Flying. Example: velocity (0,0,50) with multiplier 2 queues
	/// a per-second force of (0,0,100).
	/// </summary>
	public virtual void exitTunnelState()
	{
		targetSteeringRotation = Quaternion.identity;
		steeringRotation = Quaternion.identity;

		if(tunnelExitBoostMultiplier > 0)
		{
			Vector3 boostDirection = thisRigidbody.velocity * tunnelExitBoostMultiplier;
			AddForceOverTime(0.5f, boostDirection.x, boostDirection.y, boostDirection.z);
		}
		audio.PlayOneShot(exitTunnelSound);
		insideTunnelLoopSound.Stop();
		gameSceneCont.tunnelExited(tunnelType);
		tunnelColliderObject.active = true;
		enterState(State.Flying);
	}

	/// <summary>
	/// Picks the goal target nearest the disc as the first waypoint before switching state; ignored
	/// unless Flying.
	/// </summary>
	public virtual void enterGoalState(GoalBehaviour goal)
	{
		if(state == State.Flying)
		{
			goalReachedFlyToTarget = goalReachedTargets.getNearestTarget(thisTransform.position);
			enterState(State.GoalReached);
		}
	}

	public virtual void enterOutOfWorldBoundsState()
	{
		if(state == State.Flying)
			enterState(State.OutOfWorldBounds);
	}

	public virtual void enterIdleState()
	{
		enterState(State.Idle);
	}
	public virtual void enterReadyToThrowState()
	{
		enterState(State.Ready);
	}

	/// <summary>
	/// Handles the pre-throw gesture and the speed-zone loop fade. While Ready or PickedUp, a touch
	/// whose ray hits the frisbee layer within 100 units grabs the disc. Releasing a grabbed disc
	/// either throws it or returns it to Ready.
	/// </summary>
	public virtual void Update()
	{
		if(state == State.Ready || state == State.PickedUp)
		{
			CustomTouch touch = Globals.getFirstTouch();
			if(!(touch == null))
			{
				Camera mainCam = Camera.main;
				Ray ray = mainCam.ScreenPointToRay(touch.position);
				RaycastHit rayHit = new RaycastHit();

				if(touch.phase == TouchPhase.Began)
				{
					isTouched = true;
					touchHasEnded = false;
					touchStart = touch.position;
					touchCurrent = touchStart;

					if(Physics.Raycast(ray, out rayHit, 100f, Globals.FRISBEE_LAYER_MASK))
					{
						pickedUpPos = touch.position;
						enterState(State.PickedUp);
					}
				}
				else if(touch.phase == TouchPhase.Moved)
				{
					touchCurrent = touch.position;
					// In Ready, a finger sliding onto the disc also grabs it. The state check
					// keeps a disc that is already held from resetting pickedUpPos.
					if(state == State.Ready && Physics.Raycast(ray, out rayHit, 100f, Globals.FRISBEE_LAYER_MASK))
					{
						pickedUpPos = touch.position;
						enterState(State.PickedUp);
					}
				}
				else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					isTouched = false;
					touchHasEnded = true;
					touchCurrent = touch.position;
				}
			}
			else if(isTouched == true)
			{
				// this happens when there is glitch where unity doesn't tell us that the player has stopped touching
				Debug.LogWarning("Missed touch ended event");
				isTouched = false;
				touchHasEnded = true;
			}

			// The target is the spawn point plus the finger's offset from the grab point, scaled
			// 1/80 per pixel in x and 1/65 per pixel of screen y mapped to z, then turned by the
			// disc's yaw. Example: 160 px right and 130 px up gives a local offset of (2,0,2).
			// When the disc is not grabbed, the target is the spawn point itself.
			Vector3 goToPos = Vector3.zero;
			if(state == State.PickedUp)
			{
				goToPos.x += (touchCurrent.x - pickedUpPos.x) / 80f;
				goToPos.z += (touchCurrent.y - pickedUpPos.y) / 65f;

				goToPos = Quaternion.Euler(0, thisTransform.eulerAngles.y, 0) * goToPos;
			}
			goToPos = goToPos + initialPosition;

			// SmoothDamp with a 0.03 s smoothing time updates x and z of this local velocity copy;
			// y is left alone. The release check below measures this copy.
			Vector3 velocity = thisRigidbody.velocity;
			thisTransform.position = new Vector3(Mathf.SmoothDamp(thisTransform.position.x, goToPos.x, ref velocity.x, 0.03f), thisTransform.position.y, thisTransform.position.z);
			thisTransform.position = new Vector3(thisTransform.position.x, thisTransform.position.y, Mathf.SmoothDamp(thisTransform.position.z, goToPos.z, ref velocity.z, 0.03f));


			// auto shoot
			if(state == State.PickedUp && touchHasEnded)
			{
				// Example: a smoothed speed of 2 gives 16, which passes MIN_SPEED of 10; a speed
				// of 1 gives 8 and is treated as a drop.
				float velMagnitude = 8f * velocity.magnitude;
				if(velMagnitude >= MIN_SPEED)
				{
					velMagnitude = Mathf.Clamp(velMagnitude, MIN_SPEED, MAX_SPEED);
					// Signed heading of the drag velocity in degrees from world +z, negative
					// toward -x, matching the yaw convention.
					float projectileAngle = Vector3.Angle(velocity, new Vector3(0, 0, 1));
					if(velocity.x < 0.0f)
						projectileAngle = -projectileAngle;

					// rotate to the throw angle.
					float aimAngleClamped = Mathf.DeltaAngle(thisTransform.eulerAngles.y, projectileAngle);
					if(Mathf.Abs(aimAngleClamped) <= MAX_THROW_ANGLE_BEFORE_SHOT_IS_CANCELLED)
					{
						projectileAngle = thisTransform.eulerAngles.y + Mathf.Clamp(aimAngleClamped, -MAX_THROW_ANGLE, MAX_THROW_ANGLE);

						thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, projectileAngle, thisTransform.eulerAngles.z);

						Shoot(MAX_SPEED);
					}
				}

				// On a throw, Shoot has already set Flying, so this only returns a dropped or
				// rejected release to Ready.
				if(state == State.PickedUp)
					enterState(State.Ready);
			}
		}

		// Fades at 2 volume units per second, so 0 to 1 takes half a second; playback stops once
		// the volume reaches zero.
		if(speedzoneLoopSoundShouldPlay)
		{
			if(!insideSpeedzoneLoopSound.isPlaying)
				insideSpeedzoneLoopSound.Play();
			if(insideSpeedzoneLoopSound.volume < 1f)
				insideSpeedzoneLoopSound.volume = Mathf.Clamp01(insideSpeedzoneLoopSound.volume + SPEEDZONE_LOOPSOUND_VOLUME_FADE_SPEED * Time.deltaTime);
		}
		else
		{
			if(insideSpeedzoneLoopSound.volume > 0f)
			{
				insideSpeedzoneLoopSound.volume = Mathf.Clamp01(insideSpeedzoneLoopSound.volume - SPEEDZONE_LOOPSOUND_VOLUME_FADE_SPEED * Time.deltaTime);
				if(insideSpeedzoneLoopSound.volume == 0f)
					insideSpeedzoneLoopSound.Stop();
			}
		}
	}

	/// <summary>
	/// Runs the per-state physics. Particle emission and the ground-distance flag are reset first,
	/// so they hold only when this step sets them. Steering, banking and facing apply in Flying and
	/// GoalReached; flight sound and trail length update in every state.
	/// </summary>
	public virtual void FixedUpdate()
	{
		particle.emit = false;
		distanceToGroundIsValid = false;

		if(state == State.FlyingInTunnel)
		{
			if(!tunnelTargetAnimation.isPlaying)
			{
				exitTunnelState();
			}
			else
			{
				// The pull ramps from 0 to 4 times the offset over 0.5 s and drag from 2 to 20
				// over 0.25 s, with Lerp clamping t. Rotation eases 20% per step toward the
				// target's. Example: 0.25 s in, the impulse is twice the offset and drag is 20.
				float forceMultiplier = 4f;
				float forceLerpTime = 0.5f;
				float dragMultiplier = 2f;
				float dragMax = 20f;
				float dragLerpTime = 0.25f;
				Vector3 forceDirection = tunnelTargetObject.transform.position - thisTransform.position;
				forceDirection *= Mathf.Lerp(0, forceMultiplier, (Time.time - tunnelStartTime) / forceLerpTime);
				thisRigidbody.AddForce(forceDirection, ForceMode.Impulse);
				thisRigidbody.drag = Mathf.Lerp(dragMultiplier, dragMax, (Time.time - tunnelStartTime) / dragLerpTime); 
				thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, tunnelTargetObject.transform.rotation, 0.2f);
			}
		}
		else
		{

			if(state == State.Crashed)
			{
				// Velocity changes here are per step, not scaled by time, so sinking rates depend
				// on the fixed timestep.
				thisRigidbody.velocity = new Vector3(thisRigidbody.velocity.x, thisRigidbody.velocity.y + GRAVITY, thisRigidbody.velocity.z);
			}
			else if(state == State.CrashedIntoWater)
			{
				thisRigidbody.velocity = new Vector3(thisRigidbody.velocity.x, thisRigidbody.velocity.y + GRAVITY_CRASHED_INTO_WATER, thisRigidbody.velocity.z);
			}
			else if(state == State.Flying)
			{
				// Each active boost adds force times the step time. A boost with less time left
				// than the step adds only its remainder and is removed, and i steps back so the
				// next entry is not skipped. Example: force z 10000 with a 0.02 s step adds 200.
				if(boosts.length > 0)
				{
					float boostX = 0;
					float boostY = 0;
					float boostZ = 0;
					float deltaTime = Time.deltaTime;

					for(int i = 0; i < boosts.length; ++i)		// add forces over time from special events
					{
						BoostOverTime boost = boosts[i] as BoostOverTime;
						if(boost.timeLeft > deltaTime)
						{
							boostX += boost.forceX * deltaTime;
							boostY += boost.forceY * deltaTime;
							boostZ += boost.forceZ * deltaTime;
							boost.timeLeft -= deltaTime;
						}
						else
						{
							boostX += boost.forceX * boost.timeLeft;
							boostY += boost.forceY * boost.timeLeft;
							boostZ += boost.forceZ * boost.timeLeft;
							boosts.RemoveAt(i);
							--i;
						}
					}

					// The summed amount is applied as a normal force, and the emitter is on only
					// in steps that have boosts.
					thisRigidbody.AddForce(boostX, boostY, boostZ);
					particle.emit = true;		// blue sparkle
				}

				discSpeed = new Vector2(thisRigidbody.velocity.x, thisRigidbody.velocity.z).magnitude;

				// Below a horizontal speed of 40, drag is lowered to 0.1 instead of 0.3.
				if(discSpeed < 40)
					thisRigidbody.drag = TAP_STEERING_LERP_TOUCHED;
				else
					thisRigidbody.drag = DRAG_NORMAL;

				castDistanceToGroundRay();

				if(!distanceToGroundIsValid)
					Debug.LogWarning("Frisbee cannot see the ground....oh noes! (this may be intentional though)");

				// Lift grows with horizontal speed: at 50 it is 0.3, cancelling GRAVITY. Lift plus
				// gravity is added only when the ground is seen and the disc is either below 18
				// units or lift is at most 0.3. Otherwise vertical speed is multiplied by 1 minus
				// up to 0.02; at 22 units clearance the factor is 0.99.
				lift = discSpeed * LIFT_MULTIPLIER;
				if(!distanceToGroundIsValid || !(distanceToGround < DESIRED_DISTANCE_TO_GROUND_MIN || lift <= -GRAVITY))
				{
					float lerpedT = Mathf.InverseLerp(DESIRED_DISTANCE_TO_GROUND_MIN, DESIRED_DISTANCE_TO_GROUND_MAX, distanceToGround);
					thisRigidbody.velocity = new Vector3(thisRigidbody.velocity.x, thisRigidbody.velocity.y * (1f - 0.02f * lerpedT), thisRigidbody.velocity.z); // dampen y a little bit
				}
				else
				{
					thisRigidbody.velocity = new Vector3(thisRigidbody.velocity.x, thisRigidbody.velocity.y + (lift + GRAVITY), thisRigidbody.velocity.z);
				}

				// Steering strength rises from 2.5 to 3 as horizontal speed goes from 30 to 100;
				// at 65 it is 2.75. Inputs scale it by 0.4, so full lock is 1 to 1.2 degrees.
				float minSpeed = DRAG_CRASHED_INTO_WATER;
				float maxSpeed = 100f;
				float minSteerAngle = 2.5f;
				float maxSteerAngle = 3f;
				float steeringStrength = minSteerAngle + Mathf.InverseLerp(minSpeed, maxSpeed, discSpeed) * (maxSteerAngle - minSteerAngle);

				if(Globals.ENABLE_MOUSE_FRISBEE_CONTROL)
				{
					// Mouse x maps to -1 at the left edge and 1 at the right edge.
					float tapX = Mathf.Clamp01(Input.mousePosition.x / Screen.width) * 2 - 1;

					targetSteeringRotation = Quaternion.AngleAxis(tapX * MAX_ACCELEROMETER_INPUT * steeringStrength, Vector3.up);
				}
				else if(gameCont.getControlScheme() == ControlScheme.Tap)
				{
					bool touchedRight = false;
					bool touchedLeft = false;

					Quaternion targetRotation = Quaternion.identity;
					float lerpTime = TAP_STEERING_LERP_UNTOUCHED;

					// Only touches in the outer 40% strips count, and landscape-right swaps the
					// sides. Holding both sides or neither eases the target back to straight at
					// 0.5 per step; holding one side eases toward full lock at 0.1.
					for(int touchIndex = 0; touchIndex < Input.touchCount; ++touchIndex)
					{
						Touch touch = Input.GetTouch(touchIndex);
						
						if(touch.phase == TouchPhase.Began
							|| touch.phase == TouchPhase.Moved
							|| touch.phase == TouchPhase.Stationary)
						{
							float screenRatio = touch.position.x / Screen.width;
							if(screenRatio < TAP_STEERING_ZONE_SIZE)
							{
								if(Globals.isLandscapeRight)
									touchedRight = true;
								else
									touchedLeft = true;
							}
							else if(screenRatio > 1 - TAP_STEERING_ZONE_SIZE)
							{
								if(Globals.isLandscapeRight)
									touchedLeft = true;
								else
									touchedRight = true;
							}
						}
					}

					if(touchedLeft && !touchedRight)
					{
						targetRotation =  Quaternion.AngleAxis(-MAX_ACCELEROMETER_INPUT * steeringStrength, Vector3.up);
						lerpTime = TAP_STEERING_LERP_TOUCHED;
					}
					else if(touchedRight && !touchedLeft)
					{
						targetRotation =  Quaternion.AngleAxis(MAX_ACCELEROMETER_INPUT * steeringStrength, Vector3.up);
						lerpTime = TAP_STEERING_LERP_TOUCHED;
					}

					targetSteeringRotation = Quaternion.Lerp(targetSteeringRotation, targetRotation, lerpTime);
				}
				else if(gameCont.getControlScheme() == ControlScheme.Tilt)
				{
					// Tilt is clamped to ±0.4 and its sign is flipped for landscape-right.
					float accelerometerValue = Mathf.Clamp(Input.acceleration.y, -MAX_ACCELEROMETER_INPUT, MAX_ACCELEROMETER_INPUT);

					if(Globals.isLandscapeRight)
						accelerometerValue = -accelerometerValue;
					targetSteeringRotation = Quaternion.AngleAxis(-accelerometerValue * steeringStrength, Vector3.up);
				}

				// remember max velocity
				if(thisRigidbody.velocity.sqrMagnitude > maxVelocity.sqrMagnitude)
				{		// note: not using xzDiscSpeed
					maxVelocity = thisRigidbody.velocity;
					gameSceneCont.frisbeeHasNewMaxSpeed(maxVelocity);
				}
			}
			else if(state == State.GoalReached)
			{
				// Input steering is dropped. The disc is pushed toward the current waypoint with
				// force 1000 times the step time, and inside the advance radius it switches to the
				// next target.
				targetSteeringRotation = Quaternion.identity;

				if(goalReachedFlyToTarget != null)
				{
					Vector3 direction = goalReachedFlyToTarget.position - transform.position;
					if(direction.sqrMagnitude <= GoalReachedTargets.TARGET_GO_TO_NEXT_RADIUS_SQUARED)
					{
						goalReachedFlyToTarget = goalReachedTargets.getNextTarget(goalReachedFlyToTarget);
						direction = goalReachedFlyToTarget.position - transform.position;
					}
					Vector3 normalizedDirection = direction.normalized;
					thisRigidbody.AddForce(normalizedDirection * Time.deltaTime * GOAL_REACHED_TARGET_SPEED);
				}
			}
		}

		if(state == State.Flying || state == State.GoalReached)
		{
			// steeringRotation eases toward the target at 12 times the step time and rotates
			// velocity every step, so a constant angle keeps curving the path.
			steeringRotation = Quaternion.Slerp(steeringRotation, targetSteeringRotation, Time.deltaTime * 12f);
			thisRigidbody.velocity = steeringRotation * thisRigidbody.velocity;

			float currentSteerAngle = steeringRotation.eulerAngles.y;
			if(currentSteerAngle > 180f)	// change range from (0 to 360) to (-180 to 180)
				currentSteerAngle -= 360f;

			// lose forward speed (x & z velocity) when turning
			float loseSpeedMinAngle = 0.4f;
			float loseSpeedMaxAngle = 2.5f;
			float loseSpeedMinStrength = 1.0f;
			float loseSpeedMaxStrength = 0.996f;
			// The factor drops from 1 at 0.4 degrees of steering to 0.996 at 2.5 or more, and it
			// scales the whole velocity vector. Example: 1.45 degrees gives t 0.5 and a factor of
			// 0.998.
			float lerpedT = Mathf.InverseLerp(loseSpeedMinAngle, loseSpeedMaxAngle, Mathf.Abs(currentSteerAngle));
			rigidbody.velocity = rigidbody.velocity * Mathf.Lerp(loseSpeedMinStrength, loseSpeedMaxStrength, lerpedT);

			// Yaw eases toward the horizontal travel direction; this is skipped at zero horizontal
			// velocity, where LookRotation has no direction.
			Vector3 lookVector = rigidbody.velocity;
			if(lookVector.x != 0 || lookVector.z != 0)
			{
				lookVector.y = 0;
				Quaternion targetRotation = Quaternion.LookRotation(lookVector);
				transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 4f * Time.deltaTime);
			}

			// The roll target is -30 degrees per degree of steering, clamped to ±60, and the roll
			// is set to it in one step. Example: 1 degree of steering gives -30 degrees of roll.
			float maxRoll = 30f;
			float maxAngle = 60f;
			float targetZ = Mathf.Clamp(-currentSteerAngle * maxRoll, -maxAngle, maxAngle);		// make the frisbee disc lean towards the new direction
			float currentZ = transform.localEulerAngles.z;
			if(currentZ > 180f)	// change range from (0 to 360) to (-180 to 180)
				currentZ -= 360f;
			transform.Rotate(0f, 0f, targetZ - currentZ);
		}

		// flight sound
		float flightSpeedVolumeRangeStart = 50;
		float flightSpeedVolumeRangeEnd = 100;
		float flightSoundScale = TAP_STEERING_LERP_TOUCHED;
		float flightVolume = 0;
		float velMagnitudeSquare = thisRigidbody.velocity.sqrMagnitude;
		if(velMagnitudeSquare < flightSpeedVolumeRangeStart * flightSpeedVolumeRangeStart)
		{
			if(flightSoundObject.isPlaying)
				flightSoundObject.Pause();
		}
		else if(velMagnitudeSquare > flightSpeedVolumeRangeEnd * flightSpeedVolumeRangeEnd)
		{
			flightVolume = flightSoundScale;
			flightSoundObject.volume = 1.0f;
			if(!flightSoundObject.isPlaying)
				flightSoundObject.Play();
		}
		else
		{
			float lerpT = Mathf.InverseLerp(flightSpeedVolumeRangeStart, flightSpeedVolumeRangeEnd, Mathf.Sqrt(velMagnitudeSquare));
			flightVolume = flightSoundScale * lerpT;
			flightSoundObject.volume = lerpT;
			if(!flightSoundObject.isPlaying)
				flightSoundObject.Play();
		}

		stripesLeft.time = flightVolume;
		stripesRight.time = flightVolume;
	}

	/// <summary>
	/// Enters Flying first so the body is non-kinematic, then queues speedValue along the disc's
	/// forward axis as a per-second force for 0.6 s.
	/// </summary>
	public virtual void Shoot(float speedValue)
	{
		audio.PlayOneShot(shootSound);
		enterState(State.Flying);

		Vector3 boostDirection = thisTransform.forward * speedValue;
		AddForceOverTime(SHOOT_BOOST_TIME, boostDirection.x, boostDirection.y, boostDirection.z);

		gameSceneCont.frisbeeWasThrown();
	}

	/// <summary>
	/// Active BoostOverTime entries, drained by FixedUpdate only while Flying and cleared on tunnel
	/// entry and in the crash, out-of-bounds and goal states.
	/// </summary>
	private UnityScript.Lang.Array boosts = new UnityScript.Lang.Array();
	public virtual void AddForceOverTime(float time, float forcePerSecondX, float forcePerSecondY, float forcePerSecondZ)
	{
		boosts.Push(new BoostOverTime(time, forcePerSecondX, forcePerSecondY, forcePerSecondZ));
	}

	/// <summary>
	/// Casts straight down with unlimited length against ground and water. On a miss,
	/// distanceToGround keeps its old value and the flag stays as FixedUpdate reset it.
	/// </summary>
	public virtual void castDistanceToGroundRay()
	{
		if(Physics.Raycast(thisTransform.position, -Vector3.up, out distanceToGroundRayHit, Mathf.Infinity, Globals.GROUND_AND_WATER_LAYER_MASK))
		{
			distanceToGround = distanceToGroundRayHit.distance;
			distanceToGroundIsValid = true;
		}
	}

	/// <summary>
	/// Runs after movement, so the shadow matches this frame's position. The shadow shows only over
	/// ground within 20 units, sits 0.1 above the hit point, and turns its forward axis to the
	/// surface normal.
	/// </summary>
	public virtual void LateUpdate()
	{
		// put drop shadow on the ground below the frisbee
		if(dropShadow != null)
		{
			RaycastHit hit = new RaycastHit();
			float maxRayLength = 20f;
			if(Physics.Raycast(thisTransform.position, -Vector3.up, out hit, maxRayLength, Globals.GROUND_AND_WATER_AND_SHADOWGROUND_LAYER_MASK))
			{
				float shadowOverlapOffset = 0.1f;
				dropShadow.active = true;
				dropShadow.transform.position = hit.point;
				dropShadow.transform.position = new Vector3(dropShadow.transform.position.x, dropShadow.transform.position.y + shadowOverlapOffset, dropShadow.transform.position.z);
				dropShadow.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
			}
			else
			{
				dropShadow.active = false;
			}
		}
	}

	/// <summary>
	/// Only while Flying: a tunnelEntry tag passes its TunnelEntry to enterTunnelState, and any
	/// other trigger on layer 4 ends the flight in water.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other)
	{
		if(state == State.Flying)
		{
			if(other.gameObject.tag == "tunnelEntry")
			{
				TunnelEntry te = (other.gameObject.GetComponent(typeof(TunnelEntry))) as TunnelEntry;
				enterTunnelState(te);
			}
			else if(other.gameObject.layer == 4)
			{		// water layer
				enterState(State.CrashedIntoWater);
			}
		}
	}

	/// <summary>
	/// Any collision while Flying ends the flight. A TrophyTrigger on the hit object fires first,
	/// then a sound chosen by layer plays before entering Crashed.
	/// </summary>
	public virtual void OnCollisionEnter(Collision other)
	{
		if(state == State.Flying)
		{
			TrophyTrigger mta = other.gameObject.GetComponent(typeof(TrophyTrigger)) as TrophyTrigger;
			if(mta != null)
				mta.trigger();

			if(other.gameObject.layer == 8)			// ground layer (anything on the ground)
				audio.PlayOneShot(crashGroundSound);
			else
				audio.PlayOneShot(crashSound);

			enterState(State.Crashed);
		}
	}

	public virtual bool isFlying()
	{
		return state == State.Flying;
	}

	/// <summary>
	/// Counts both land and water crashes.
	/// </summary>
	public virtual bool isCrashed()
	{
		return state == State.Crashed || state == State.CrashedIntoWater;
	}

	public virtual bool isOutOfWorldBounds()
	{
		return state == State.OutOfWorldBounds;
	}

	public virtual bool isFlyingInTunnel()
	{
		return state == State.FlyingInTunnel;
	}

	public virtual bool isGoalReached()
	{
		return state == State.GoalReached;
	}

	public virtual Vector3 getMaxVelocity()
	{
		return maxVelocity;
	}

	public virtual void didEnterSpeedZone()
	{
		Debug.Log("didEnterSpeedZone() isInSpeedZoneCounter " + isInSpeedZoneCounter);
		++isInSpeedZoneCounter;
		if(isInSpeedZoneCounter == 1)
		{
			// at the moment the frisbee can be within 2 or more speedzones at the same time and this thus assures that the first/true enterSpeedzoneSound can only be played once
			audio.PlayOneShot(enterSpeedzoneSound);
			speedzoneLoopSoundShouldPlay = true; 
		}
	}
	public virtual void didExitSpeedZone()
	{
		Debug.Log("didExitSpeedZone() isInSpeedZoneCounter " + isInSpeedZoneCounter);
		--isInSpeedZoneCounter;
		if(isInSpeedZoneCounter == 0)
		{
			speedzoneLoopSoundShouldPlay = false;
		}
	}
}
