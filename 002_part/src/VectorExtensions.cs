using UnityEngine;

/// <summary>
/// Copies of a vector or rect with one component replaced, for chaining on properties such as
/// transform.position or pixelInset, which return copies.
/// </summary>
public static class VectorExtensions
{
	public static Vector2 SetX(this Vector2 v, float x) {
		v.x = x;
		return v;
	}

	public static Vector2 SetY(this Vector2 v, float y) {
		v.y = y;
		return v;
	}

	public static Vector3 SetZ(this Vector3 v, float z) {
		v.z = z;
		return v;
	}

	/// <summary>
	/// Moves the rect to x; its width stays.
	/// </summary>
	public static Rect SetX(this Rect r, float x) {
		r.x = x;
		return r;
	}

	public static Rect SetY(this Rect r, float y) {
		r.y = y;
		return r;
	}
}
