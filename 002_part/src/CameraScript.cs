/*
 * Moves the game camera around the frisbee in FixedUpdate, picking one behaviour from the
 * frisbee's state in this order: crashed, flying, goal reached, flying in tunnel. init must run
 * before FixedUpdate, because it fetches the frisbee from the scene controller, resets the offsets
 * and state, and places the camera at the spawnpoint. The velocity field is shared by every mode.
 * SmoothDamp uses it as damping state, and the goal mode moves it by hand, so motion carries over
 * between modes. The crash target and the goal fly-to target are chosen on first use and cleared
 * by init.
 */
using UnityEngine;

[System.Serializable]
public class CameraScript : MonoBehaviour {
	/// <summary>
	/// Offsets are turned by a yaw before use. At the start the camera sits 1.5 up and 5 behind,
	/// while flying it closes in to 1 up and 3 behind, and after a crash it pulls back 20 up and 20
	/// behind.
	/// </summary>
	private static readonly Vector3 STARTING_OFFSET = new Vector3(0, 1.5f, -5);
	private static readonly Vector3 FLYING_OFFSET = new Vector3(0, 1, -3);
	private static readonly Vector3 CRASHED_OFFSET = new Vector3(0, 20, -20);
	private Transform frisbeeTransform ;
	private FrisbeeBehaviour frisbeeScript ;
	private Rigidbody frisbeeRigidbody ;
	private Vector3 velocity; 

	/// <summary>
	/// The live offset is lerped each flying step toward frisbeeTargetOffset, so the camera glides
	/// from STARTING_OFFSET in to FLYING_OFFSET instead of jumping.
	/// </summary>
	private Vector3 frisbeeOffset; 
	private Vector3 frisbeeTargetOffset; 
	private float frisbeeOffsetRotationY; 
	private float fovNormal; 

	private const float POS_TO_TARGET_SMOOTH_TIME = 0.05f;

	private Vector3 crashTargetPos;
	private bool crashTargetPosIsSet;

	private const float GOAL_REACHED_SPEED = 1f;
	private const float GOAL_REACHED_DRAG = 0.98f;
	private float goalReachedSpeedFactor;
	private GoalReachedTargets goalReachedTargets;
	private Transform goalReachedFlyToTarget;

	public float slowDeviceFarClip;
	public ParticleEmitter snowParticles;

	#region PRIVATE_METHODS
	public virtual void Awake() {
		fovNormal = ((Camera)(this.GetComponent("Camera"))).fieldOfView;
		// On slow devices, a nonzero slowDeviceFarClip shortens the draw distance and the snow
		// emitter is switched off. A value of zero keeps the camera's own far clip.
		if(GameController.getInstance().isSlowDevice()){	
			if(slowDeviceFarClip!=0)
				((Camera)this.GetComponent("Camera")).farClipPlane = slowDeviceFarClip;
			if(snowParticles != null)
				snowParticles.gameObject.active = false;
		}	
	}
	#endregion
	#region PUBLIC_METHODS
	public virtual void init() {
		frisbeeScript = GameSceneController.findController().getFrisbee();
		frisbeeTransform = frisbeeScript.transform;
		frisbeeRigidbody = ((Rigidbody)(frisbeeScript.GetComponent("Rigidbody")));
		velocity=Vector3.zero;
		frisbeeOffset = Vector3.zero;
		frisbeeTargetOffset = Vector3.zero;
		frisbeeOffsetRotationY = 0;
		crashTargetPosIsSet = false;
		// The targets component is searched for only while it is not cached, so later init calls
		// reuse the first lookup.
		if(goalReachedTargets==null){
			GameObject goalReachedTargetsObj = GameObject.Find ("GoalReachedTargets");
			if(goalReachedTargetsObj == null){
				Debug.LogError ("No 'GoalReachedTargets' object found in scene");
			}
				goalReachedTargets = goalReachedTargetsObj.GetComponent(typeof(GoalReachedTargets)) as GoalReachedTargets;
		}
		goalReachedSpeedFactor = 0;
		goalReachedFlyToTarget = null;
		
		moveToSpawnpoint();
		if(snowParticles!=null && snowParticles.gameObject.active)
			snowParticles.ClearParticles();
	}
	/// <summary>
	/// Only the spawnpoint's yaw is applied, so its pitch or roll cannot tilt the camera height.
	/// For example, yaw 90 puts the camera 5 units along -X and 1.5 up from the spawnpoint.
	/// </summary>
	public static void placeCameraAtSpawnpoint(GameObject camera, GameObject spawnpoint){
		//Using y rotation of spawnpoint to keep height relative to the ground/spawnpoint
		Quaternion yRot = Quaternion.Euler (0,spawnpoint.transform.rotation.eulerAngles.y,0); 
		camera.transform.position = spawnpoint.transform.position + yRot*STARTING_OFFSET;
		camera.transform.LookAt(spawnpoint.transform.position);
	}
	public virtual void moveToSpawnpoint() {
		// Needs an object named Spawnpoint in the scene. Both offsets restart at STARTING_OFFSET
		// so the flying lerp begins from the starting view.
		GameObject spawnpointObj = GameObject.Find("Spawnpoint");
		placeCameraAtSpawnpoint (this.gameObject, spawnpointObj);
		frisbeeOffset = STARTING_OFFSET;
		frisbeeTargetOffset = STARTING_OFFSET;
	}
	#endregion

