/*
 * Fills in and shows an item detail dialog. show activates the whole tree, sets the texts, wraps
 * the special and description texts through Globals, toggles the lock, price and OK elements, and
 * moves the description down by the special text's wrapped height. Back-button listening is
 * switched off on each show and switched on again by a delayed Invoke. hide deactivates
 * everything, and okButtonHitTest reports hits only while the button is shown.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class ShopItemDialog : MonoBehaviour
{
	public GUIText title;
	public GUIText specialText;
	public GUIText description;
	public GUITexture picture;
	public GUITexture lockedOverlay;
	public GUITexture lockedOverlayIcon;
	public GUIText lockedOverlayText;
	public GUIText costText;
	public GUITexture costIcon;
	public GUITexture okButton;
	public GUIText okButtonText;
	public float specialTextWrapWidth;
	public float descriptionTextWrapWidth;
	public float descriptionAndSpecialSpacingY;
	public float costIconAndTextSpacing;
	
	/// <summary>
	/// Cleared by show and set again by the delayed startListeningForBackEvents call.
	/// </summary>
	bool listenForBackButtonEvents;
	
	public ShopItemDialog ()
	{
		specialTextWrapWidth = 200;
		descriptionTextWrapWidth = 200;
		descriptionAndSpecialSpacingY = 10;
	}
	
	public virtual void Awake()
	{
		specialTextWrapWidth *= Globals.getWidthMultiplier();
		descriptionTextWrapWidth *= Globals.getWidthMultiplier();
		descriptionAndSpecialSpacingY *= Globals.getHeightMultiplier();
		costIconAndTextSpacing *= Globals.getWidthMultiplier();

		Debug.Log("Created");
	}
	
	public virtual void startListeningForBackEvents()
	{
		listenForBackButtonEvents = true;
	}
	
	public virtual void show( string title, string specialText, string description, string lockedOverlayTextOrNull, int cost, string altCostText, string okText, Texture texture, Color textureColor )
	{
		listenForBackButtonEvents = false;
		// The delay is the last frame's duration in seconds, so listening resumes about one frame
		// after the dialog opens.
		Invoke("startListeningForBackEvents", Time.deltaTime);
		
		// Turns every child on first; the steps below switch off the ones not needed.
		gameObject.SetActiveRecursively(true);
			
		this.title.text = title;
		
		float additionalDescriptionOffset = 0;
		if (specialText == null || specialText.Length == 0)
			this.specialText.gameObject.active = false;
		else
		{
			this.specialText.gameObject.active = true;
			this.specialText.text = specialText;
			
			// The wrapped height plus the spacing is how far the description must drop below the
			// special text.
			additionalDescriptionOffset = Globals.wrapGuiText(this.specialText, specialTextWrapWidth).height;
			additionalDescriptionOffset += descriptionAndSpecialSpacingY;
		}
		
		this.description.text = description;
		
		Globals.wrapGuiText(this.description, descriptionTextWrapWidth);
		
		// The lock elements show for any non-null text, including an empty string.
		lockedOverlay.gameObject.active = lockedOverlayTextOrNull != null;
		lockedOverlayIcon.gameObject.active = lockedOverlayTextOrNull != null;
		lockedOverlayText.gameObject.active = lockedOverlayTextOrNull != null;
		if (lockedOverlayTextOrNull != null)
			lockedOverlayText.text = lockedOverlayTextOrNull;
		
		if (altCostText != null && altCostText.Length > 0)
		{
			costText.gameObject.active = true;
			costText.text = altCostText;
			costIcon.gameObject.active = false;
		}
		else if (cost > 0)
		{
			costText.gameObject.active = true;
			costText.text = string.Empty + cost;
			costIcon.gameObject.active = true;
		}
		else
		{
			costText.gameObject.active = false;
			costIcon.gameObject.active = false;
		}
		
		if (costText.gameObject.active)
		{
			float textWidth = costText.GetScreenRect().width;
			float textAndIconWidth = textWidth;
			// Centres the price block on the picture's horizontal centre, using the same
			// right-edge text placement as the shop cell; a picture at x 10 that is 100 wide gives
			// a centre of 60.
			float iconAndTextCenter = picture.pixelInset.x + picture.pixelInset.width * 0.5f;
			if (costIcon.gameObject.active)
				textAndIconWidth += costIconAndTextSpacing + costIcon.pixelInset.width;

			costText.pixelOffset = costText.pixelOffset.SetX(iconAndTextCenter - textAndIconWidth * 0.5f + textWidth);
			
			if (costIcon.gameObject.active)
				costIcon.pixelInset = costIcon.pixelInset.SetX(iconAndTextCenter + textAndIconWidth * 0.5f - costIcon.pixelInset.width);
		}
		
		if (okText != null && okText.Length > 0)
		{
			okButton.gameObject.active = true;
			okButtonText.gameObject.active = true;
			okButtonText.text = okText;
		}
		else
		{
			okButton.gameObject.active = false;
			okButtonText.gameObject.active = false;
		}
		
		// The description starts at the special text's y and is lowered by the special text's
		// height plus spacing, or stays at the same y when there is no special text. For example,
		// special text at y 200 with a wrapped height of 30 and spacing of 10 gives 160.
		float descriptionOffset = this.specialText.pixelOffset.y - additionalDescriptionOffset;
		this.description.pixelOffset = this.description.pixelOffset.SetY(descriptionOffset);

		picture.texture = texture;
		picture.color = textureColor;
	}
	
	public virtual void hide()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual bool okButtonHitTest( Vector2 pos )
	{
		// Checking active first keeps a hidden button from taking taps.
		return okButton.gameObject.active && okButton.HitTest(pos);
	}
}
