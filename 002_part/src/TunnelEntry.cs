/*
 * Holds a tunnel entrance's settings: its type, target animation and object, collider object and
 * exit boost multiplier. Start logs an error for each missing reference, and init reactivates the
 * collider object.
 */
using UnityEngine;

[System.Serializable]
public class TunnelEntry : MonoBehaviour {
	
	public TunnelType type;
	public Animation targetAnimation;
	public GameObject targetGameObject;
	public GameObject tunnelColliderObject = null;
    public float exitBoostMultiplier = 150;
	
	// Use this for initialization
	public virtual void Start () {
		if ( !targetAnimation ) Debug.LogError("No target animation set on tunnelEntry");
		if ( !targetGameObject ) Debug.LogError("No target gameobjet set on tunnelEntry");
		if ( tunnelColliderObject == null ) Debug.LogError("No tunnel collider object set on tunnelEntry");
	}
	
	public virtual void init () {
		tunnelColliderObject.active = true;
	}
}
