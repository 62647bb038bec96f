/*
 * Pulses the material's tint alpha over a fixed red colour with a sine wave at speed radians per
 * second.
 */
using System;
using UnityEngine;

[Serializable]
public class boostPulse : MonoBehaviour {
		
	private Color pColor = Color.red;
	public float speed = 1.2f;
	private float count;
	
	public virtual void Update() {
		
		count += speed * Time.deltaTime;
		float val = Mathf.Sin(count);
		// With sin in -1 to 1, alpha ranges from about -0.18 to 0.48.
		pColor.a = 0.15f + val / 3;
		renderer.material.SetColor ("_TintColor", pColor);
	}
	
}
