using UnityEngine;

[System.Serializable]
public class FlagBehaviour : MonoBehaviour {
	private float rotVel;
	private float targetRotVel;
	private float startAngle;
	private const float windStrength = 100f;
	public virtual void Start () {
		targetRotVel = Random.Range(0f, windStrength);
		startAngle = this.transform.localEulerAngles.z;		
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// About one frame in five picks a new random target, so the flutter rate depends on frame
		// rate.
		if(Random.value < 0.2f) {
			// The new push always points back towards the start angle, so the flag swings about it.
			if(Mathf.DeltaAngle(this.transform.localEulerAngles.z, startAngle) < 0) {
				targetRotVel = Random.Range(-windStrength, 0f);
			} else {
				targetRotVel = Random.Range(0f, windStrength);
			}
		}
		
		// Smoothing the turn speed avoids jerks when the target jumps.
		rotVel = Mathf.Lerp(rotVel, targetRotVel, 2f * Time.deltaTime);
		this.transform.Rotate(0, 0, rotVel * Time.deltaTime);
	}
}
