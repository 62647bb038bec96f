/*
 * Scrolls a material's texture offset along a smooth wandering path. Each axis sums two sine or
 * cosine terms of unrelated frequencies, so it stays within plus or minus 0.4.
 */
using System;
using UnityEngine;

[Serializable]
public class WaterTextureAnimator : MonoBehaviour {
	public int materialIndex = 0;
	public String textureName = "_MainTex";
	  
	private float ani = 0;
	private float OFFSET = 0.2f;
	
	public float animSpeed = 0.03f;
	
		  
	public virtual void Update() {
    	ani += Time.deltaTime * animSpeed;
		Vector2 newOffset = new Vector2(OFFSET * (Mathf.Sin((ani+0.3f) * 3.42f) + Mathf.Cos(ani * 1.42f)),OFFSET * (Mathf.Cos((ani+0.9f) * 5.15f) + Mathf.Sin((ani + 0.55f) * 1.27f)));
		// The phase keeps advancing while the renderer is disabled. Only the offset write is
		// skipped.
		if (renderer.enabled)  renderer.materials[materialIndex].SetTextureOffset (textureName, newOffset);
	}
}
