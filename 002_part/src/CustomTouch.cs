/*
 * Plain serializable holder for one touch's position, movement and phase.
 */
using UnityEngine;

[System.Serializable]
public class CustomTouch
{
	public Vector2 position;
	public Vector2 deltaPosition;
	public TouchPhase phase;
}
