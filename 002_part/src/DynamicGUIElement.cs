/*
 * In Awake, scales a GUITexture and a GUIText up when the Globals width multiplier exceeds 1 or
 * high resolution is forced. If iphone4Texture is set, setTexture swaps in that texture and
 * resizes the inset to the texture's size. Otherwise the existing inset is multiplied by the
 * Globals width and height multipliers. The GUIText gets the replacement font with a scaled pixel
 * offset, and the replacement material, each only when assigned.
 */
using UnityEngine;

/**
 * Sets GUI texture, font and pixel offsets depending on resolution
 */
[System.Serializable]
public class DynamicGUIElement : MonoBehaviour {
	private static readonly float IPAD_WIDTH_MUL = 2.1333334f;
	private static readonly float IPAD_HEIGHT_MUL = 2.4f;
	public Texture iphone4Texture;
	public Font iphone4Font;
	public Material iphone4FontMaterial;
	public float iphone4TextureScale = 1;
	public bool useIphone4ForIpad;
	public Texture ipadTexture;
	public Font ipadFont;
	public Material ipadFontMaterial;
	public float ipadTextureScale = 1;
	
	public bool forceHighResTexture;
	public virtual void Awake() {
		if(Globals.getWidthMultiplier()>1 || this.forceHighResTexture){
			if(iphone4Texture != null)
				setTexture(iphone4Texture, iphone4TextureScale);
			else if(this.guiTexture!=null){
				// An inset with zero width or height is left as it is. Because Rect is a struct,
				// each field is read, changed on a copy, and written back. For example, an inset
				// of (10,20,64,32) with multipliers 2 and 2.4 becomes (20,48,128,76.8).
				if(this.guiTexture.pixelInset.width!=0 && this.guiTexture.pixelInset.height!=0){
					float x = ((GUITexture)this.guiTexture).pixelInset.x * Globals.getWidthMultiplier ();;
					Rect rectHolder = ((GUITexture)this.guiTexture).pixelInset;
					rectHolder.x = x;
					((GUITexture)this.guiTexture).pixelInset = rectHolder;
					float y = ((GUITexture)this.guiTexture).pixelInset.y * Globals.getHeightMultiplier ();;
					rectHolder = ((GUITexture)this.guiTexture).pixelInset;
					rectHolder.y = y;
					((GUITexture)this.guiTexture).pixelInset = rectHolder;				
				
					float width = ((GUITexture)this.guiTexture).pixelInset.width * Globals.getWidthMultiplier ();;
					rectHolder = ((GUITexture)this.guiTexture).pixelInset;
					rectHolder.width = width;
					((GUITexture)this.guiTexture).pixelInset = rectHolder;
					float height = ((GUITexture)this.guiTexture).pixelInset.height * Globals.getHeightMultiplier ();;
					rectHolder = ((GUITexture)this.guiTexture).pixelInset;
					rectHolder.height = height;
					((GUITexture)this.guiTexture).pixelInset = rectHolder;	
				}
				
			}
					
			// The offset is scaled only when a replacement font is assigned. For example, an
			// offset of (5,10) with multipliers 2 and 2.4 becomes (10,24).
			if(iphone4Font != null){
				this.guiText.font = iphone4Font;
				float x = this.guiText.pixelOffset.x * Globals.getWidthMultiplier ();
				Vector2 pixelOffsetHolder = this.guiText.pixelOffset;
				pixelOffsetHolder.x = x;
				this.guiText.pixelOffset = pixelOffsetHolder;
				float y = this.guiText.pixelOffset.y * Globals.getHeightMultiplier ();
				pixelOffsetHolder = this.guiText.pixelOffset;
				pixelOffsetHolder.y = y;
				this.guiText.pixelOffset = pixelOffsetHolder;
			}
			if(iphone4FontMaterial != null)
				this.guiText.material = iphone4FontMaterial;
		}else if(Globals.getWidthMultiplier() >2){			
			Debug.Log ("Using iPad res");
		}
	}
	/// <summary>
	/// Resizes the inset to the texture's pixel size times scale, and scales x and y by the ratio
	/// of new to old size so the element keeps its relative placement. For example, an inset of
	/// (10,0,50,50) with a 100x100 texture at scale 1 becomes (20,0,100,100). The texture is
	/// assigned even when the inset is zero-sized.
	/// </summary>
	private void setTexture(Texture texture, float scale){
		if(this.guiTexture!=null){

				if(((GUITexture)this.guiTexture).pixelInset.width!=0 && ((GUITexture)this.guiTexture).pixelInset.height!=0){
					// x and y must be scaled before width and height are replaced, because the
					// ratio divides by the old size.
					float x = ((GUITexture)this.guiTexture).pixelInset.x * texture.width*scale/((GUITexture)this.guiTexture).pixelInset.width;
					Rect rectHolder = ((GUITexture)this.guiTexture).pixelInset;
					rectHolder.x = x;
					((GUITexture)this.guiTexture).pixelInset = rectHolder;
					float y = ((GUITexture)this.guiTexture).pixelInset.y * texture.height*scale/((GUITexture)this.guiTexture).pixelInset.height;
					rectHolder = ((GUITexture)this.guiTexture).pixelInset;
					rectHolder.y = y;
					((GUITexture)this.guiTexture).pixelInset = rectHolder;				
				
					float width = texture.width*scale;
					rectHolder = ((GUITexture)this.guiTexture).pixelInset;
					rectHolder.width = width;
					((GUITexture)this.guiTexture).pixelInset = rectHolder;
					float height = texture.height*scale;
					rectHolder = ((GUITexture)this.guiTexture).pixelInset;
					rectHolder.height = height;
					((GUITexture)this.guiTexture).pixelInset = rectHolder;	
				}	
			this.guiTexture.texture = texture;
		}else{
			Debug.LogWarning("Trying to set texture on a object which is not a GUITexture");
		}
	}
}
