/*
 * One entry in a trophy list, made of a title, a picture and a background that move together. init
 * fills in the content and shifts all three by a pixel offset from the layout they had the first
 * time init ran, so repeated calls reposition the item rather than adding offsets up. An
 * absoluteIndex of -1 marks the item as unused: clear sets that value and hides the item, and
 * unhide will not show such an item.
 */
using UnityEngine;

public class TrophyRoomItem : MonoBehaviour {
	
	public GUIText title;
	public GUITexture picture;
	public GUITexture background;
	public float titleTruncateWidth = 100f;
	
	/**
	 * The item's absolute index in its list.
	 * It should have the same ordering as the trophyMgr's list of trophies,
	 * for all getlocked/unlocked items.
	 * Call the init-method to set the real value for this attribute.
	 * A value of -1 indicates that the item is unused and that it is hidden.
	 */
	public int absoluteIndex;
	
	private bool hasStoredBaseOffset;
	private float titleBaseOffsetX;
	private float titleBaseOffsetY;
	
	private float pictureBaseOffsetX;
	private float pictureBaseOffsetY;
	
	private float backgroundBaseOffsetX;
	private float backgroundBaseOffsetY;
	
	private float offsetX;
	private float offsetY;
	
	public TrophyRoomItem() {
	}
	
	public void Awake() {
		// Scales the truncation width to the screen once, at load, before init uses it.
		titleTruncateWidth *= Globals.getWidthMultiplier();
	}
	
	public void init(int absoluteItemIndex, string title, Color titleColor, Texture texture, Color textureColor,
	                   float offsetX, float offsetY) {
		// The base positions are stored only once, so later calls build on the original layout;
		// for example, base x 10 with offsetX 50 gives 60 however often init runs.
		if (!hasStoredBaseOffset) {
			titleBaseOffsetX = this.title.pixelOffset.x;
			titleBaseOffsetY = this.title.pixelOffset.y;
			pictureBaseOffsetX = picture.pixelInset.x;
			pictureBaseOffsetY = picture.pixelInset.y;
			backgroundBaseOffsetX = background.pixelInset.x;
			backgroundBaseOffsetY = background.pixelInset.y;
			hasStoredBaseOffset = true;
		}
		
		this.absoluteIndex = absoluteItemIndex;
		this.title.text = title;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		
		Vector2 titleOffset = this.title.pixelOffset;
		titleOffset.x = titleBaseOffsetX + offsetX;
		titleOffset.y = titleBaseOffsetY + offsetY;
		this.title.pixelOffset = titleOffset;
		this.title.material.color = titleColor;
		
		picture.texture = texture;
		picture.color = textureColor;
		Rect pictureInset = picture.pixelInset;
		pictureInset.x = pictureBaseOffsetX + offsetX;
		pictureInset.y = pictureBaseOffsetY + offsetY;
		picture.pixelInset = pictureInset;
		
		Rect backgroundInset = background.pixelInset;
		backgroundInset.x = backgroundBaseOffsetX + offsetX;
		backgroundInset.y = backgroundBaseOffsetY + offsetY;
		background.pixelInset = backgroundInset;
		
		Globals.truncateSingleLineGuiText(this.title, "...", titleTruncateWidth);
		
		// Shows the item only if absoluteItemIndex is zero or more.
		unhide();
	}
	
	public void clear() {
		this.absoluteIndex = -1;
		hide();
	}
	
	public void hide() {
		gameObject.SetActiveRecursively(false);
	}
	
	public void unhide() {
		if (absoluteIndex >= 0) {
			gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Hit testing uses the background only.
	/// </summary>
	public bool hitTest(Vector2 pos) {
		return this.background.HitTest(pos);
	}
	
	public float getOffsetX() {
		return offsetX;
	}
	
	public float getOffsetY() {
		return offsetY;
	}
}
