using UnityEngine;

/// <summary>
/// The waypoints of the victory flight: each child of this object is one, flown to in child order
/// and round again. The frisbee and the camera fly from the nearest one on; the camera looks at
/// this object's own position.
/// </summary>
[System.Serializable]
public class GoalReachedTargets : MonoBehaviour {

	// Within 10 units of a waypoint the flight turns to the next one.
	public const float TARGET_GO_TO_NEXT_RADIUS_SQUARED = 100f;

	public Vector3 lookAtPoint {
		get { return transform.position; }
	}

	public virtual Transform getNearestTarget(Vector3 pos) {
		Transform nearest = null;
		float nearestDistSquared = float.PositiveInfinity;
		foreach (Transform target in transform) {
			float distSquared = (target.position - pos).sqrMagnitude;
			if (distSquared < nearestDistSquared) {
				nearest = target;
				nearestDistSquared = distSquared;
			}
		}
		return nearest;
	}

	/// <summary>
	/// The child after current, the first one after the last.
	/// </summary>
	public virtual Transform getNextTarget(Transform current) {
		Transform first = null;
		bool currentSeen = false;
		foreach (Transform target in transform) {
			if (currentSeen)
				return target;
			if (first == null)
				first = target;
			currentSeen = target == current;
		}
		return first;
	}
}
