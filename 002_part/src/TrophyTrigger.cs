/*
 * Unlocks the assigned trophy the first time this fires, through a collider entry or a direct
 * trigger call, but only if the optional prerequisite trigger has already fired. A fire before the
 * prerequisite still uses this trigger up until init rearms it.
 */
using UnityEngine;

[System.Serializable]
public class TrophyTrigger : MonoBehaviour {
	
	public TrophyReferenceId trophy;
	public TrophyTrigger requiresPreTrigger;
	
	private bool triggered = false;
	
	public virtual void init () {
		
		triggered = false;
	}
	
	public virtual void OnTriggerEnter (Collider other) {
		trigger();
	}
	
	public virtual void trigger () {
		if ( !triggered ) {
			triggered = true;
			if ( requiresPreTrigger == null || requiresPreTrigger.triggered ) {
				GameSceneController.findController().unlockTrophy(trophy, true);
				if (audio != null)
					audio.Play();
			}
		}
	}
	
}
