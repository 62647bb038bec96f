using System;
using UnityEngine;

[Serializable]
public class booster : MonoBehaviour {
		
	// The average force we will apply during the time that it takes to fly through the ring....		
	public float forceTime = 0.5f;
	public float forcePerSecond = 5000.0f;
	
	public float allowedDeviationDegrees;
	
	private float allowDeviationRadians;
	
	public virtual void OnDrawGizmos() {
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * forcePerSecond * 0.01f);
	}
	
	public virtual void Start() {
		allowDeviationRadians = allowedDeviationDegrees * Mathf.Deg2Rad;
	}
	
	public virtual void OnTriggerEnter(Collider other) {
		if ( other.gameObject.layer != 9 ) return;	// Collision is not the frisbee, so we ignore this...
			
		FrisbeeBehaviour frisbeeComponent = GameSceneController.findController().getFrisbee();
		
		// Play a sound....
		if (audio != null) audio.Play();
		
		Vector3 force;
		if (allowDeviationRadians > 0) {
			Vector3 frisbeeForward = frisbeeComponent.gameObject.transform.forward;		// The forward direction of the frisbee....
			force = Vector3.RotateTowards(transform.forward, frisbeeForward, allowDeviationRadians, 1) * forcePerSecond;	// The direction and strength of the force to apply....
		} else {
			force = transform.forward * forcePerSecond;	// The direction and strength of the force to apply....
		}
		frisbeeComponent.AddForceOverTime(forceTime, force.x, force.y, force.z);
	}
}
