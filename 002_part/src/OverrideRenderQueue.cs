/*
 * Sets this renderer's material render queue to the chosen enum value on Start; renderer.material
 * gives the renderer its own material copy, so other users of the shared material are unaffected.
 */
using UnityEngine;

public class OverrideRenderQueue : MonoBehaviour {

	public RenderQueue renderQueue = RenderQueue.Geometry;
	
	public virtual void Start() {
		renderer.material.renderQueue = (int) renderQueue;
	}
}
