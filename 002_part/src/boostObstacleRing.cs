using System;
using UnityEngine;

[Serializable]
public class boostObstacleRing : MonoBehaviour {
		
	// The average force we will apply during the time that it takes to fly through the ring....		
	public float forceTime = 0.5f;
	public float forcePerSecond = 5000.0f;
	
	public float allowedDeviationDegrees;		
	
	public Transform sawBladeArm;
	public Transform sawBlade;
	
	/// <summary>
	/// Negative values spin the blade the opposite way.
	/// </summary>
	private float rotationSpeed = -200; //deg/sec
	
	public float moveSpeed = 1;
	public float moveDistance = 1;
	
	public SawBladeStartPos moveStartPos = SawBladeStartPos.Center; 
	
	private Transform thisTransform;
	private float allowDeviationRadians;		
	private GameSceneController gameSceneCont;
	
	private float moveAni;
		
	public virtual void Start() {
		thisTransform = transform;
		gameSceneCont = GameSceneController.findController();
		allowDeviationRadians = allowedDeviationDegrees * Mathf.Deg2Rad;
	}
	
	public virtual void init() {
		// These are phases of the sine in Update. At 1.5·PI the arm starts at -moveDistance, at
		// 0.5·PI at +moveDistance.
		if (moveStartPos == SawBladeStartPos.Left) moveAni = Mathf.PI * 1.5f;
		else if (moveStartPos == SawBladeStartPos.Right) moveAni = Mathf.PI * 0.5f;
		else moveAni = 0;
	}
	
	public virtual void Update() {
		if (rotationSpeed != 0) sawBlade.Rotate(0, rotationSpeed * Time.deltaTime,  0);
		
		moveAni += moveSpeed * Time.deltaTime;
		float x = Mathf.Sin(moveAni) * moveDistance;
		Vector3 _localPosition = sawBladeArm.localPosition;
		_localPosition.x = x;
		sawBladeArm.localPosition = _localPosition;
	}
	
	public virtual void OnDrawGizmos() {
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * forcePerSecond * 0.01f);
	}

	public virtual void OnTriggerEnter(Collider other) {
		if ( other.gameObject.layer != 9 ) return;	// Collision is not the frisbee, so we ignore this...
			
		FrisbeeBehaviour frisbeeComponent = gameSceneCont.getFrisbee();
		
		Vector3 force;
		// The push is bent toward the frisbee's heading by at most allowDeviationRadians. A value
		// of 0 means the push is always along the ring's forward axis.
		if (allowDeviationRadians > 0) {
			Vector3 frisbeeForward = frisbeeComponent.gameObject.transform.forward;		// The forward direction of the frisbee....
			// RotateTowards only turns the direction; its length stays 1 here, so the strength is
			// forcePerSecond alone.
			force = Vector3.RotateTowards(thisTransform.forward, frisbeeForward, allowDeviationRadians, 1) * forcePerSecond;	// The direction and strength of the force to apply....
		} else {
			force = thisTransform.forward * forcePerSecond;	// The direction and strength of the force to apply....
		}
		frisbeeComponent.AddForceOverTime(forceTime, force.x, force.y, force.z);

		audio.Play();
	}
}
