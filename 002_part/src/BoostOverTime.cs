/*
 * Holds one timed force boost: the seconds left and the force per second along each axis, set by
 * the constructor.
 */
using UnityEngine;

[System.Serializable]
public class BoostOverTime {
	public float timeLeft;
	public float forceX;
	public float forceY;
	public float forceZ;

	public BoostOverTime(float time, float forcePerSecondX, float forcePerSecondY, float forcePerSecondZ){
		this.timeLeft = time;
		this.forceX = forcePerSecondX;
		this.forceY = forcePerSecondY;
		this.forceZ = forcePerSecondZ;
	}
}
