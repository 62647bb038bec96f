using UnityEngine;

[System.Serializable]
public class AnimationModifier : MonoBehaviour {
	//Forces the animation to be looped (wrapMode should be set to loop in most cases)
	public bool forceLoop;
	// If modifySpeed is true, the animation will be modified to run at newSpeed.
	public bool modifySpeed;
	public float newSpeed=1f;
	
	public virtual void Start () {
		if ( forceLoop )
			animation.wrapMode = WrapMode.Loop;
		if ( modifySpeed ) {
		    // Enumerating an Animation yields every clip state, so all clips get the same speed.
		    foreach (AnimationState state in animation) {
				state.speed = newSpeed;
			}
		}
	}
}
