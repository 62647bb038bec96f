/*
 * Shrinks a target transform to nothing once an object on layer 9 enters this trigger, optionally
 * deactivating the target at zero scale. Awake disables the component when speed is zero or no
 * target is set.
 */
using UnityEngine;

public class ScaleDownTrigger : MonoBehaviour {

	public Transform targetObject;
	public float speed = 0.0f;
	public bool deactivateTargetWhenDone = false;
	
	private Vector3 initialScale;
	private bool triggered = false;
	private float scaleFactor = 0.0f;

	public virtual void Awake() {
		if(speed == 0 || targetObject == null) {
			this.enabled = false;
		}
		else {
			initialScale = targetObject.localScale;
		}
	}
	
	/// <summary>
	/// Resets to full size and reactivates the target; it must run before a trigger so shrinking
	/// starts from factor 1 rather than 0.
	/// </summary>
	public virtual void init() {
		triggered = false;
		targetObject.localScale = initialScale;
		scaleFactor = 1.0f;
		
		if(deactivateTargetWhenDone == true) {
			targetObject.gameObject.SetActiveRecursively(true);
		}
	}
	
	public virtual void Update() {
		if(triggered == true) {
			// The factor falls by speed per second, so a speed of 2 takes 0.5 seconds from full
			// size to zero.
			scaleFactor = Mathf.Clamp01(scaleFactor - speed*Time.deltaTime);
			if(scaleFactor == 0 && deactivateTargetWhenDone == true) {
				targetObject.gameObject.SetActiveRecursively(false);
			}
			else {
				targetObject.localScale = initialScale * scaleFactor;
			}
		}
	}
	
	public virtual void OnTriggerEnter(Collider other) {
		if(triggered == false && other.gameObject.layer == 9) {
			triggered = true;
		}
	}
}
