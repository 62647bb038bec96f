// Stand-in for Unity's Camera: a perspective camera over the whole screen, placed by its transform.
// Does for real: Camera.main (the first active, enabled camera tagged "MainCamera"), aspect from the
// screen, ScreenPointToRay (from the near plane) and WorldToScreenPoint, with Unity's screen origin
// at the bottom left. Draws nothing.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in World.objects)
					if (go.isLive && go.tag == "MainCamera")
						foreach (Component c in go.components)
							if (c is Camera cam && cam.enabled)
								return cam;
				return null;
			}
		}

		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		// A point in camera space (x right, y up, z forward) at depth z for a screen point.
		Vector3 CameraSpace(float sx, float sy, float z)
		{
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float nx = sx / Screen.width * 2f - 1f, ny = sy / Screen.height * 2f - 1f;
			return new Vector3(nx * tan * aspect * z, ny * tan * z, z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = CameraSpace(position.x, position.y, nearClipPlane);
			return new Ray(t.position + t.rotation * local, t.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (local.z == 0f)
				return new Vector3(0f, 0f, 0f);
			float nx = local.x / (local.z * tan * aspect), ny = local.y / (local.z * tan);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}
	}
}
