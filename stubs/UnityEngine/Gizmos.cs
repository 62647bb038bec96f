// Stand-in for Unity's Gizmos and GUI: editor drawing and immediate-mode GUI, both inert here
// (nothing is drawn; a GUI button is never pressed).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}
}
