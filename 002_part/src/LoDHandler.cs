/*
 * Activates the LoDEntry object that matches the main camera's distance to this object's Start
 * position. Slow devices get the last entry permanently, and the component is disabled so Update
 * never runs. Otherwise Update reselects only when the distance leaves the current entry's range.
 */
using UnityEngine;

public class LoDHandler : MonoBehaviour {

	public LoDEntry[] lodEntries;

	private Transform cameraTransform;
	private Vector3 staticPosition;
	private int currentLod = 0;
	
	public virtual void Start() {

		if(GameController.getInstance().isSlowDevice()) {

			currentLod = lodEntries.Length - 1;
			for(int i = 0; i < lodEntries.Length; i++) {
				if(currentLod == i) {
					lodEntries[i].gameObject.SetActiveRecursively(true);
				}
				else {
					lodEntries[i].gameObject.SetActiveRecursively(false);
				}
			}
			this.enabled = false;
		}
		else {

			cameraTransform = Camera.main.transform;
			staticPosition = this.transform.position;
			// -1 forces a selection on the first Update.
			currentLod = -1;
			
			for(int i = 0; i < lodEntries.Length; i++) {
				lodEntries[i].precalcSqrDists();
			}
		}
	}

	public virtual void Update() {
	
		float sqrDist = (cameraTransform.position - staticPosition).sqrMagnitude;
		if(currentLod == -1 || sqrDist < lodEntries[currentLod].internalMinDistSqr || sqrDist > lodEntries[currentLod].internalMaxDistSqr) {
			currentLod = -1;
			for(int i = 0; i < lodEntries.Length; i++) {
				// The first entry whose inclusive range contains the distance wins, and all others
				// are deactivated; with ranges 0–10 and 10–50, a distance of 10 picks entry 0. If
				// none fits, every entry is off and the check repeats each frame.
				if(currentLod == -1 && sqrDist >= lodEntries[i].internalMinDistSqr && sqrDist <= lodEntries[i].internalMaxDistSqr) {
					lodEntries[i].gameObject.SetActiveRecursively(true);
					currentLod = i;
				}
				else {
					lodEntries[i].gameObject.SetActiveRecursively(false);
				}
			}
		}
	}
}
