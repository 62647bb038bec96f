/*
 * Turns the object about its Y axis in the negative direction at a constant 40 degrees per second,
 * scaled by frame time.
 */
using System;
using UnityEngine;

[Serializable]
public class rotateGoal : MonoBehaviour {

	private float speed = 40;
	
	public virtual void Update () {
		transform.Rotate( 0, -speed* Time.deltaTime, 0 );
	}
}
