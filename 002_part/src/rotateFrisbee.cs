/*
 * Spins the object about its local Z axis only while the frisbee is flying, in a tunnel, or has
 * reached the goal. The speed is 120 degrees per second plus 4.5 per unit of discSpeed, so a
 * discSpeed of 20 gives 210.
 */
using System;
using UnityEngine;

[Serializable]
public class rotateFrisbee : MonoBehaviour {
	public FrisbeeBehaviour frisbee;

	public virtual void Update() {
		if (frisbee.isFlying() || frisbee.isGoalReached() || frisbee.isFlyingInTunnel())
			transform.Rotate(0, 0, (120 + frisbee.discSpeed * 4.5f) * Time.deltaTime);
	}
}
