/*
 * Lays out one reusable shop cell from its child GUI elements. The first init records where each
 * child was placed in the editor, and every init adds the given offset to those bases, so the same
 * cell can be moved to any grid position. init then picks which children show, centres the price,
 * and stores a bitmask of the active children. hide deactivates the whole tree, and unhide turns
 * back on only the children in that mask, unless clear has set absoluteIndex to -1.
 */
using Boo.Lang;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class ShopItem : MonoBehaviour
{
	public GUIText title;
	public GUITexture picture;
	public GUITexture lockedOverlay;
	public GUITexture lockedOverlayIcon;
	public GUIText lockedOverlayText;
	public GUIText costText;
	public GUITexture costIcon;
	public GUITexture newIcon;
	public float titleTruncateWidth;
	public float costIconAndTextSpacing;
	
	
	/// <summary>
	/// -1 means the cell holds no item, and unhide then does nothing.
	/// </summary>
	public int absoluteIndex;
	
	/// <summary>
	/// Set after the first init, so later calls add offsets to the authored bases rather than to
	/// already shifted positions.
	/// </summary>
	bool hasStoredBaseOffset;
	float titleBaseOffsetX;
	float titleBaseOffsetY;
	float pictureBaseOffsetX;
	float pictureBaseOffsetY;
	float lockedOverlayBaseOffsetX;
	float lockedOverlayBaseOffsetY;
	float lockedOverlayIconBaseOffsetX;
	float lockedOverlayIconBaseOffsetY;
	float lockedOverlayTextBaseOffsetX;
	float lockedOverlayTextBaseOffsetY;
	float costTextBaseOffsetY;
	float costIconBaseOffsetY;
	float newIconBaseOffsetX;
	float newIconBaseOffsetY;
	
	float offsetX;
	float offsetY;
	
	/// <summary>
	/// Bit i is set when the i-th child transform was active at the end of the last init; unhide
	/// reads it.
	/// </summary>
	int childrenActiveMask;
	
	public ShopItem ()
	{
		titleTruncateWidth = 100;
		
		absoluteIndex = -1;
	}
	
	public virtual void Awake()
	{
        // Awake runs once per instance, so these widths are scaled to the screen exactly once.
        titleTruncateWidth *= Globals.getWidthMultiplier();
        costIconAndTextSpacing *= Globals.getWidthMultiplier();
	}
	
	public virtual void init( int absoluteItemIndex, string title, Color titleColor, Texture texture, Color textureColor, string lockedOverlayTextOrNull, int cost, string altCostText, bool showNewItemOverlay, float offsetX, float offsetY )
	{
		if (!hasStoredBaseOffset)
		{
			titleBaseOffsetX = this.title.pixelOffset.x;
			titleBaseOffsetY = this.title.pixelOffset.y;
			pictureBaseOffsetX = picture.pixelInset.x;
			pictureBaseOffsetY = picture.pixelInset.y;
			lockedOverlayBaseOffsetX = lockedOverlay.pixelInset.x;
			lockedOverlayBaseOffsetY = lockedOverlay.pixelInset.y;
			lockedOverlayIconBaseOffsetX = lockedOverlayIcon.pixelInset.x;
			lockedOverlayIconBaseOffsetY = lockedOverlayIcon.pixelInset.y;
			lockedOverlayTextBaseOffsetX = lockedOverlayText.pixelOffset.x;
			lockedOverlayTextBaseOffsetY = lockedOverlayText.pixelOffset.y;
			costTextBaseOffsetY = costText.pixelOffset.y;
			costIconBaseOffsetY = costIcon.pixelInset.y;
			newIconBaseOffsetX = newIcon.pixelInset.x;
			newIconBaseOffsetY = newIcon.pixelInset.y;
			
			hasStoredBaseOffset = true;
		}
		
		gameObject.active = true;
		
		absoluteIndex = absoluteItemIndex;
		
		this.title.gameObject.active = true;
		this.title.text = title;
		
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		
		this.title.pixelOffset = this.title.pixelOffset.SetX(titleBaseOffsetX + offsetX);
		this.title.pixelOffset = this.title.pixelOffset.SetY(titleBaseOffsetY + offsetY);
		
		this.title.material.color = titleColor;
		
		picture.gameObject.active = true;
		picture.texture = texture;
		picture.color = textureColor;
		picture.pixelInset = picture.pixelInset.SetX(pictureBaseOffsetX + offsetX);
		picture.pixelInset = picture.pixelInset.SetY(pictureBaseOffsetY + offsetY);
		
		
		// Null means unlocked; an empty string still shows the lock overlay, icon and text.
		if (lockedOverlayTextOrNull != null)
		{
			lockedOverlay.gameObject.active = true;
			lockedOverlay.pixelInset = lockedOverlay.pixelInset.SetX(lockedOverlayBaseOffsetX + offsetX);
			lockedOverlay.pixelInset = lockedOverlay.pixelInset.SetY(lockedOverlayBaseOffsetY + offsetY);
			
			lockedOverlayIcon.gameObject.active = true;
			lockedOverlayIcon.pixelInset = lockedOverlayIcon.pixelInset.SetX(lockedOverlayIconBaseOffsetX + offsetX);
			lockedOverlayIcon.pixelInset = lockedOverlayIcon.pixelInset.SetY(lockedOverlayIconBaseOffsetY + offsetY);
			
			lockedOverlayText.gameObject.active = true;
			lockedOverlayText.text = lockedOverlayTextOrNull;
			lockedOverlayText.pixelOffset = lockedOverlayText.pixelOffset.SetX(lockedOverlayTextBaseOffsetX + offsetX);
			lockedOverlayText.pixelOffset = lockedOverlayText.pixelOffset.SetY(lockedOverlayTextBaseOffsetY + offsetY);
		}
		else
		{
			lockedOverlayText.gameObject.active = false;
			lockedOverlayIcon.gameObject.active = false;
			lockedOverlay.gameObject.active = false;
		}
		
		// Alternate text takes priority over a number and hides the coin icon; with no alternate
		// text and a cost of zero or less, the price is hidden entirely.
		if (altCostText != null && altCostText.Length > 0)
		{
			costText.gameObject.active = true;
			costText.text = altCostText;
			costText.pixelOffset = costText.pixelOffset.SetY(costTextBaseOffsetY + offsetY);
			
			costIcon.gameObject.active = false;
		}
		else if (cost > 0)
		{
			costText.gameObject.active = true;
			costText.text = string.Empty + cost;
			costText.pixelOffset = costText.pixelOffset.SetY(costTextBaseOffsetY + offsetY);
			
			costIcon.gameObject.active = true;
			costIcon.pixelInset = costIcon.pixelInset.SetY(costIconBaseOffsetY + offsetY);
		}
		else
		{
			costText.gameObject.active = false;
			costIcon.gameObject.active = false;
		}
		
		// Centres the text and icon as one block on offsetX. The formula treats the text's
		// pixelOffset x as its right edge and puts the icon at the block's right end. For example,
		// text 40 wide, spacing 4 and icon 20 give a block 64 wide; with offsetX 100 the text
		// spans 68 to 108 and the icon spans 112 to 132.
		if (costText.gameObject.active)
		{
			float textWidth = costText.GetScreenRect().width;
			float textAndIconWidth = textWidth;
			if (costIcon.gameObject.active)
				textAndIconWidth += costIconAndTextSpacing + costIcon.pixelInset.width;

			costText.pixelOffset = costText.pixelOffset.SetX(offsetX - textAndIconWidth * 0.5f + textWidth);
			
			if (costIcon.gameObject.active)
				costIcon.pixelInset = costIcon.pixelInset.SetX(offsetX + textAndIconWidth * 0.5f - costIcon.pixelInset.width);
		}
		
		if (showNewItemOverlay)
		{
			newIcon.gameObject.active = true;
			newIcon.pixelInset = newIcon.pixelInset.SetX(newIconBaseOffsetX + offsetX);
			newIcon.pixelInset = newIcon.pixelInset.SetY(newIconBaseOffsetY + offsetY);
		}
		else
			newIcon.gameObject.active = false;
		
		Globals.truncateSingleLineGuiText(this.title, "...", titleTruncateWidth);
		
		// Taken after every child has been set, so the mask matches exactly what this init chose
		// to show.
		childrenActiveMask = 0;
		int index = 0;
		IEnumerator enumerator = transform.GetEnumerator();
		while ( enumerator.MoveNext() )
		{
			Transform child = enumerator.Current as Transform;
			if ( child.gameObject.active )
				childrenActiveMask |= 1 << index;
			index++;
		}
	}
	
	public virtual void clear()
	{
		absoluteIndex = -1;
		hide();
	}
	
	public virtual void hide()
	{
		// This deactivates every child as well, which is why unhide needs the mask to know which
		// children to turn back on.
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void unhide()
	{
		// Cells reset by clear stay hidden.
		if (absoluteIndex >= 0)
		{
			gameObject.active = true;
			int index = 0;
			IEnumerator enumerator = transform.GetEnumerator();
			while ( enumerator.MoveNext() )
			{
				Transform child = enumerator.Current as Transform;
				if ( ( childrenActiveMask & (1<<index) ) != 0 )
				{
					child.gameObject.active = true;
					UnityRuntimeServices.Update(enumerator, child);
				}
				index++;
			}
		}
	}
	
	public virtual bool hitTest( Vector2 pos )
	{
		Rect rect = picture.GetScreenRect();
		// Stretches the hit area down to the lower of the picture and a shown coin icon, so a tap
		// on the price also counts.
		if (costIcon.gameObject.active)
			rect.yMin = Mathf.Min(rect.yMin, costIcon.GetScreenRect().yMin);
		return rect.Contains(pos);
	}
	
	public virtual float getOffsetX()
	{
		return offsetX;
	}
	
	public virtual float getOffsetY()
	{
		return offsetY;
	}
}
