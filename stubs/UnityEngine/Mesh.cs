// Stand-in for Unity's Mesh and MeshFilter: the mesh stores the arrays written to it and hands back
// copies, as Unity does; bounds follow the vertices. Nothing is drawn. meshFilter.mesh gives the
// filter its own copy of a shared mesh on first read.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		public Mesh() { }
		internal Mesh(Mesh source)
		{
			name = source.name;
			m_Vertices = source.vertices;
			m_Uv = source.uv;
			m_Colors = source.colors;
			m_Triangles = source.triangles;
		}

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }

		public Bounds bounds
		{
			get
			{
				if (m_Vertices.Length == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
				foreach (Vector3 v in m_Vertices)
					b.Encapsulate(v);
				return b;
			}
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
		}
		public void RecalculateBounds() { }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[System.NonSerialized] Mesh owned;

		public Mesh mesh
		{
			get
			{
				if (owned == null || owned != sharedMesh)
				{
					owned = sharedMesh == null ? new Mesh() : new Mesh(sharedMesh) { name = sharedMesh.name + " Instance" };
					sharedMesh = owned;
				}
				return owned;
			}
			set { sharedMesh = value; }
		}
	}
}
