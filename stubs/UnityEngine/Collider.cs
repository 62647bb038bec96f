// Stand-in for Unity's colliders (Collider, BoxCollider, SphereCollider, MeshCollider). Each gives its
// world shape from its transform: a sphere (center moved by the transform, radius times the largest
// lossyScale axis) or an axis-aligned box. A box, and a mesh collider (as its mesh's bounds; the
// MeshFilter's mesh when sharedMesh is not set), becomes the world bounds of its rotated box: an
// approximation for rotated boxes, exact for unrotated ones. No convex or triangle shapes.
// The collider's rigidbody is the first Rigidbody on its object or up its parents, as in Unity.
// Overlaps and ray hits are used by Physics.cs.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Shape shape { get { return Shape.Box(transform, Vector3.zero, Vector3.zero); } }

		public Bounds bounds { get { Shape s = shape; return new Bounds(s.center, s.extents * 2f); } }

		internal Rigidbody body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.GetComponent(typeof(Rigidbody)) is Rigidbody rb && !rb.destroyed)
						return rb;
				return null;
			}
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal override Shape shape { get { return Shape.Box(transform, center, size); } }
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Shape shape
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				float r = radius * scale;
				return new Shape { sphere = true, center = transform.TransformPoint(center), radius = r, extents = new Vector3(r, r, r) };
			}
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Shape shape
		{
			get
			{
				Mesh m = sharedMesh ?? (GetComponent(typeof(MeshFilter)) as MeshFilter)?.sharedMesh;
				Bounds b = m == null ? new Bounds() : m.bounds;
				return Shape.Box(transform, b.center, b.size);
			}
		}
	}

	// A world shape: a sphere (center, radius) or an axis-aligned box (center, extents).
	internal struct Shape
	{
		internal bool sphere;
		internal Vector3 center, extents;
		internal float radius;

		internal static Shape Box(Transform t, Vector3 center, Vector3 size)
		{
			Quaternion r = t.rotation;
			Vector3 e = Vector3.Scale(size * 0.5f, t.lossyScale), ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
			e = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
			return new Shape
			{
				center = t.TransformPoint(center),
				extents = new Vector3(
					Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
					Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
					Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z)
			};
		}

		internal Vector3 min { get { return center - extents; } }
		internal Vector3 max { get { return center + extents; } }
		// Half the shape's smallest width: the step that a sweep may move it without a gap.
		internal float thickness { get { return sphere ? radius : Mathf.Min(extents.x, Mathf.Min(extents.y, extents.z)); } }

		internal Shape Moved(Vector3 by)
		{
			Shape s = this;
			s.center += by;
			return s;
		}

		// The point of this shape nearest to p (p itself when inside).
		internal Vector3 Closest(Vector3 p)
		{
			if (!sphere)
				return Vector3.Max(min, Vector3.Min(max, p));
			Vector3 d = p - center;
			return d.magnitude <= radius ? p : center + d.normalized * radius;
		}

		internal bool Overlaps(Shape o)
		{
			if (sphere)
				return (o.Closest(center) - center).sqrMagnitude <= radius * radius;
			if (o.sphere)
				return o.Overlaps(this);
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}

		// Where a ray from outside enters the shape (distance along the normalized direction).
		internal bool Raycast(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 o = ray.origin, dir = ray.direction;
			distance = 0f;
			normal = Vector3.zero;
			if (sphere)
			{
				Vector3 m = o - center;
				float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - radius * radius, disc = b * b - c;
				if (c <= 0f || b > 0f || disc < 0f)
					return false;
				distance = -b - Mathf.Sqrt(disc);
				normal = (ray.GetPoint(distance) - center).normalized;
				return true;
			}
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			if (!Slab(o.x, dir.x, min.x, max.x, Vector3.left, ref near, ref far, ref normal)
				|| !Slab(o.y, dir.y, min.y, max.y, Vector3.down, ref near, ref far, ref normal)
				|| !Slab(o.z, dir.z, min.z, max.z, Vector3.back, ref near, ref far, ref normal)
				|| near <= 0f)
				return false;
			distance = near;
			return true;
		}

		static bool Slab(float o, float d, float lo, float hi, Vector3 lowFace, ref float near, ref float far, ref Vector3 normal)
		{
			if (d == 0f)
				return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			Vector3 face = d > 0f ? lowFace : -lowFace;
			if (t1 > t2)
				(t1, t2) = (t2, t1);
			if (t1 > near)
			{
				near = t1;
				normal = face;
			}
			far = Mathf.Min(far, t2);
			return near <= far;
		}
	}
}
