using UnityEngine;

/// <summary>
/// Page dots.
/// This class implements an array of dot representing a certain number of pages (like in the WorldMenu scene).
/// The current page can be selected - the corresponding dot will then be highlighted.
/// </summary>
[System.Serializable]
public class PageDots : MonoBehaviour {
	public Material material;
	
	private int pageCount;
	private int currentPage = -1; // -1 means nothing selected (this is important for init(); use currentPage for getting a valid value!).
	private GameObject meshObject;
	private Mesh mesh;

    /// <summary>
    /// Rebuilds the whole strip; safe to call again, since an existing mesh object is reused and
    /// cleared instead of duplicated. currentPage may be -1 or out of range, in which case no dot
    /// is highlighted.
    /// </summary>
    public virtual void init(int pageCount, int currentPage) {
        this.pageCount = pageCount;
        this.currentPage = currentPage;

        // Create game object if not done yet, or reinit mesh
        if(meshObject == null) {
            meshObject = new GameObject("DotsMesh");
            meshObject.transform.parent = transform;
            meshObject.transform.localPosition = Vector3.zero;
            meshObject.transform.localRotation = Quaternion.identity;
            meshObject.transform.localScale = Vector3.one;
            meshObject.AddComponent(typeof(MeshFilter));
            meshObject.AddComponent(typeof(MeshRenderer));
            meshObject.renderer.material = material;
            mesh = ((MeshFilter)meshObject.GetComponent(typeof(MeshFilter))).mesh;
        } else {
            meshObject.active = true;
            mesh.Clear();
        } // end if
        
		// Each dot is a unit quad centred on the parent, e.g. 4 pages span x from -2 to 2, with
		// the first dot at -2..-1.
		const float dotSize = 1.0f;
		Vector3[] vertices = new Vector3[4 * pageCount];
        Vector2[] uvs = new Vector2[4 * pageCount];
        int[] triangles = new int[6 * pageCount];
		
		for(int i=0;i < pageCount;i++) {
			int vi = i * 4;
			int ti = i * 6;
			float pos = -pageCount * 0.5f + i * dotSize;
			vertices[vi+0] = new Vector3(pos,        -0.5f, 0);
			vertices[vi+1] = new Vector3(pos+dotSize,-0.5f, 0);
			vertices[vi+2] = new Vector3(pos,         0.5f, 0);
			vertices[vi+3] = new Vector3(pos+dotSize, 0.5f, 0);
			setUVs(i, uvs, (i == currentPage));
			// Two triangles per quad (0,2,1) and (1,2,3), using the four vertices this dot owns at
			// vi..vi+3.
			triangles[ti++] = vi+0;
			triangles[ti++] = vi+2;
			triangles[ti++] = vi+1;
			triangles[ti++] = vi+1;
			triangles[ti++] = vi+2;
			triangles[ti++] = vi+3;
		} // end for
		
		// Vertices must be assigned before triangles, or the triangle indices would refer to
		// vertices the mesh does not yet have.
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
    }
	
	public virtual void hide() {
        if(meshObject != null) {
            meshObject.active = false;
        } // end if
    }
	
	public virtual bool isVisible() {
        return ((meshObject != null) && meshObject.active);
    }
	
	public virtual int getPageCount() {
        return pageCount;
    }
	
	/// <summary>
	/// Sets the page.
	/// setPage() modifies the UV mapping of the mesh, so make sure you don't
	/// change the mesh after calling this method (as these modifications would
	/// be lost).
	/// </summary>
	/// <param name='page'>
	/// Page.
	/// </param>
	public virtual void setPage(int page) {
        if(page >= 0 && page < pageCount) {
            if(page != currentPage) {
                Vector2[] uvs = mesh.uv;
                // init() may have left no page highlighted (-1 or out of range): nothing to unset.
                if(currentPage >= 0 && currentPage < pageCount) {
                    setUVs(currentPage, uvs, false); // unset old
                } // end if
                currentPage = page;
                setUVs(currentPage, uvs, true); // set new
                mesh.uv = uvs;
            } // end if
        } else {
            Debug.LogError("Trying to set an invalid page: " + page + " (page count: " + pageCount + ")");
        } // end if
    }

    /// <summary>
    /// Sets the UVs for a certain page.
    /// </summary>
    /// <param name='page'>
    /// Page.
    /// </param>
    /// <param name='uvs'>
    /// Uvs.
    /// </param>
    /// <param name='isCurrent'>
    /// Is current.
    /// </param>
    private void setUVs(int page, Vector2[] uvs, bool isCurrent) {
        int vi = page * 4;
        // The texture holds two dot images side by side: the left half (u 0..0.5) is the normal
        // dot and the right half (u 0.5..1) is the highlighted one.
        uvs[vi+0] = isCurrent ? new Vector2(0.5f, 0.0f) : new Vector2(0.0f, 0.0f);
        uvs[vi+1] = isCurrent ? new Vector2(1.0f, 0.0f) : new Vector2(0.5f, 0.0f);
        uvs[vi+2] = isCurrent ? new Vector2(0.5f, 1.0f) : new Vector2(0.0f, 1.0f);
        uvs[vi+3] = isCurrent ? new Vector2(1.0f, 1.0f) : new Vector2(0.5f, 1.0f);
    }
}
