/*
 * Runs a horizontally scrolling frisbee picker that a level-select menu shows and hides; the
 * player drags or taps through the unlocked frisbees and picks one. A state field drives Update
 * through sliding in, idle, touched, decelerating or snapping back to a slot, and sliding out. A
 * parent object holds the frisbees 25 units apart on x, and its x position decides which unlocked
 * position is selected. At most five frisbee and shadow objects exist; setSelectedIndex rotates
 * them as a ring buffer around the selection and reloads the slots that come into view. Picks and
 * cancels go to GameController, and hiding is reported back to the menu.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class FrisbeeSelectBehaviour : MonoBehaviour
{
	public TextMesh frisbeeName;
	
	public Collider frisbeeSelectCollider;
	
	public Collider previousFrisbeeSelectCollider;
	
	public Collider nextFrisbeeSelectCollider;
	
	public Material frisbeeShadowMaterial;
	private static readonly Vector3 FRISBEE_PARENT_OFFSET = new Vector3(0f, 2f, 0f);
	
	private const float FRISBEE_SPACING_X = 25f;
	
	private const float FRISBEE_SCALE = 6f;
	
	private const float FRISBEE_SCALE_SELECTED = 9f;
	
	private const float FRISBEE_SCALE_SPEED = 50f;
	
	private const float STARTPOS_ANI_SPEED = 5f;
	
	private const float MOVE_SPEED = 55f;
	
	private const float INITIAL_DECELLERATION_AFTER_TOUCH_ENDED = 50f;
	
	private const float TOUCH_DELTA_X_UNTIL_FRISBEE_TAP_IS_DISABLED = 10f;
	
	private const float ROTATE_SPEED = 70f;
	
	private static readonly float FRISBEE_OFFSET_Z = -3f;
	
	private const float FRISBEE_SHADOW_SCALE = 6f;
	
	private static readonly Vector3 STARTPOS_HIDDEN_OFFSET = new Vector3(0f, -60f, 0f);
	/// <summary>
	/// This is a unit vector of about (0.41, -0.41, 0.82). A shadow is offset from its frisbee by
	/// this direction's x and y, times the frisbee's depth -z.
	/// </summary>
	private static Vector3 FRISBEE_SHADOW_CAST_DIRECTION = new Vector3(1f, -1f, 2f).normalized;
	private FrisbeeSelectState state;

	private LevelSelectMenuBehaviour currentLevelSelectMenu;

	private FrisbeeData frisbeeData;

	private GameObject frisbeesParent;

	/// <summary>
	/// Maps picker positions to FrisbeeData indices; selectedIndex, decellerateAndSnapToIndex and
	/// the buffer positions all count entries of this array.
	/// </summary>
	private int[] unlockedFrisbeeIndexes;

	private int selectedIndex;

	/// <summary>
	/// The FrisbeeData index that was current when the picker was shown, restored by cancelAndHide.
	/// </summary>
	private int selectedFrisbeeWhenShown;

	private float aniFactor;

	private Vector3 shownPos;

	private Vector3 hiddenPos;

	private float decellerationPerSecond;

	private float speedPerSecond;

	/// <summary>
	/// The unlocked position that Decellerating or SnappingBack moves the parent to; its target x
	/// is -index * 25.
	/// </summary>
	private int decellerateAndSnapToIndex;

	/// <summary>
	/// True from touch start until the finger drifts 10 or more on x; while true, a tap in the
	/// Touched state still counts in onColliderTapped.
	/// </summary>
	private bool allowFrisbeeTapDuringTouch;

	private Vector2 touchStartPos;

	private Quaternion frisbeeInitialRotation;

	public static FrisbeeSelectBehaviour current;

	private const int FRISBEE_BUFFER_MAX_SIZE = 5;

	/// <summary>
	/// The number of live slots: the smaller of five and the unlocked count.
	/// </summary>
	private int frisbeeBufferSize;

	private GameObject[] frisbeeBuffer;

	private GameObject[] frisbeeShadowBuffer;

	/// <summary>
	/// The unlocked position shown by logical slot 0; logical slot i shows bufferStartUnlockedIndex
	/// + i.
	/// </summary>
	private int bufferStartUnlockedIndex;

	/// <summary>
	/// The physical array index of logical slot 0 within the ring formed by frisbeeBuffer and
	/// frisbeeShadowBuffer.
	/// </summary>
	private int frisbeeBufferOffset;

	public virtual void Awake()
	{
		// Needs a scene object named FrisbeeData that carries a FrisbeeData component.
		frisbeeData = (FrisbeeData)GameObject.Find("FrisbeeData").GetComponent(typeof(FrisbeeData));
		frisbeesParent = new GameObject("FrisbeesParent");
		frisbeesParent.transform.parent = transform;
		frisbeesParent.transform.localPosition = FRISBEE_PARENT_OFFSET;
		frisbeesParent.transform.localRotation = Quaternion.identity;
		// Builds the buffer objects before this object is deactivated below.
		updateFrisbees();
		state = FrisbeeSelectState.Hidden;
		aniFactor = 0;
		current = this;
		gameObject.SetActiveRecursively(false);
	}

	public virtual void updateFrisbees()
	{
		// Calling this again re-reads the unlocked list, resizes the buffer and refills every slot
		// starting from position 0.
		unlockedFrisbeeIndexes = GameController.getInstance().getUnlockedFrisbeeIndexes(frisbeeData);
		initFrisbeeBuffer(Mathf.Min(unlockedFrisbeeIndexes.Length, 5));
		setSelectedIndex(0);
	}

	public virtual void Update()
	{
		if (state == FrisbeeSelectState.AnimatingIn)
		{
			// Slides in over 0.2 seconds (5 per second), from hiddenPos 60 units below up to
			// shownPos. Clamp01 lets aniFactor reach exactly 1, so the equality test ends the
			// animation.
			aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * 5f);
			transform.position = Vector3.Lerp(hiddenPos, shownPos, aniFactor);
			if (aniFactor == 1)
			{
				state = FrisbeeSelectState.Idle;
			}
		}
		else if (state == FrisbeeSelectState.AnimatingOut)
		{
			aniFactor = Mathf.Clamp01(aniFactor - Time.deltaTime * 5f);
			transform.position = Vector3.Lerp(hiddenPos, shownPos, aniFactor);
			if (aniFactor == 0)
			{
				state = FrisbeeSelectState.Hidden;
				// The menu hears of the hide only once the slide-out ends; hide already sent
				// frisbeeSelectPopupWillHide.
				currentLevelSelectMenu.frisbeeSelectPopupDidHide();
			}
		}
		else if (state == FrisbeeSelectState.Decellerating || state == FrisbeeSelectState.SnappingBack || state == FrisbeeSelectState.Touched || state == FrisbeeSelectState.Idle)
		{
			CustomTouch firstTouch = Globals.getFirstTouch();
			if (!RuntimeServices.EqualityOperator(firstTouch, null))
			{
				// A new touch in any interactive state stops scrolling and restarts tracking. The
				// deceleration of 50 is used to estimate how far a released fling travels.
				if (firstTouch.phase == UnityEngine.TouchPhase.Began)
				{
					touchStartPos = firstTouch.position;
					speedPerSecond = 0;
					decellerationPerSecond = 50f;
					state = FrisbeeSelectState.Touched;
					allowFrisbeeTapDuringTouch = true;
				}
				else if (state == FrisbeeSelectState.Touched)
				{
					if (firstTouch.phase == UnityEngine.TouchPhase.Ended)
					{
						float stoppingDistance = Globals.calcStoppingDistance(speedPerSecond, decellerationPerSecond);
						// Projects the fling to where it would stop, then rounds to the nearest
						// slot. For example, the parent at -40 moving left with a stopping
						// distance of 20 gives -60; -(-60)/25 = 2.4 rounds to slot 2, clamped to
						// the unlocked range.
						float targetX = frisbeesParent.transform.localPosition.x + (speedPerSecond >= 0 ? stoppingDistance : -stoppingDistance);
						decellerateAndSnapToIndex = Mathf.Clamp(Mathf.RoundToInt(-targetX / FRISBEE_SPACING_X), 0, unlockedFrisbeeIndexes.Length - 1);
						// A fling that lands back on the current slot uses the eased SnappingBack
						// motion instead of braking.
						if (selectedIndex == decellerateAndSnapToIndex)
						{
							state = FrisbeeSelectState.SnappingBack;
						}
						else
						{
							state = FrisbeeSelectState.Decellerating;
						}
					}
					else
					{
						if (allowFrisbeeTapDuringTouch && firstTouch.phase == UnityEngine.TouchPhase.Moved)
						{
							allowFrisbeeTapDuringTouch = Mathf.Abs(firstTouch.position.x - touchStartPos.x) < TOUCH_DELTA_X_UNTIL_FRISBEE_TAP_IS_DISABLED;
						}
						// Converts this frame's drag, as a fraction of screen width, into units
						// per second: a full-width drag over one second gives 55. Averaging with
						// the previous speed smooths frame-to-frame jitter.
						float touchSpeed = firstTouch.deltaPosition.x / Screen.width * MOVE_SPEED / Time.deltaTime;
						speedPerSecond = (speedPerSecond + touchSpeed) * 0.5f;
					}
				}
			}
			if (state == FrisbeeSelectState.Decellerating || state == FrisbeeSelectState.SnappingBack)
			{
				// The signed distance from the parent to the target slot. For example, target 2 (x
				// -50) with the parent at -40 gives -10.
				float distanceToTarget = checked(0 - decellerateAndSnapToIndex) * FRISBEE_SPACING_X - frisbeesParent.transform.localPosition.x;
				if (Mathf.Abs(distanceToTarget) >= 0.001f)
				{
					if (state == FrisbeeSelectState.Decellerating)
					{
						// Braking is recomputed each frame from the current speed and the
						// remaining distance. The clamps below keep the speed from reversing sign.
						decellerationPerSecond = Globals.calcDecelleration(speedPerSecond, Mathf.Abs(distanceToTarget));
						if (decellerationPerSecond < 0)
						{
							Debug.LogError("assumes decellerationPerSecond > 0");
						}
						if (speedPerSecond > 0)
						{
							speedPerSecond -= decellerationPerSecond * Time.deltaTime;
							if (speedPerSecond < 0)
							{
								speedPerSecond = 0;
							}
						}
						else if (speedPerSecond < 0)
						{
							speedPerSecond += decellerationPerSecond * Time.deltaTime;
							if (speedPerSecond > 0)
							{
								speedPerSecond = 0;
							}
						}
					}
					else if (state == FrisbeeSelectState.SnappingBack)
					{
						// Each frame moves the speed halfway toward ten times the remaining
						// distance, so the parent eases into the slot from either side.
						speedPerSecond = Mathf.Lerp(speedPerSecond, distanceToTarget * 10, 0.5f);
					}
				}
				else
				{
					// Within 0.001 of the target, the parent is placed exactly on the slot and
					// motion stops.
					float snappedX = checked(0 - decellerateAndSnapToIndex) * FRISBEE_SPACING_X;
					Vector3 localPosition = frisbeesParent.transform.localPosition;
					localPosition.x = snappedX;
					frisbeesParent.transform.localPosition = localPosition;
					speedPerSecond = 0;
					state = FrisbeeSelectState.Idle;
				}
			}
			if (speedPerSecond != 0)
			{
				float newX = frisbeesParent.transform.localPosition.x + speedPerSecond * Time.deltaTime;
				Vector3 localPosition2 = frisbeesParent.transform.localPosition;
				localPosition2.x = newX;
				frisbeesParent.transform.localPosition = localPosition2;
				// The selection follows the parent while it moves, so the buffer reloads and the
				// name changes as soon as another slot is nearest the center.
				int newIndex = Mathf.Clamp(Mathf.RoundToInt(-frisbeesParent.transform.localPosition.x / FRISBEE_SPACING_X), 0, unlockedFrisbeeIndexes.Length - 1);
				if (newIndex != selectedIndex)
				{
					setSelectedIndex(newIndex);
					frisbeeName.text = frisbeeData.getFrisbeeName(unlockedFrisbeeIndexes[selectedIndex]);
				}
			}
			updateFrisbeeAnimations();
		}
	}

	public virtual void showAtLevelSelectMenu(LevelSelectMenuBehaviour levelSelectMenu, Vector3 pos, Quaternion rotation)
	{
		if (state == FrisbeeSelectState.Hidden)
		{
			state = FrisbeeSelectState.AnimatingIn;
			currentLevelSelectMenu = levelSelectMenu;
			// Remembered so that cancelAndHide can restore it.
			selectedFrisbeeWhenShown = GameController.getInstance().getCurrentFrisbee();
			hiddenPos = pos + STARTPOS_HIDDEN_OFFSET;
			shownPos = pos;
			speedPerSecond = 0;
			transform.position = hiddenPos;
			transform.rotation = rotation;
			selectedIndex = 0;
			int currentFrisbee = GameController.getInstance().getCurrentFrisbee();
			// Finds the current frisbee among the unlocked ones; if it is absent, the picker opens
			// on position 0.
			int i = 0;
			if (0 < unlockedFrisbeeIndexes.Length)
			{
				for (int count = unlockedFrisbeeIndexes.Length; i < count; i = checked(i + 1))
				{
					if (unlockedFrisbeeIndexes[i] == currentFrisbee)
					{
						setSelectedIndex(i);
					}
				}
			}
			frisbeeName.text = frisbeeData.getFrisbeeName(unlockedFrisbeeIndexes[selectedIndex]);
			// Places the selected slot at the center at once, with no scrolling.
			float targetX = checked(0 - selectedIndex) * FRISBEE_SPACING_X;
			Vector3 localPosition = frisbeesParent.transform.localPosition;
			localPosition.x = targetX;
			frisbeesParent.transform.localPosition = localPosition;
		}
		else
		{
			Debug.LogError(RuntimeServices.op_Addition("Trying to show in non-hidden state: ", state));
		}
	}

	private void hide()
	{
		state = FrisbeeSelectState.AnimatingOut;
		currentLevelSelectMenu.frisbeeSelectPopupWillHide();
	}

	public virtual void cancelAndHide()
	{
		// Writes back the frisbee recorded when the picker opened, then starts the slide-out.
		GameController.getInstance().setCurrentFrisbee(frisbeeData, selectedFrisbeeWhenShown);
		hide();
	}

	public virtual bool onColliderTapped(Collider collider)
	{
		bool result = false;
		// Taps are ignored while sliding in or out. During a touch they count only if the finger
		// has not dragged 10 or more.
		if (state == FrisbeeSelectState.Decellerating || state == FrisbeeSelectState.SnappingBack || (state == FrisbeeSelectState.Touched && allowFrisbeeTapDuringTouch) || state == FrisbeeSelectState.Idle)
		{
			if (collider == frisbeeSelectCollider)
			{
				GameController.getInstance().setCurrentFrisbee(frisbeeData, unlockedFrisbeeIndexes[selectedIndex]);
				hide();
			}
			else if (collider == previousFrisbeeSelectCollider && selectedIndex > 0)
			{
				decellerateAndSnapToIndex = checked(selectedIndex - 1);
				state = FrisbeeSelectState.SnappingBack;
			}
			else if (collider == nextFrisbeeSelectCollider && selectedIndex < checked(unlockedFrisbeeIndexes.Length - 1))
			{
				decellerateAndSnapToIndex = checked(selectedIndex + 1);
				state = FrisbeeSelectState.SnappingBack;
			}
		}
		return result;
	}

	private void initFrisbeeBuffer(int size)
	{
		// The arrays are reallocated only when the size changes; slots that remain keep their
		// objects.
		if (size != frisbeeBufferSize)
		{
			frisbeeBufferSize = size;
			frisbeeBuffer = createOrResizeGameObjectArray(frisbeeBuffer, frisbeeBufferSize);
			frisbeeShadowBuffer = createOrResizeGameObjectArray(frisbeeShadowBuffer, frisbeeBufferSize);
		}
		frisbeeBufferOffset = 0;
		// Starting at -size makes the next setSelectedIndex see a shift of at least size, so every
		// slot is filled. For example, size 5 and a new start of 0 give a shift of -5, which fills
		// slots 0 to 4.
		bufferStartUnlockedIndex = checked(0 - frisbeeBufferSize);
	}

	private GameObject[] createOrResizeGameObjectArray(GameObject[] oldArray, int newSize)
	{
		// Copies the first min(old, new) entries into a new array of newSize; a null old array
		// gives an array of nulls.
		GameObject[] array = new GameObject[newSize];
		if (!RuntimeServices.EqualityOperator(oldArray, null))
		{
			int i = 0;
			if (0 < array.Length)
			{
				for (int count = array.Length; i < count; i = checked(i + 1))
				{
					if (i >= oldArray.Length)
					{
						break;
					}
					array[i] = oldArray[i];
				}
			}
		}
		return array;
	}

	private void setSelectedIndex(int index)
	{
		selectedIndex = index;
		int previousStart = bufferStartUnlockedIndex;
		// Centers the window on the selection but keeps it inside the list. For example, with 8
		// unlocked, a buffer of 5 and index 4: start = clamp(2, 0, 3) = 2.
		bufferStartUnlockedIndex = checked(Mathf.Clamp(index - (frisbeeBufferSize >> 1), 0, unlockedFrisbeeIndexes.Length - frisbeeBufferSize));
		int shift = checked(previousStart - bufferStartUnlockedIndex);
		shiftBuffer(shift);
		int first = 0;
		int last = -1;
		// Only slots that entered the window are reloaded. Going from start 0 to start 2 gives a
		// shift of -2, so logical slots 3 and 4 get unlocked positions 5 and 6. A positive shift
		// refreshes the first slots instead, and a shift as large as the buffer refreshes all of
		// them.
		if (shift < 0)
		{
			first = Mathf.Max(checked(frisbeeBufferSize + shift), 0);
			last = checked(frisbeeBufferSize - 1);
		}
		else if (shift > 0)
		{
			first = 0;
			last = checked(Mathf.Min(shift - 1, frisbeeBufferSize - 1));
		}
		int i = first;
		if (first <= last)
		{
			for (int end = last; i <= end; i = checked(i + 1))
			{
				updateFrisbeeInBuffer(i, checked(bufferStartUnlockedIndex + i));
			}
		}
	}

	private void shiftBuffer(int amount)
	{
		// Rotates the ring so physical slots keep their objects. A shift of -2 moves the offset 2
		// forward, and the two slots that held the leftmost frisbees become logical slots 3 and 4.
		// The loops wrap the offset back into 0 to size - 1.
		frisbeeBufferOffset = checked(frisbeeBufferOffset - amount);
		while (frisbeeBufferOffset < 0)
		{
			frisbeeBufferOffset = checked(frisbeeBufferOffset + frisbeeBufferSize);
		}
		while (frisbeeBufferOffset >= frisbeeBufferSize)
		{
			frisbeeBufferOffset = checked(frisbeeBufferOffset - frisbeeBufferSize);
		}
	}

	private void updateFrisbeeInBuffer(int index, int unlockedIndex)
	{
		// Maps a logical slot to its physical slot in the ring.
		int bufferIdx = checked(frisbeeBufferOffset + index);
		if (bufferIdx >= frisbeeBufferSize)
		{
			bufferIdx = checked(bufferIdx - frisbeeBufferSize);
		}
		GameObject gameObject = frisbeeBuffer[bufferIdx];
		GameObject shadowObject = frisbeeShadowBuffer[bufferIdx];
		int frisbeeIndex = unlockedFrisbeeIndexes[unlockedIndex];
		// The first use of a slot creates the frisbee and its shadow; later uses only swap the
		// name, mesh and material.
		if (frisbeeBuffer[bufferIdx] == null)
		{
			gameObject = frisbeeData.instantiateDummyFrisbee(frisbeeIndex);
			gameObject.transform.parent = frisbeesParent.transform;
			gameObject.transform.localScale = new Vector3(6, 6, 6);
			gameObject.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.y = 0;
			gameObject.transform.localPosition = localPosition;
			Vector3 localPosition2 = gameObject.transform.localPosition;
			localPosition2.z = FRISBEE_OFFSET_Z;
			gameObject.transform.localPosition = localPosition2;
			frisbeeBuffer[bufferIdx] = gameObject;
			shadowObject = frisbeeData.instantiateDummyFrisbee(frisbeeIndex, frisbeeShadowMaterial, null, true);
			shadowObject.transform.parent = frisbeesParent.transform;
			// A z scale of zero flattens the shadow mesh.
			shadowObject.transform.localScale = new Vector3(6, 6, 0f);
			shadowObject.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			Vector3 localPosition3 = shadowObject.transform.localPosition;
			localPosition3.x = FRISBEE_SHADOW_CAST_DIRECTION.x * -FRISBEE_OFFSET_Z;
			shadowObject.transform.localPosition = localPosition3;
			Vector3 localPosition4 = shadowObject.transform.localPosition;
			localPosition4.y = FRISBEE_SHADOW_CAST_DIRECTION.y * -FRISBEE_OFFSET_Z;
			shadowObject.transform.localPosition = localPosition4;
			Vector3 localPosition5 = shadowObject.transform.localPosition;
			localPosition5.z = 0;
			shadowObject.transform.localPosition = localPosition5;
			frisbeeShadowBuffer[bufferIdx] = shadowObject;
		}
		else
		{
			frisbeeData.updateDummyFrisbee(gameObject, frisbeeIndex);
			frisbeeData.updateDummyFrisbee(shadowObject, frisbeeIndex, frisbeeShadowMaterial, null, true);
		}
		// The shadow's lower render queue makes it draw before the frisbee.
		gameObject.renderer.material.renderQueue = 4120;
		Vector3 localPosition6 = gameObject.transform.localPosition;
		// Slot x is position * 25, so a parent x of -selectedIndex * 25 puts the selection at the
		// center.
		localPosition6.x = unlockedIndex * FRISBEE_SPACING_X;
		gameObject.transform.localPosition = localPosition6;
		shadowObject.renderer.material.renderQueue = 4110;
		// Adds the slot x to the cast-direction offset, so the shadow keeps that offset from the
		// frisbee, also when a buffer slot is reused.
		float shadowX = FRISBEE_SHADOW_CAST_DIRECTION.x * -FRISBEE_OFFSET_Z + unlockedIndex * FRISBEE_SPACING_X;
		Vector3 localPosition7 = shadowObject.transform.localPosition;
		localPosition7.x = shadowX;
		shadowObject.transform.localPosition = localPosition7;
	}

	private void updateFrisbeeAnimations()
	{
		int i = 0;
		if (0 < frisbeeBufferSize)
		{
			for (int count = frisbeeBufferSize; i < count; i = checked(i + 1))
			{
				int bufferIdx = checked(frisbeeBufferOffset + i);
				if (bufferIdx >= frisbeeBufferSize)
				{
					bufferIdx = checked(bufferIdx - frisbeeBufferSize);
				}
				GameObject gameObject = frisbeeBuffer[bufferIdx];
				if (gameObject != null)
				{
					float x = gameObject.transform.localPosition.x;
					Vector3 parentPosition = frisbeesParent.transform.localPosition;
					float distance = Mathf.Abs(x + parentPosition.x);
					// Closeness is 1 for a frisbee at the center and falls to 0 at 25 or more
					// away. For example, 10 away gives 0.6.
					float closeness = 1f - Mathf.InverseLerp(0, FRISBEE_SPACING_X, distance);
					Vector3 localPosition = gameObject.transform.localPosition;
					// Brings the centered frisbee forward from z -3 to -18 and tilts it by up to
					// -45 degrees. A closeness of 0.6 gives z -12 and -27 degrees.
					localPosition.z = FRISBEE_OFFSET_Z + -15 * closeness;
					gameObject.transform.localPosition = localPosition;
					Vector3 localEulerAngles = gameObject.transform.localEulerAngles;
					localEulerAngles.x = -45 * closeness;
					gameObject.transform.localEulerAngles = localEulerAngles;
					GameObject shadowObject = frisbeeShadowBuffer[bufferIdx];
					// The shadow sits at the cast direction times the frisbee's depth, so a
					// frisbee brought forward throws its shadow further away.
					float shadowX = gameObject.transform.localPosition.x + FRISBEE_SHADOW_CAST_DIRECTION.x * -gameObject.transform.localPosition.z;
					Vector3 shadowPosition = shadowObject.transform.localPosition;
					shadowPosition.x = shadowX;
					shadowObject.transform.localPosition = shadowPosition;
					float shadowY = gameObject.transform.localPosition.y + FRISBEE_SHADOW_CAST_DIRECTION.y * -gameObject.transform.localPosition.z;
					Vector3 shadowPosition2 = shadowObject.transform.localPosition;
					shadowPosition2.y = shadowY;
					shadowObject.transform.localPosition = shadowPosition2;
					Vector3 shadowEulerAngles = shadowObject.transform.localEulerAngles;
					shadowEulerAngles.x = -45 * closeness;
					shadowObject.transform.localEulerAngles = shadowEulerAngles;
				}
			}
		}
	}

	public virtual void OnDestroy()
	{
		// Clears the static reference set in Awake.
		current = null;
	}
}
