/*
 * Restores the world rotation captured at Start in each LateUpdate, after Update has run, so
 * parent rotation never turns this object.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour {
	
	private Quaternion initialRotation;
	
	public virtual void Start() {
		initialRotation = this.transform.rotation;
	}
	
	public virtual void LateUpdate() {
		this.transform.rotation = initialRotation;
	}
}
