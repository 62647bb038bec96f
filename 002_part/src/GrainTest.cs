using UnityEngine;

public class GrainTest : MonoBehaviour
{
	// Which material to change (for multi material objects)
	public int materialIndex =0;
	
	// Name of uv offset in shader
	public string textureName = "_MainTex";
	
	private Vector2 uvOffset = Vector2.zero;

	public void Update() 
	{
		// Random horizontal jitter plus a steady downward scroll of about 0.2 per frame give a
		// film-grain look; the change is per frame, not per second, so speed depends on frame
		// rate.
		uvOffset.x += Random.Range(-0.03f, 0.03f);	
		uvOffset.y -= Random.Range(0.2f,0.21f);
		// Skipped while hidden, but uvOffset keeps changing so the pattern is not frozen.
		if(renderer.enabled)
			renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset );
	}
}
