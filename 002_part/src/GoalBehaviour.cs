using UnityEngine;

/// <summary>
/// The goal's trigger: the frisbee (layer 9) flying into it has reached the goal.
/// </summary>
[System.Serializable]
public class GoalBehaviour : MonoBehaviour {

	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == 9)
			GameSceneController.findController().getFrisbee().enterGoalState(this);
	}
}