	#region PUBLIC_METHODS
	public virtual void FixedUpdate() {
		
		if(frisbeeScript.isCrashed()){
			// The crash target is fixed once per crash from the frisbee's heading flattened to
			// horizontal, so the camera retreats 20 up and 20 back from where it stood at the
			// moment of the crash.
			if(!crashTargetPosIsSet){
				Vector3 dir = frisbeeTransform.forward;
				dir.y=0;
				Quaternion yRot = Quaternion.LookRotation (dir);
				crashTargetPos = this.transform.position +  yRot*CRASHED_OFFSET;
				crashTargetPosIsSet = true;
			}	
            this.transform.position = Vector3.SmoothDamp(this.transform.position, crashTargetPos, ref velocity, 0.7f);
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(frisbeeTransform.position - this.transform.position), 2f * Time.deltaTime);  
		}
        //If, flying, lerp towards desired position, between STARTING_OFFSET and FLYING_OFFSET, in frisbees direction
        else if (frisbeeScript.isFlying()) {
            // The desired position uses the previous step's offset in the frisbee's full local
            // frame, including pitch and roll. The offset then moves 2*deltaTime of the way toward
            // FLYING_OFFSET, which is 4% per step at 0.02 s. Turning uses 10*deltaTime, five times
            // the crash rate.
            Vector3 desiredPosition = this.frisbeeTransform.position
                                          + this.frisbeeTransform.TransformDirection(frisbeeOffset);
            frisbeeTargetOffset = FLYING_OFFSET;
			frisbeeOffset = Vector3.Lerp (frisbeeOffset, frisbeeTargetOffset, 2f * Time.deltaTime);
            this.transform.position = Vector3.SmoothDamp(this.transform.position, desiredPosition, ref velocity, POS_TO_TARGET_SMOOTH_TIME);
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(frisbeeTransform.position - this.transform.position), 10f * Time.deltaTime);               
        }
        //We've reached the goal zone, so lets fly on to a place to place look at
        else if (frisbeeScript.isGoalReached()) {
			
			// init clears the target, so each goal starts at the target nearest the camera.
			if(this.goalReachedFlyToTarget == null)
				goalReachedFlyToTarget = goalReachedTargets.getNearestTarget(this.transform.position);
			Vector3 dirToTarget = goalReachedFlyToTarget.position - this.transform.position;
			// Inside the target radius the camera hands over to the next target and re-aims in the
			// same step, so it never steers at a target it has already reached.
			if(dirToTarget.sqrMagnitude<=GoalReachedTargets.TARGET_GO_TO_NEXT_RADIUS_SQUARED){
				goalReachedFlyToTarget = goalReachedTargets.getNextTarget(goalReachedFlyToTarget);
				dirToTarget = goalReachedFlyToTarget.position - this.transform.position;
			}
			// The factor ramps from 0 to 1 over one second of goal time and scales both the
			// acceleration and the turn rate, so the flight eases in.
			if(goalReachedSpeedFactor<1)
				goalReachedSpeedFactor= Mathf.Clamp01(goalReachedSpeedFactor+Time.deltaTime);
	
			Vector3 dirToTargetNorm = dirToTarget.normalized;
			// Each step adds up to 1 unit per second toward the target, moves, then keeps 98% of
			// the velocity. At full factor the speed therefore settles near 50 units per second.
			velocity += dirToTargetNorm * GOAL_REACHED_SPEED * goalReachedSpeedFactor;
			this.transform.position = this.transform.position + velocity * Time.deltaTime; 
			velocity *= GOAL_REACHED_DRAG;
			
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(goalReachedTargets.lookAtPoint - this.transform.position), goalReachedSpeedFactor*Time.deltaTime);   
        }
		//We're flying in the tunnel. Fly stright after the frisbee to be looking at it
		else if (frisbeeScript.isFlyingInTunnel()) {
		
			// In the tunnel the offsets are zeroed and the camera chases the frisbee's own
			// position, using the frisbee's up vector so the camera rolls with it. The smooth time
			// scales with the step, for example 0.1 s at 0.02 s.
			frisbeeTargetOffset = Vector3.zero;
			frisbeeOffset = Vector3.zero;
			this.transform.position = Vector3.SmoothDamp(this.transform.position, frisbeeTransform.position, ref velocity, 5f * Time.deltaTime);
            this.transform.rotation = Quaternion.LookRotation(frisbeeTransform.position - this.transform.position, frisbeeTransform.up);               
		}

	}
	#endregion

}
