/*
 * Shows trophy popups one at a time from a ten-slot queue. show only enqueues an index. Update
 * runs a four-state machine: when hidden it pops an index and fills in name and texture, slides
 * the popup up from below, holds it for two seconds while a glow sweeps across, then slides it
 * back down. Awake finds the TrophyData component and records the shown and hidden positions, and
 * init relies on those positions, so init belongs after Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class GUITrophyPopupBehaviour : MonoBehaviour
{
	public GUIText trophyNameText;

	public GUITexture trophyTexture;

	public GUITexture overlayGlow;

	/// <summary>
	/// Scales the sweep's progress: 2 finishes the glow after half the hold time, and values below
	/// 1 leave it unfinished.
	/// </summary>
	public float glowAniSpeed = 1f;

	public float glowAniStartPosX = 0.35f;

	public float glowAniEndPosX = 0.65f;

	private TrophyData trophyData;

	/// <summary>
	/// The glow's alpha as placed in the scene, read in Awake and used as the sweep's peak.
	/// </summary>
	private float glowAlphaMax;

	private const int QUEUE_SIZE_MAX = 10;

	/// <summary>
	/// Ring buffer: queueFront is the next slot to read and queueBack the next to write. queueSize
	/// tells full from empty when the two are equal.
	/// </summary>
	private int[] queue;

	private int queueFront;

	private int queueBack;

	private int queueSize;

	private const float ANI_SPEED = 4f;

	private const float SHOW_TIME = 2f;

	private static readonly Vector3 HIDDEN_OFFSET = new Vector3(0f, -0.3f, 0f);

	private Vector3 shownPos;

	private Vector3 hiddenPos;

	/// <summary>
	/// 0 means fully hidden and 1 fully shown; the slide in counts it up and the slide out counts
	/// the same value back down.
	/// </summary>
	private float aniFactor;

	private float showTimeLeft;

	private TrophyPopupState state;

	public GUITrophyPopupBehaviour()
	{
		this.queue = new int[QUEUE_SIZE_MAX];
	}

	public virtual void Awake()
	{
		var gameObject = GameObject.Find("TrophyData");
		if (gameObject == null)
			Debug.LogError("Unable to find TrophyData gameobject");
		this.trophyData = gameObject.GetComponent(typeof(TrophyData)) as TrophyData;
		if (this.trophyData == null)
			Debug.LogError("trophyData component not found");
		this.glowAlphaMax = this.overlayGlow.color.a;
		// The position set up in the scene becomes the shown position; hidden is 0.3 lower.
		this.shownPos = this.transform.position;
		this.hiddenPos = this.shownPos + HIDDEN_OFFSET;
	}

	public virtual void init()
	{
		this.queueFront = 0;
		this.queueBack = 0;
		this.queueSize = 0;
		this.aniFactor = 0f;
		Globals.setChildrenActiveRecursively(this.transform, false);
		this.transform.position = this.hiddenPos;
		this.state = TrophyPopupState.Hidden;
	}

	public virtual void Update()
	{
		var self = this;
		if (this.state == TrophyPopupState.Hidden)
		{
			// The next popup starts only from Hidden, so queued trophies wait until the current
			// one has slid fully out.
			if (self.queueSize > 0)
			{
				var trophyIndex = self.pop();
				Globals.setChildrenActiveRecursively(self.transform, true);
				self.trophyNameText.text = self.trophyData.getTrophyName(trophyIndex);
				self.trophyTexture.texture = self.trophyData.getTrophyTexture(trophyIndex);
				var glowColor = self.overlayGlow.color;
				glowColor.a = 0f;
				self.overlayGlow.color = glowColor;
				self.state = TrophyPopupState.AnimatingIn;
			}
		}
		else if (this.state == TrophyPopupState.AnimatingIn)
		{
			// The switch to Showing, and the sound, happen on the frame after aniFactor reaches 1.
			if (self.aniFactor >= 1f)
			{
				self.showTimeLeft = 2f;
				self.state = TrophyPopupState.Showing;
				self.audio.Play();
			}
			else
			{
				// 4 per second gives a 0.25 s slide. The sine eases it out: aniFactor 0.5 puts the
				// popup about 0.71 of the way up.
				self.aniFactor = Mathf.Clamp01(self.aniFactor + 4f * Time.deltaTime);
				self.transform.position = Vector3.Lerp(self.hiddenPos, self.shownPos, Mathf.Sin(self.aniFactor * 0.5f * (float)Math.PI));
			}
		}
		else if (this.state == TrophyPopupState.Showing)
		{
			if (self.showTimeLeft <= 0f)
			{
				self.state = TrophyPopupState.AnimatingOut;
			}
			else
			{
				self.showTimeLeft -= Time.deltaTime;
				// With 1 s of the 2 s hold left and glowAniSpeed 1, glowFactor is 0.5. The glow
				// then sits at x 0.5, midway between 0.35 and 0.65, and its alpha peaks at
				// sin(π/2) times glowAlphaMax.
				var glowFactor = Mathf.Clamp01((1f - self.showTimeLeft / 2f) * self.glowAniSpeed);
				var glowPosX = Mathf.Lerp(self.glowAniStartPosX, self.glowAniEndPosX, glowFactor);
				var glowPosition = self.overlayGlow.transform.position;
				glowPosition.x = glowPosX;
				self.overlayGlow.transform.position = glowPosition;
				var glowAlpha = Mathf.Sin(glowFactor * (float)Math.PI) * self.glowAlphaMax;
				var glowColor = self.overlayGlow.color;
				glowColor.a = glowAlpha;
				self.overlayGlow.color = glowColor;
			}
		}
		else if (this.state == TrophyPopupState.AnimatingOut)
		{
			// Once back at 0, the children are deactivated and the state returns to Hidden, so a
			// queued trophy can start on the next frame.
			if (self.aniFactor <= 0f)
			{
				Globals.setChildrenActiveRecursively(self.transform, false);
				self.state = TrophyPopupState.Hidden;
			}
			else
			{
				self.aniFactor = Mathf.Clamp01(self.aniFactor - 4f * Time.deltaTime);
				self.transform.position = Vector3.Lerp(self.hiddenPos, self.shownPos, Mathf.Sin(self.aniFactor * 0.5f * (float)Math.PI));
			}
		}
	}

	/// <summary>
	/// Drops the index with an error when ten are already waiting. For example, writing at
	/// queueBack 9 advances it to 10, which wraps to 0.
	/// </summary>
	private void push(int trophyIndex)
	{
		Debug.Log("push(" + trophyIndex + ") queueSize before: " + this.queueSize);
		if (this.queueSize < QUEUE_SIZE_MAX)
		{
			this.queue[this.queueBack] = trophyIndex;
			this.queueSize = checked(this.queueSize + 1);
			this.queueBack = checked(this.queueBack + 1);
			if (this.queueBack >= QUEUE_SIZE_MAX)
				this.queueBack = 0;
		}
		else
			Debug.LogError("Queue is full");
	}

	/// <summary>
	/// Returns -1 when empty; Update only calls it after checking queueSize.
	/// </summary>
	private int pop()
	{
		Debug.Log("pop() queueSize before: " + this.queueSize);
		int result;
		if (this.queueSize > 0)
		{
			var trophyIndex = this.queue[this.queueFront];
			this.queueSize = checked(this.queueSize - 1);
			this.queueFront = checked(this.queueFront + 1);
			if (this.queueFront >= QUEUE_SIZE_MAX)
				this.queueFront = 0;
			result = trophyIndex;
		}
		else
		{
			Debug.LogError("Queue is empty");
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// Only enqueues; Update displays the trophy once earlier popups have finished.
	/// </summary>
	public virtual void show(int trophyIndex)
	{
		var self = this;
		self.push(trophyIndex);
	}

	/// <summary>
	/// Drops waiting trophies; a popup already on screen keeps animating.
	/// </summary>
	public virtual void emptyQueue()
	{
		this.queueFront = 0;
		this.queueBack = 0;
		this.queueSize = 0;
	}
}
