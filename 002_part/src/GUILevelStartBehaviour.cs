/*
 * Runs the level-start text sequence: world and level names fade in one after another, hold, fade
 * out, and then the throw prompt fades in and stays. A visible flag stops a second show from
 * starting while one is active, and hide clears it. init clears the same flag and deactivates
 * every child, so it should run before show. show is a coroutine and must be started with
 * StartCoroutine. Each fade runs as its own coroutine alongside the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GUILevelStartBehaviour : MonoBehaviour
{
	public GUIText levelName;

	public GUIText worldName;

	public GUIText throwText;

	[NonSerialized]
	private bool touchBeganDidHit = false;

	[NonSerialized]
	private bool visible;

	/// <summary>
	/// Deactivates every child text so show always starts from hidden, fully transparent objects.
	/// </summary>
	public virtual void init()
	{
		this.visible = false;
		Globals.setChildrenActiveRecursively(this.transform, false);
	}

	/// <summary>
	/// Full sequence: the world name starts fading in at 0.5 s, the level name at 1 s, the world
	/// name fades out at 2.5 s, the level name at 3 s, and the throw text fades in at 5 s, each
	/// over 0.5 s. In throw-only mode the throw text fades in after 4 s.
	/// </summary>
	public virtual IEnumerator show(bool throwTextOnly)
	{
		if (!this.visible)
		{
			this.visible = true;
			if (throwTextOnly)
			{
				this.throwText.gameObject.active = true;
				// Alpha is zeroed first because animateGUIText takes its starting alpha from the
				// current colour, so the fade starts from invisible.
				var throwColor = this.throwText.material.color;
				throwColor.a = 0f;
				this.throwText.material.color = throwColor;
				yield return new WaitForSeconds(4f);
				// The fade runs beside this coroutine; show ends without waiting for it.
				this.StartCoroutine_Auto(this.animateGUIText(this.throwText, 0.5f, 1f));
			}
			else
			{
				this.levelName.gameObject.active = true;
				this.levelName.text = GameController.getInstance().getCurrentLevelName();
				var levelColor = this.levelName.material.color;
				levelColor.a = 0f;
				this.levelName.material.color = levelColor;
				this.worldName.gameObject.active = true;
				this.worldName.text = GameController.getInstance().getCurrentWorldName();
				var worldColor = this.worldName.material.color;
				worldColor.a = 0f;
				this.worldName.material.color = worldColor;
				this.throwText.gameObject.active = true;
				var throwColor = this.throwText.material.color;
				throwColor.a = 0f;
				this.throwText.material.color = throwColor;
				yield return new WaitForSeconds(0.5f);
				this.StartCoroutine_Auto(this.animateGUIText(this.worldName, 0.5f, 1f));
				yield return new WaitForSeconds(0.5f);
				this.StartCoroutine_Auto(this.animateGUIText(this.levelName, 0.5f, 1f));
				yield return new WaitForSeconds(1.5f);
				this.StartCoroutine_Auto(this.animateGUIText(this.worldName, 0.5f, 0));
				yield return new WaitForSeconds(0.5f);
				this.StartCoroutine_Auto(this.animateGUIText(this.levelName, 0.5f, 0));
				yield return new WaitForSeconds(2f);
				this.StartCoroutine_Auto(this.animateGUIText(this.throwText, 0.5f, 1f));
			}
		}
	}

	public virtual void hide()
	{
		// Only deactivates the texts; show zeroes their alpha again when it next runs.
		if (this.visible)
		{
			this.visible = false;
			this.levelName.gameObject.active = false;
			this.worldName.gameObject.active = false;
			this.throwText.gameObject.active = false;
		}
	}

	/// <summary>
	/// factor advances by deltaTime/time each frame and is clamped at 1, so the last frame sets
	/// exactly endAlpha. For example, time 0.5 gives timeFactor 2, about 30 frames at 60 fps.
	/// </summary>
	private IEnumerator animateGUIText(GUIText text, float time, float endAlpha)
	{
		var factor = 0f;
		var timeFactor = 1f / time;
		var startAlpha = text.material.color.a;
		while (factor < 1f)
		{
			factor = Mathf.Clamp01(factor + Time.deltaTime * timeFactor);
			var alpha = Mathf.Lerp(startAlpha, endAlpha, factor);
			var color = text.material.color;
			color.a = alpha;
			text.material.color = color;
			yield return null;
		}
	}
}
