/*
 * Draws a horizontal fill bar as a generated mesh with a left cap, a stretchable middle and a
 * right cap. The caps map the outer barEndsTextureWidth of the texture, so they keep their look
 * while the middle stretches. Awake builds the child mesh object with 8 vertices in four
 * top/bottom pairs and 6 triangles, then calls setBarFillSize(0). setBarFillSize only moves
 * existing vertices and UVs, so it needs the mesh from Awake.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelBar : MonoBehaviour
{
	public Material barMaterial;

	/// <summary>
	/// Used twice: as the share of texture width each cap maps, and as the cap's width in multiples
	/// of height.
	/// </summary>
	public float barEndsTextureWidth = 0.25f;

	public float width = 4f;

	public float height = 1f;

	/// <summary>
	/// Any positive fill shows at least this share of the bar, while zero stays empty.
	/// </summary>
	public float fillFactorOffset = 0.07f;

	private GameObject meshObject;

	private Mesh mesh;

	private float barEndWidth;

	public virtual void Awake()
	{
		this.meshObject = new GameObject("LevelBarMesh");
		this.meshObject.transform.parent = this.transform;
		this.meshObject.transform.localPosition = Vector3.zero;
		this.meshObject.transform.localRotation = Quaternion.identity;
		this.meshObject.transform.localScale = Vector3.one;
		this.meshObject.AddComponent(typeof(MeshFilter));
		this.meshObject.AddComponent(typeof(MeshRenderer));
		this.barMaterial.renderQueue = 4020;
		this.meshObject.renderer.material = this.barMaterial;
		this.mesh = (this.meshObject.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		var vertices = new Vector3[8];
		var uvs = new Vector2[8];
		var triangles = new int[18];
		// With the defaults, 0.25 × 1 gives caps 0.25 units wide.
		this.barEndWidth = this.barEndsTextureWidth * this.height;
		var top = this.height * 0.5f;
		var bottom = (-this.height) * 0.5f;
		var left = (-this.width) * 0.5f;
		vertices[0] = new Vector3(left, top, 0f);
		vertices[1] = new Vector3(left, bottom, 0f);
		// Pairs 1 to 3 all start at the left cap's inner edge; setBarFillSize(0) at the end of
		// Awake places them properly.
		for (var i = 1; i < 4; i = checked(i + 1))
		{
			vertices[checked(i * 2)] = new Vector3(left + this.barEndWidth, top, 0f);
			vertices[checked(i * 2 + 1)] = new Vector3(left + this.barEndWidth, bottom, 0f);
		}
		uvs[0] = new Vector2(0f, 1f);
		uvs[1] = new Vector2(0f, 0f);
		uvs[2] = new Vector2(this.barEndsTextureWidth, 1f);
		uvs[3] = new Vector2(this.barEndsTextureWidth, 0f);
		uvs[4] = new Vector2(1f - this.barEndsTextureWidth, 1f);
		uvs[5] = new Vector2(1f - this.barEndsTextureWidth, 0f);
		uvs[6] = new Vector2(1f, 1f);
		uvs[7] = new Vector2(1f, 0f);
		// Three quads, each two triangles over adjacent pairs: pair 0 with 1, 1 with 2, and 2 with
		// 3. Even vertices are top and odd ones bottom.
		triangles[0] = 0;
		triangles[1] = 2;
		triangles[2] = 1;
		triangles[3] = 1;
		triangles[4] = 2;
		triangles[5] = 3;
		triangles[6] = 2;
		triangles[7] = 4;
		triangles[8] = 3;
		triangles[9] = 3;
		triangles[10] = 4;
		triangles[11] = 5;
		triangles[12] = 4;
		triangles[13] = 6;
		triangles[14] = 5;
		triangles[15] = 5;
		triangles[16] = 6;
		triangles[17] = 7;
		this.mesh.vertices = vertices;
		this.mesh.uv = uvs;
		this.mesh.triangles = triangles;
		this.setBarFillSize(0f);
	}

	public virtual void setBarFillSize(float fillFactor)
	{
		// Offset 0.07 maps fill 0.5 to 0.5 × 0.93 + 0.07 = 0.535, while 1 stays 1.
		if (!(fillFactor <= 0f))
			fillFactor = fillFactor * (1f - fillFactorOffset) + fillFactorOffset;
		var fillWidth = fillFactor * this.width;
		var left = (-this.width) * 0.5f;
		var vertices = this.mesh.vertices;
		var uvs = this.mesh.uv;
		var endScale = 1f;
		// Wide enough for both caps: they keep full width and the middle stretches. Fill 0.535
		// with width 4 gives 2.14, putting vertices 2/3 at -1.75, 4/5 at -0.11 and 6/7 at 0.14.
		if (!(fillWidth < this.barEndWidth * 2))
		{
			vertices[2].x = left + this.barEndWidth;
			vertices[3].x = vertices[2].x;
			vertices[4].x = left + fillWidth - this.barEndWidth;
			vertices[5].x = vertices[4].x;
			vertices[6].x = left + fillWidth;
			vertices[7].x = vertices[6].x;
		}
		else
		{
			// Too narrow for both caps: the middle collapses to zero width and each cap gets half
			// of the fill. For example, fillWidth 0.466 gives halfWidth 0.233 and endScale 0.932;
			// zero fill gives endScale 0.
			var halfWidth = fillWidth * 0.5f;
			vertices[2].x = left + halfWidth;
			vertices[3].x = vertices[2].x;
			vertices[4].x = vertices[2].x;
			vertices[5].x = vertices[2].x;
			vertices[6].x = left + fillWidth;
			vertices[7].x = vertices[6].x;
			endScale = halfWidth / this.barEndWidth;
		}
		// UVs for the inner edges scale with endScale, so narrowed caps show a cropped part of the
		// end texture rather than a squashed one.
		uvs[2] = new Vector2(this.barEndsTextureWidth * endScale, 1f);
		uvs[3] = new Vector2(this.barEndsTextureWidth * endScale, 0f);
		uvs[4] = new Vector2(1f - this.barEndsTextureWidth * endScale, 1f);
		uvs[5] = new Vector2(1f - this.barEndsTextureWidth * endScale, 0f);
		// Mesh.vertices and Mesh.uv return copies, so the edited arrays must be assigned back for
		// the change to show.
		this.mesh.vertices = vertices;
		this.mesh.uv = uvs;
	}
}
