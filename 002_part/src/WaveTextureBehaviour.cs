/*
 * Pulses a texture's vertical offset and tint alpha with a half sine wave, giving a wave that
 * rolls in and fades. Its start phase can be shifted in degrees so neighbouring waves are out of
 * step.
 */
using System;
using UnityEngine;

[Serializable]
public class WaveTextureBehaviour : MonoBehaviour {
	public int materialIndex = 0;
	public String textureName = "_MainTex";
	
	private float ani = 0;
	private float ANIM_SPEED = 0.5f;
	
	public float sineOffsetInDegrees;
	  
	public virtual void Start() {
		ani = sineOffsetInDegrees * Mathf.Deg2Rad;
	}
	  
	public virtual void Update() {
		ani += Time.deltaTime * ANIM_SPEED;
		if (renderer.enabled) {
			while (ani > Mathf.PI) ani -= Mathf.PI;
			float v = Mathf.Sin(ani);
			// v = 0 gives an offset of -0.5, and v = 1 gives 0.
			Vector2 newOffset = new Vector2(0, Mathf.Lerp(-0.5f, 0, v));
			Material mat = renderer.materials[materialIndex];
			mat.SetTextureOffset (textureName, newOffset);
			Color orgCol = mat.GetColor("_TintColor");
			// Lerp clamps its factor, so alpha stays 0 until v passes 0.3. At the peak, v = 1
			// gives 0.7 * 0.9 = 0.63.
			orgCol.a = Mathf.Lerp(0, 0.9f, v-0.3f);
			mat.SetColor("_TintColor", orgCol);
		}
	}
}
