/*
 * Bobs an object about its starting local pose with one shared sine wave. Switches choose a
 * vertical position offset and X and/or Y rotation offsets.
 */
using System;
using UnityEngine;

[Serializable]
public class WaterBob : MonoBehaviour {
	public float animationSpeed = 2.0f;
	public bool animatePositionY;
	public float amountPositionY = 2f;
	public bool animateRotationX;
	public float amountRotationX = 5f;
	public bool animateRotationY;
	public float amountRotationY= 5f;
	
	private Vector3 startPos;
	private Quaternion startRotation;
	
	/// <summary>
	/// This is the sine phase in radians. It advances at animationSpeed radians per second.
	/// </summary>
	private float aniTime;
	
	private Transform thisTransform;
	
	public virtual void Start() {
		thisTransform = transform;
		startPos = thisTransform.localPosition;
		startRotation = thisTransform.localRotation;
	}

	public virtual void Update() {
		aniTime += animationSpeed * Time.deltaTime;
		float sin = Mathf.Sin(aniTime);
		if (animatePositionY) {
			// Only y is replaced, so y swings between start y minus and plus amountPositionY, and
			// x and z keep whatever they currently are.
			float y = startPos.y + sin * amountPositionY;
			Vector3 _localPosition = thisTransform.localPosition;
			_localPosition.y = y;
			thisTransform.localPosition = _localPosition;
		}
		// The offset is applied to the stored start rotation each frame, not to the current one,
		// so the rotation never drifts. Both axes share the same phase.
		if (animateRotationX || animateRotationY) thisTransform.localRotation = startRotation * Quaternion.Euler( animateRotationX ? sin * amountRotationX : 0, animateRotationY ? sin * amountRotationY : 0, 0 );
	}
}
