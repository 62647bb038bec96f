/*
 * When a collider on layer 9, the frisbee layer used by these triggers, enters this trigger, the
 * scene's frisbee is switched into its out-of-world-bounds state.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldBound : MonoBehaviour {
		
	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == 9) GameSceneController.findController().getFrisbee().enterOutOfWorldBoundsState();	
	}
}
