/*
 * Popup showing one trophy's title, picture, optional special text and description. show activates
 * the dialog, wraps both texts to 60% of the background width, and places the description below
 * the wrapped special text, or at the special text's position when there is none.
 */
using UnityEngine;

public class TrophyRoomItemDialog : MonoBehaviour {

    public GUIText title;
    public GUIText specialText;
    public GUIText description;
    public GUITexture picture;
    public GUITexture background;
    public float descriptionAndSpecialSpacingY;

    public TrophyRoomItemDialog() {
        descriptionAndSpecialSpacingY = 10;
    }

    public virtual void Awake() {
        // Doubles the gap on the listed high-resolution screen types and on screens at least 800
        // pixels wide.
        if (Globals.getScreenType() == ScreenType.IPhone640x960 || Globals.getScreenType() == ScreenType.IPad768x1024 || Screen.width >= 800) {
            descriptionAndSpecialSpacingY *= 2;
        }
    }

    public virtual void show(string title, string specialText, string description, Texture texture, Color textureColor) {

        //Set text roof
        float particularGuiTextRoofIwantFromTheGuiTexture = this.background.pixelInset.width * 0.6f;
        float descriptionGuiTextRoof = this.background.pixelInset.width * 0.6f;

        gameObject.SetActiveRecursively(true);
        this.title.text = title;
        float addedVerticalOffsetForSpecialText = 0;
        // Null or empty special text hides its line and adds no vertical offset.
        if (specialText == null || specialText.Length == 0) {
            this.specialText.gameObject.active = false;
        }
        else {
            this.specialText.gameObject.active = true;
            this.specialText.text = specialText;
            addedVerticalOffsetForSpecialText = Globals.wrapGuiText(this.specialText, particularGuiTextRoofIwantFromTheGuiTexture).height;
            addedVerticalOffsetForSpecialText += descriptionAndSpecialSpacingY;
        }

        Debugger.Log(picture.pixelInset.width);
        this.description.text = description;
        Globals.wrapGuiText(this.description, descriptionGuiTextRoof);

        Vector2 descriptionOffset = this.description.pixelOffset;
        // The description's y is the special text's y minus the wrapped special text height and
        // the gap; for example, y 200, height 30 and gap 10 give 160.
        descriptionOffset.y = this.specialText.pixelOffset.y - addedVerticalOffsetForSpecialText;
        this.description.pixelOffset = descriptionOffset;
        picture.texture = texture;
        picture.color = textureColor;
    }

    public virtual void hide() {
        gameObject.SetActiveRecursively(false);
    }

    public virtual void Main() {
    }
}
