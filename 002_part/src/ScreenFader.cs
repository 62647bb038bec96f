/*
 * Fades a full-screen tint between colours. Awake builds a hidden object whose GUITexture
 * stretches a 1x1 white texture over the screen. The fadeToColor overloads record the start
 * colour, target, duration and clock, and LateUpdate counts the time left and blends the colour
 * each frame. setCurrentColor deactivates the object whenever alpha is zero, so a clear fader
 * draws nothing.
 */
using UnityEngine;

[System.Serializable]
public class ScreenFader : MonoBehaviour
{
	GameObject targetGameObject;
	Color startColor;
	Color targetColor;
	Color currentColor;
	float fadeTime;
	float fadeTimeRemaining;
	bool fading;
	bool useRealtime;
	/// <summary>
	/// Realtime stamp of the last fade step; Time.realtimeSinceStartup ignores Time.timeScale, so
	/// realtime fades keep running while the time scale is zero.
	/// </summary>
	float lastRealtime;
	
	public virtual void Awake()
	{
		targetGameObject = new GameObject("ScreenFader obj");

		GUITexture tex = targetGameObject.AddComponent(typeof(GUITexture)) as GUITexture;
		tex.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
		
		// Force z to 100 to ensure we're above other GUI elements
		targetGameObject.transform.position = targetGameObject.transform.position.SetZ(100);
		
		Texture2D tTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		// One white pixel lets the GUITexture colour alone decide what shows.
		tTex.SetPixel(0, 0, Color.white);
		tTex.Apply();
		
		tex.texture = tTex;

		currentColor = Color.clear;
		tex.color = currentColor;
		
		// Start disabled
		targetGameObject.active = false;
	}
	
	public virtual void LateUpdate()
	{
		if (fading)
		{
			if (useRealtime)
			{
				float now = Time.realtimeSinceStartup;
				float realDelta = now - lastRealtime;
				fadeTimeRemaining -= realDelta;
				lastRealtime = now;
			}
			else
				fadeTimeRemaining -= Time.deltaTime;
			
			if (fadeTimeRemaining <= 0)
			{
				setCurrentColor(targetColor);
				fading = false;
			}
			else
				setCurrentColor(Color.Lerp(targetColor, startColor, fadeTimeRemaining / fadeTime));
					
		}
		
		
	}

	void setCurrentColor(Color c)
	{
		currentColor = c;
		
		if (currentColor.a == 0)
			targetGameObject.active = false;
		else
		{
			if (!targetGameObject.active)
				targetGameObject.active = true;
			
			targetGameObject.guiTexture.color = currentColor;
		}
	}

	public virtual void fadeToColor(Color color, float seconds, bool useRealtime, float guiTextureZ)
	{
		if (Debug.isDebugBuild && fading)
			if (guiTextureZ != targetGameObject.transform.position.z)
				Debug.LogWarning("Changing z value of screenfader while it is currently showing. This is probably no intended and may look wrong if GUI elements are shown");

		targetGameObject.transform.position = targetGameObject.transform.position.SetZ(guiTextureZ);
			
		fadeToColor(color, seconds, useRealtime);
	}
	
	public virtual void fadeToClear(float seconds)
	{
		// Passes the field, so it reuses the clock choice of the previous fade.
		fadeToColor(Color.clear, seconds, useRealtime);
	}

	void fadeToColor(Color color, float seconds, bool useRealtime)
	{
		// Zero or negative seconds snap straight to the colour and stop any running fade.
		if (seconds <= 0)
		{
			setCurrentColor(color);
			fading = false;
		}
		else
		{
			// Starting from currentColor lets a new fade take over mid-fade without a jump.
			startColor = currentColor;
			targetColor = color;
			fadeTime = seconds;
			fadeTimeRemaining = fadeTime;
			fading = true;
			this.useRealtime = useRealtime;
			if (useRealtime)
				lastRealtime = Time.realtimeSinceStartup;
		}
	}

	public virtual bool isFading()
	{
		return fading;
	}
}
