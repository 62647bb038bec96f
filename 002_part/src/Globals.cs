using System;
using UnityEngine;

/// <summary>
/// Build switches, layer masks and the small screen, text and touch helpers the scripts share.
/// </summary>
public static class Globals
{
	// Developer switches, all off in a release build.
	public const bool EDITOR_IS_SLOW_DEVICE = false;
	public const bool ENABLE_ALL_BONUS_LEVELS = false;
	public const bool ENABLE_CHEAP_ITEMS = false;
	public const bool ENABLE_CHEAP_UPGRADES = false;
	public const bool ENABLE_MOUSE_FRISBEE_CONTROL = false;

	// This is the Android build: coins are bought through Papaya, and Tapjoy offers are shown.
	public const bool PAPAYA_CURRENCY = true;
	public const bool USE_TAPJOY_OFFERS = true;

	public const string LOADED_LANGUAGE = "English";

	// Layers: water 4, ground 8, frisbee 9, shadow ground 10, level-complete buttons 11.
	public const int FRISBEE_LAYER_MASK = 1 << 9;
	public const int GROUND_AND_WATER_LAYER_MASK = (1 << 8) | (1 << 4);
	public const int GROUND_AND_WATER_AND_SHADOWGROUND_LAYER_MASK = (1 << 8) | (1 << 4) | (1 << 10);
	public const int LEVELCOMPLETE_BUTTONS_LAYERMASK = 1 << 11;

	public static readonly Color SCREENFADER_LOADING_COLOR = Color.black;

	// The layouts are made for a 480x320 screen.
	const float DESIGN_WIDTH = 480f;
	const float DESIGN_HEIGHT = 320f;

	// Landscape sizes (long side, short side) in the order of ScreenType, from IPhone320x480.
	static readonly int[,] SCREEN_SIZES = { { 480, 320 }, { 960, 640 }, { 1024, 768 }, { 800, 480 }, { 854, 480 }, { 1024, 600 }, { 1280, 800 }, { 960, 540 } };

	/// <summary>
	/// The device is held with its home button on the left, which swaps the sides for steering.
	/// </summary>
	public static bool isLandscapeRight {
		get { return Screen.orientation == ScreenOrientation.LandscapeRight; }
	}

	/// <summary>
	/// The first touch of this frame; where there is none, the mouse while its button is held,
	/// and on the frame it is let go. Null without either. Reading it takes nothing away, so any
	/// number of scripts may ask in the same frame.
	/// </summary>
	public static CustomTouch getFirstTouch() {
		CustomTouch touch;
		if (Input.touchCount > 0) {
			Touch first = Input.GetTouch(0);
			touch = new CustomTouch();
			touch.position = first.position;
			touch.deltaPosition = first.deltaPosition;
			touch.phase = first.phase;
			return touch;
		}
		bool up = Input.GetMouseButtonUp(0);
		if (!Input.GetMouseButton(0) && !up)
			return null;
		touch = new CustomTouch();
		touch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		touch.phase = up ? TouchPhase.Ended : (Input.GetMouseButtonDown(0) ? TouchPhase.Began : TouchPhase.Moved);
		return touch;
	}

	public static float getWidthMultiplier() {
		return Screen.width / DESIGN_WIDTH;
	}

	public static float getHeightMultiplier() {
		return Screen.height / DESIGN_HEIGHT;
	}

	/// <summary>
	/// The listed screen size nearest to this screen, either way round.
	/// </summary>
	public static ScreenType getScreenType() {
		int longSide = Mathf.Max(Screen.width, Screen.height);
		int shortSide = Mathf.Min(Screen.width, Screen.height);
		int best = 0;
		int bestDistance = int.MaxValue;
		for (int i = 0; i < SCREEN_SIZES.GetLength(0); i++) {
			int distance = Math.Abs(SCREEN_SIZES[i, 0] - longSide) + Math.Abs(SCREEN_SIZES[i, 1] - shortSide);
			if (distance < bestDistance) {
				bestDistance = distance;
				best = i;
			}
		}
		return (ScreenType)(best + (int)ScreenType.IPhone320x480);
	}

	/// <summary>
	/// The texture's screen rect grown (or shrunk) by the scales about its centre.
	/// </summary>
	public static Rect GetEnlargedScreenRect(GUITexture texture, float scaleX, float scaleY) {
		Rect rect = texture.GetScreenRect();
		Vector2 center = rect.center;
		rect.width *= scaleX;
		rect.height *= scaleY;
		rect.center = center;
		return rect;
	}

	public static bool EnlargedHitTest(GUITexture texture, Vector2 position, float scaleX, float scaleY) {
		return GetEnlargedScreenRect(texture, scaleX, scaleY).Contains(position);
	}

	/// <summary>
	/// Breaks the text at spaces so that no line is wider than maxWidth (a single word wider than
	/// that keeps a line of its own). Returns the screen rect of the wrapped text.
	/// </summary>
	public static Rect wrapGuiText(GUIText guiText, float maxWidth) {
		string[] paragraphs = guiText.text.Split('\n');
		string wrapped = "";
		for (int p = 0; p < paragraphs.Length; p++) {
			if (p > 0)
				wrapped += "\n";
			string line = "";
			foreach (string word in paragraphs[p].Split(' ')) {
				guiText.text = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && guiText.GetScreenRect().width > maxWidth) {
					wrapped += line + "\n";
					line = word;
				} else
					line = guiText.text;
			}
			wrapped += line;
		}
		guiText.text = wrapped;
		return guiText.GetScreenRect();
	}

	/// <summary>
	/// Shortens a text wider than maxWidth, letter by letter from its end, and adds the ellipsis.
	/// </summary>
	public static void truncateSingleLineGuiText(GUIText guiText, string ellipsis, float maxWidth) {
		string text = guiText.text;
		if (guiText.GetScreenRect().width <= maxWidth)
			return;
		for (int length = text.Length - 1; length >= 0; length--) {
			guiText.text = text.Substring(0, length).TrimEnd() + ellipsis;
			if (guiText.GetScreenRect().width <= maxWidth)
				return;
		}
	}

	/// <summary>
	/// Shows or hides everything below root; root itself stays active so its scripts keep
	/// running while it is hidden.
	/// </summary>
	public static void setChildrenActiveRecursively(Transform root, bool active) {
		foreach (Transform child in root)
			child.gameObject.SetActiveRecursively(active);
	}

	/// <summary>
	/// The level bar's caption: the player level and how far into it the player is.
	/// </summary>
	public static string getLevelbarText(int level, float progress) {
		return "Level " + level + "  " + Mathf.FloorToInt(Mathf.Clamp01(progress) * 100f) + "%";
	}

	/// <summary>
	/// How far something moving at speed slides under a constant decelleration before it stops
	/// (v² / 2a). The sign of the speed is dropped.
	/// </summary>
	public static float calcStoppingDistance(float speed, float decelleration) {
		return speed * speed / (2f * decelleration);
	}

	/// <summary>
	/// The constant decelleration that stops something moving at speed after distance (v² / 2d).
	/// </summary>
	public static float calcDecelleration(float speed, float distance) {
		return speed * speed / (2f * distance);
	}
}
