using System;
using UnityEngine;

[Serializable]
public class boostRing : MonoBehaviour {
	
	// The average force we will apply during the time that it takes to fly through the ring....		
	public float forceTime = 0.5f;
	public float forcePerSecond = 5000.0f;
	
	public float allowedDeviationDegrees;		
	
	public Transform ringModel;
	
	private float RING_PICKED_UP_SMOOTHTIME = 0.3f;
	
	private Transform thisTransform;
	private float allowDeviationRadians;		
	private GameSceneController gameSceneCont;
	
	public virtual void Start() {
		thisTransform = transform;
		gameSceneCont = GameSceneController.findController();
		allowDeviationRadians = allowedDeviationDegrees * Mathf.Deg2Rad;
	}
	
	public virtual void OnDrawGizmos() {
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(transform.position, transform.position + transform.up * forcePerSecond * 0.01f);
	}

	public virtual void OnTriggerEnter(Collider other) {
		
		if ( other.gameObject.layer != 9 ) return;	// Collision is not the frisbee, so we ignore this...
			
		FrisbeeBehaviour frisbeeComponent = gameSceneCont.getFrisbee();
		
		Vector3 force;		
		if (allowDeviationRadians > 0) {
			Vector3 frisbeeForward = frisbeeComponent.gameObject.transform.forward;		// The forward direction of the frisbee....
			// Unlike the other boosts, this ring pushes along its up axis, to match the gizmo.
			force = Vector3.RotateTowards(thisTransform.up, frisbeeForward, allowDeviationRadians, 1) * forcePerSecond;	// The direction and strength of the force to apply....
		} else {
			force = thisTransform.up * forcePerSecond;	// The direction and strength of the force to apply....
		}
		frisbeeComponent.AddForceOverTime(forceTime, force.x, force.y, force.z);
		
		// Only this ring reports the fly-through to the scene controller.
		gameSceneCont.flewThroughRing();
		
			      
      	// Play a sound....
		audio.Play();
	}
}
