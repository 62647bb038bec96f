using UnityEngine;

public class TextureSelector : MonoBehaviour {
/*##

Puts the chosen texture on this GameObject. If considerPerformance is true and 
the device is slow, the texture with the performance suffix is loaded. Otherwise, 
if considerSize is true and the screen is not 320x480, the texture with the big 
suffix is loaded. In all other cases the default texture is loaded.

##*/

    public string baseResourcePath;
    public bool considerPerformance;
    public bool considerSize;
    private const string BIG_SUFFIX = "_big";
    private const string SLOW_SUFFIX = "_slow";

    public TextureSelector() {
    }
    
    public virtual void Awake() {
	    GUITexture guiTexture = this.guiTexture;
	    Renderer renderer = this.renderer;
	    
        if (guiTexture == null && renderer == null) {
            Debug.LogError("Texture Selector must have a GUITexture or Renderer on the same GameObject");
        }
        else {
            Texture2D tex = SelectAndLoadTexture(baseResourcePath, considerPerformance, considerSize);
            if (tex != null) {
                
                if (guiTexture != null) {
                    if (guiTexture.pixelInset.width != 0 && guiTexture.pixelInset.height != 0) {
                        Rect inset = guiTexture.pixelInset;
                        inset.x = inset.x * tex.width / inset.width;
                        inset.y = inset.y * tex.height / inset.height;
                        
                        inset.width = tex.width;
                        inset.height = tex.height;
                        guiTexture.pixelInset = inset;
                    }
                
                    guiTexture.texture = tex;
                }
                if (renderer != null) {                
                    this.renderer.material.mainTexture = tex;
                }
            }
        }
    }

	/*
	 * Will select and load a texture on some criterias. "baseResourcePath" will be suffixed depending on
	 * "considerPerformance" and "considerSize". If "considerPerformance" is true and the device is slow,
	 * a lower quality texture will be loaded instead of the requested one. Otherwise, if "considerSize"
	 * is true and the screen is larger than 320x480, a bigger texture will be loaded.
	 * If the texture can't be found, an error is logged and null is returned.
	 * 
	 * For example, if I want a retina "Foo" texture to be loaded I can do:
	 * SelectAndLoadTexture("Foo", false, true) which will then result in Foo_big being loaded on larger screens.
	 */
	public static Texture2D SelectAndLoadTexture(string baseResourcePath, bool considerPerformance, bool considerSize) {
		string textureName = baseResourcePath;
        
        if (considerPerformance && GameController.getInstance().isSlowDevice())
        	textureName += SLOW_SUFFIX;
        else if (considerSize && Globals.getScreenType() != ScreenType.IPhone320x480)
        	textureName += BIG_SUFFIX;
        
        Texture2D tex = Resources.Load(textureName, typeof(Texture2D)) as Texture2D;
        if (tex == null) {
            Debug.LogError("Failed to load texture: " + textureName);
        }
         
        return tex;
	}
}
