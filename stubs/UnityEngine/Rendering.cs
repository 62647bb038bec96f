// Stand-in for Unity's rendering types: Texture, Texture2D, Material, Shader, Font, Renderer and
// MeshRenderer. Inert: they store what is set (sizes, colors, textures, render queue) so the game
// can read it back, and draw nothing. renderer.material gives the renderer its own copy of
// the shared material on first read, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, ARGB32 = 5, RGBA32 = 4 }

	public class Texture : Object
	{
		public int width, height;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public sealed class Font : Object { }

	public sealed class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public int renderQueue = 2000;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[System.NonSerialized] Material[] owned;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		// The renderer's own copies, made on first read; setting puts shared materials back.
		public Material[] materials
		{
			get
			{
				if (owned != sharedMaterials)
				{
					owned = new Material[sharedMaterials.Length];
					for (int i = 0; i < owned.Length; i++)
						owned[i] = sharedMaterials[i] == null ? null : new Material(sharedMaterials[i]) { name = sharedMaterials[i].name + " (Instance)" };
					sharedMaterials = owned;
				}
				return owned;
			}
			set { sharedMaterials = value ?? new Material[0]; }
		}

		public Material material
		{
			get
			{
				if (sharedMaterials.Length == 0)
					sharedMaterials = new[] { new Material() };
				return materials[0];
			}
			set { sharedMaterial = value; }
		}
	}

	public sealed class MeshRenderer : Renderer { }
}
