/*
 * Serializable level-of-detail entry: one game object, shown while the camera distance lies
 * between minDistance and maxDistance.
 */
using System;

using UnityEngine;

[Serializable]
public class LoDEntry {

	public GameObject gameObject;
	public float minDistance;
	public float maxDistance;
	public float internalMinDistSqr;
	public float internalMaxDistSqr;
	
	/// <summary>
	/// Squares the bounds so distances can be compared without a square root; for example, 50 gives
	/// 2500.
	/// </summary>
	public virtual void precalcSqrDists() {
	
		internalMinDistSqr = minDistance*minDistance;
		internalMaxDistSqr = maxDistance*maxDistance;
	}
}
