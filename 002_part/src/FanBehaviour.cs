/*
 * While a layer-9 collider is inside the trigger, pushes the frisbee's rigidbody along the fan's
 * forward axis with a constant force every physics step, and spins the propeller each frame. init
 * must run before the frisbee arrives, since it fetches the rigidbody and clears the active flag.
 * On slow devices, Awake halves the child particle emission.
 */
using UnityEngine;

/**
 * Applies a forward force to the frisbee
 * when the frisbee is inside the (trigger) collider.
 */
[System.Serializable]
public class FanBehaviour : MonoBehaviour {
	
	public float force = 100f; //Force to apply.
	public Transform propellerTransform;

	private Rigidbody frisbeeRigidbody;
	private bool fanIsActive;
	
	public float propellerRotationSpeed = 600;
	#region PRIVATE_METHODS
	public virtual void Awake() {
		if(GameController.getInstance().isSlowDevice()){
			ParticleEmitter effectEmitter = (ParticleEmitter)((ParticleEmitter)this.GetComponentInChildren(typeof(ParticleEmitter)));
			effectEmitter.minEmission = effectEmitter.minEmission/2;
			effectEmitter.maxEmission = effectEmitter.maxEmission/2;
		}
	}
	public virtual void init () {
		fanIsActive = false;
		FrisbeeBehaviour frisbeeBehaviour = GameSceneController.findController().getFrisbee();
		frisbeeRigidbody = (Rigidbody) frisbeeBehaviour.GetComponent(typeof(Rigidbody));
	}
	#endregion
	#region PUBLIC_METHODS
	/// <summary>
	/// The gizmo's length equals the force, so a force of 100 draws a 100-unit line.
	/// </summary>
	public virtual void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(this.transform.position, this.transform.position + this.transform.forward * force);
	}
	public virtual void Update(){
		if(propellerTransform != null)
			propellerTransform.Rotate(0,0,propellerRotationSpeed*Time.deltaTime);
	}
	public virtual void FixedUpdate() {
		if (fanIsActive) {
			frisbeeRigidbody.AddForce(this.transform.forward * force);
		}
	}
	/// <summary>
	/// Any layer-9 collider sets the flag, but the force always goes to the rigidbody fetched in
	/// init.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other) {
		if(other.gameObject.layer == 9)
			fanIsActive = true;
	}
	public virtual void OnTriggerExit(Collider other) {
		if(other.gameObject.layer == 9)
			fanIsActive = false;
	}
	#endregion
}
