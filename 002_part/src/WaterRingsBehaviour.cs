/*
 * Splash effect: after splash moves the object and turns on particle emission, the rings grow one
 * after another. Each ring scales in x and y from 0 to SCALE while its tint alpha fades from 1 to
 * 0. A ring starts only once the ring before it has passed a random fraction of its own animation.
 */
using System;
using UnityEngine;

[Serializable]
public class WaterRingsBehaviour : MonoBehaviour {
	const float ANIM_SPEED = 1.5f;
	const float SCALE = 20f;
	public Transform[] rings;
	
	public ParticleEmitter particles;
	
	private float[] ringAnimFactors;
	private float[] ringAnimFactorUntilNext;
	
	private bool isStarted;
	
	public virtual void Awake() {
		ringAnimFactors = new float[rings.Length];
		ringAnimFactorUntilNext = new float[rings.Length];
		isStarted = false;
		for (int i = 0; i < rings.Length; i++) {
			rings[i].localScale = Vector3.zero;
			// Each ring's hand-off point is a random fraction between 0.15 and 0.25 of its
			// animation.
			ringAnimFactorUntilNext[i] = UnityEngine.Random.Range(0.15f, 0.25f);
		}
	}
	
	public virtual void Update() {
		if (isStarted) {
			
			for (int i = 0; i < rings.Length; i++) {
				
				// Finished rings are skipped, so they no longer block the rings after them.
				if (ringAnimFactors[i] >= 1) continue;

				// At ANIM_SPEED 1.5 a ring takes about 0.67 s to go from 0 to 1.
				ringAnimFactors[i] = Mathf.Clamp01(ringAnimFactors[i] + ANIM_SPEED * Time.deltaTime);
				float ringScale = ringAnimFactors[i] * SCALE;
				Vector3 _localScale = rings[i].localScale;
				_localScale.x = ringScale;
				_localScale.y = ringScale;
				rings[i].localScale = _localScale;
				// Reading renderer.material gives this ring its own material instance, so the fade
				// doesn't touch other objects sharing the material.
				Material mat = rings[i].renderer.material;
				Color orgCol = mat.GetColor("_TintColor");
				orgCol.a = 1 - ringAnimFactors[i];
				mat.SetColor("_TintColor", orgCol);
				
				// If this ring hasn't reached its hand-off point yet, the later rings wait. For
				// example, with a threshold of 0.2, the next ring starts about 0.13 s later.
				if (ringAnimFactors[i] < ringAnimFactorUntilNext[i]) break;
				
				
			}
		}
	}
	
	public virtual void splash(Vector3 pos) {
		transform.position = pos;
		isStarted = true;
		particles.emit = true;
	}
}
