// Placeholder for the physics stand-in (Unity's Physics, Rigidbody, colliders, Collision,
// RaycastHit, ForceMode): only enough members for the game to compile, with trivial bodies (a
// Rigidbody stores its values but does not move; Raycast hits nothing). The physics stand-in gives
// them real behaviour; Engine.Frame already calls Physics.Step after each FixedUpdate step.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public static class Physics
	{
		internal static void Step(float dt) { }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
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
	}

	public sealed class Collision
	{
		public GameObject gameObject;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		public bool isKinematic, detectCollisions = true;

		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddForce(float x, float y, float z) { }
		public void AddTorque(float x, float y, float z) { }
	}
}
