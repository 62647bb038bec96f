// Stand-in for Unity's GUIElement, GUITexture and GUIText: 2D screen elements placed by their
// transform's position as a viewport point (x, y in 0..1 of the screen). Does for real the screen
// rects and HitTest (an inactive object or a disabled element never hits). A GUITexture's rect is
// Unity's: the transform's localScale x/y times the screen size, centred on the position, plus the
// pixel inset. A GUIText is measured with a plain fixed-width font, 8 px a character and 16 px a
// line (the widest line wins), placed at the position + pixelOffset by its anchor. Draws nothing.
using System;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() { return new Rect(0f, 0f, 0f, 0f); }
		public Rect GetScreenRect(Camera camera) { return GetScreenRect(); }

		public bool HitTest(Vector3 screenPosition)
		{
			return !destroyed && enabled && go.isLive && GetScreenRect().Contains(screenPosition);
		}
		public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }

		internal Vector2 ScreenAnchor()
		{
			Vector3 p = transform.position;
			return new Vector2(p.x * Screen.width, p.y * Screen.height);
		}
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		public override Rect GetScreenRect()
		{
			Vector2 at = ScreenAnchor();
			Vector3 s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(at.x - w * 0.5f + pixelInset.x, at.y - h * 0.5f + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Vector2 pixelOffset;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		Material m_Material;

		public Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
			set { m_Material = value; }
		}

		public override Rect GetScreenRect()
		{
			float w = 0f, h = 0f;
			if (!string.IsNullOrEmpty(text))
			{
				string[] lines = text.Split('\n');
				foreach (string line in lines)
					w = Math.Max(w, line.TrimEnd('\r').Length * 8f);
				h = lines.Length * 16f;
			}
			Vector2 at = ScreenAnchor() + pixelOffset;
			int col = (int)anchor % 3, row = (int)anchor / 3;
			return new Rect(at.x - w * 0.5f * col, at.y - h + h * 0.5f * row, w, h);
		}
	}
}
