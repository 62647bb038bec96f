/*
 * Moves the object along its local z axis while turning it about y, tracing a circle.
 */
using UnityEngine;

public class RingRotator : MonoBehaviour {
	
	public float ringSpeed = 0.0f;
	
	public virtual void Update() {
		// The speed is rebuilt each frame from deltaTime: 40 × 0.7 gives 28 units forward and 2 ×
		// 40 gives 80 degrees per second.
		ringSpeed = 40 * Time.deltaTime;
		
		this.transform.Translate(0, 0, ringSpeed * 0.7f);
		this.transform.Rotate(0, 2 * ringSpeed, 0);
	}
}
