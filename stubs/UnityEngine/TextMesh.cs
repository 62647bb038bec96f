// Stand-in for Unity's TextMesh: 3D text; the text and font are stored, nothing is drawn.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Font font;
	}
}
