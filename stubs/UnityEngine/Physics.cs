// Stand-in for Unity's Physics, RaycastHit, Collision, ContactPoint and ForceMode (colliders are in
// Collider.cs, bodies in Rigidbody.cs). Engine.Frame calls Physics.Step after each FixedUpdate step:
// it moves the rigidbodies, then finds which colliders touch and sends the enter/exit messages.
// Taking part: enabled colliders of active scene objects; a collider belongs to the first Rigidbody
// on its object or up its parents, and takes no part while that body's object is inactive or its
// detectCollisions is false. Pairs are a rigidbody's collider with any collider of another body or of
// none (two colliders without a body never meet). When either is a trigger, OnTriggerEnter/Exit
// (Collider other) goes to both sides; else, when a side's body is not kinematic,
// OnCollisionEnter/Exit(Collision). Each side's message goes to the collider's object and to its
// rigidbody's object (SendMessage: any access; an IEnumerator one runs as a coroutine; disabled
// scripts get it too, as in Unity). A pair whose collider stops taking part ends without an exit
// message. Unlike Unity, a moving body's path over the step is swept (sampled at about its
// thickness), so a fast body does not skip a thin trigger. No contact response; no Stay messages.
// Raycast: the nearest entry point into an enabled collider of an active object on the mask's layers
// (triggers too, as Unity 3 does); a ray that starts inside a collider does not hit it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public static class Physics
	{
		internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		const int DefaultRaycastLayers = ~(1 << 2);

		internal sealed class Part
		{
			internal Collider collider;
			internal Rigidbody body;
			internal Shape shape;
			internal Vector3 moved;
		}

		// The touching pairs of the last step: true for a trigger pair.
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		internal static void Step(float dt)
		{
			Dictionary<Rigidbody, Vector3> moved = new Dictionary<Rigidbody, Vector3>();
			foreach (GameObject go in World.objects)
				if (go.isLive)
					foreach (Component c in go.components)
						if (c is Rigidbody rb && !rb.destroyed)
							moved[rb] = rb.Integrate(dt);

			List<Part> parts = new List<Part>();
			Dictionary<Collider, Part> partOf = new Dictionary<Collider, Part>();
			foreach (GameObject go in World.objects)
				if (go.isLive)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled && !col.destroyed)
						{
							Rigidbody rb = col.body;
							if (rb != null && (!rb.gameObject.isLive || !rb.detectCollisions))
								continue;
							Part p = new Part { collider = col, body = rb, shape = col.shape };
							if (rb != null)
								moved.TryGetValue(rb, out p.moved);
							parts.Add(p);
							partOf[col] = p;
						}

			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < parts.Count; i++)
			{
				Part a = parts[i];
				if (a.body == null)
					continue;
				for (int j = 0; j < parts.Count; j++)
				{
					Part b = parts[j];
					if (j == i || b.body == a.body || (b.body != null && j < i))
						continue;
					bool trigger = a.collider.isTrigger || b.collider.isTrigger;
					if (!trigger && a.body.isKinematic && (b.body == null || b.body.isKinematic))
						continue;
					if (Touch(a, b))
						now[(a.collider, b.collider)] = trigger;
				}
			}

			Dictionary<(Collider, Collider), bool> before = touching;
			touching = now;
			foreach (KeyValuePair<(Collider, Collider), bool> pair in before)
				if (!Has(now, pair) && partOf.TryGetValue(pair.Key.Item1, out Part a) && partOf.TryGetValue(pair.Key.Item2, out Part b))
					Send(a, b, pair.Value, "Exit");
			foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
				if (!Has(before, pair))
					Send(partOf[pair.Key.Item1], partOf[pair.Key.Item2], pair.Value, "Enter");
		}

		static bool Has(Dictionary<(Collider, Collider), bool> pairs, KeyValuePair<(Collider, Collider), bool> pair)
		{
			return (pairs.TryGetValue(pair.Key, out bool t) || pairs.TryGetValue((pair.Key.Item2, pair.Key.Item1), out t)) && t == pair.Value;
		}

		// Whether a's shape, moved back along the relative motion of the step, meets b's anywhere.
		static bool Touch(Part a, Part b)
		{
			Vector3 d = a.moved - b.moved;
			float spacing = a.shape.thickness + b.shape.thickness;
			int n = d == Vector3.zero ? 0 : spacing <= 0f ? 64 : Mathf.Min(64, Mathf.CeilToInt(d.magnitude / spacing));
			for (int k = 0; k <= n; k++)
				if (a.shape.Moved(-d * (n == 0 ? 0f : 1f - (float)k / n)).Overlaps(b.shape))
					return true;
			return false;
		}

		static void Send(Part a, Part b, bool trigger, string phase)
		{
			if (trigger)
			{
				SendTo(a, "OnTrigger" + phase, b.collider);
				SendTo(b, "OnTrigger" + phase, a.collider);
			}
			else
			{
				SendTo(a, "OnCollision" + phase, new Collision(a, b));
				SendTo(b, "OnCollision" + phase, new Collision(b, a));
			}
		}

		static void SendTo(Part to, string message, object arg)
		{
			GameObject own = to.collider.gameObject;
			own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (to.body != null && to.body.gameObject != own)
				to.body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (GameObject go in World.objects)
				if (go.isLive && ((1 << go.layer) & layerMask) != 0)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled && !col.destroyed
							&& col.shape.Raycast(ray, out float t, out Vector3 normal) && t <= distance && (!hit || t < hitInfo.distance))
						{
							hit = true;
							hitInfo = new RaycastHit { collider = col, point = ray.GetPoint(t), normal = normal, distance = t };
						}
			return hit;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	// What one side of a collision learns of the other: its collider, its object (the rigidbody's
	// when it has one, as Unity gives), the other's velocity relative to this side's, and one contact
	// point (the other's shape point nearest to this side's center; the normal points to this side).
	public sealed class Collision
	{
		public readonly Collider collider;
		public readonly Vector3 relativeVelocity;
		public readonly ContactPoint[] contacts;
		readonly Rigidbody body;

		internal Collision(Physics.Part self, Physics.Part other)
		{
			collider = other.collider;
			body = other.body;
			relativeVelocity = (body == null ? Vector3.zero : body.velocity) - (self.body == null ? Vector3.zero : self.body.velocity);
			Vector3 point = other.shape.Closest(self.shape.center);
			contacts = new[] { new ContactPoint { point = point, normal = (self.shape.center - point).normalized, thisCollider = self.collider, otherCollider = other.collider } };
		}

		public GameObject gameObject { get { return body != null ? body.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}
}
