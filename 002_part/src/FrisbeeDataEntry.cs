/*
 * Holds one frisbee's catalogue data and loads its in-game and menu textures from Resources on
 * first request, caching each after a successful load.
 */
using UnityEngine;

[System.Serializable]
public class FrisbeeDataEntry
{
	public string name;
	public FrisbeeReferenceId id;
	public string specialText;
	public string description;
	public Mesh mesh;
	public Mesh shadowMesh;
	public Material material;
	public int priceCategory;
	public string textureName;
	public bool isNew;

	private Texture texture;
	private Texture menuTexture;

	public virtual Texture getTexture()
	{
		if(texture == null)
		{
			string resourcePath = "Textures/Frisbees/" + textureName;
			// Every screen type except 320x480 loads the _big variant. A failed load leaves the
			// field null, so the next call tries again.
			if(Globals.getScreenType() != ScreenType.IPhone320x480)
				resourcePath = resourcePath + "_big";
			texture = Resources.Load(resourcePath, typeof(Texture2D)) as Texture2D;
		}

		return texture;
	}

	public virtual Texture getMenuTexture()
	{
		if(menuTexture == null)
		{
			string resourcePath = "Textures/Frisbees/" + textureName + "_2d";
			if(Globals.getScreenType() != ScreenType.IPhone320x480)
				resourcePath = resourcePath + "_big";
			menuTexture = Resources.Load(resourcePath, typeof(Texture2D)) as Texture2D;
		}
		
		return menuTexture;
	}
}
