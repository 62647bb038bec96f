/*
 * Lays GUI elements out in a horizontal row under this object and lets a single touch either tap
 * an item to select it or drag the whole row sideways. A gesture is tracked from the item hit at
 * TouchPhase.Began. Moving past a pixel threshold turns it into a scroll, and a release without
 * scrolling selects the item. Selection changes go to the items as select/deselect messages and to
 * the listener object, and each frame the row's x position eases toward the drag target with
 * SmoothDamp.
 */
using UnityEngine;

public class ScrollList : MonoBehaviour {

    private const float TOUCH_MOVE_X_BEFORE_SCROLL_STARTS = 10f; // Start scrolling after the user has moved their finger this far in the X-axis, in pixels
    public float itemSpacingX;
    private GUIElement[] items;
    private GameObject listener;
    private int selectedItem;
    private int touchedItem;
    private Vector3 touchStartPos;
    private bool isScrollingItems;
    private float targetPositionX;
    private float smoothDampVelocity; // Used for Mathf.SmoothDamp.
    private float totalItemWidth; // In gameobject units

    public ScrollList() {
    }

    public virtual void setListener(GameObject listener) {
        this.listener = listener;
    }

    public virtual void setItems(GUIElement[] items) {
        touchedItem = -1;
        selectedItem = -1;
        targetPositionX = 0;
        this.items = items;
        float currentItemLeft = 0;
        Rect screenRect = new Rect();
        for (int i = 0; i < items.Length; i++) {
            items[i].transform.parent = gameObject.transform;
            screenRect = items[i].GetScreenRect();
            Debug.Log(screenRect);
            Vector3 itemPosition = items[i].transform.position;
            // Shifts each item so its left edge lands on the running pixel cursor, turning the
            // pixel difference into screen fractions by dividing by Screen.width; for example,
            // cursor 120, xMin 40 and width 480 add 80/480 ≈ 0.167.
            itemPosition.x = (currentItemLeft - screenRect.xMin) / Screen.width + items[i].transform.position.x;
            items[i].transform.position = itemPosition;
            currentItemLeft += screenRect.width + itemSpacingX;
        }
        // Takes off the spacing added after the last item, so the total covers only the items and
        // the gaps between them.
        totalItemWidth = (currentItemLeft - itemSpacingX) / Screen.width;
    }

    public virtual void setSelectedItem(int newItem) {
        // Selecting the current item again does nothing, and -1 deselects without selecting
        // anything.
        if (newItem != selectedItem) {
            if (selectedItem >= 0) {
                items[selectedItem].SendMessage("deselect");
            }
            if (newItem >= 0) {
                items[newItem].SendMessage("select");
            }
            selectedItem = newItem;
            if (listener != null) {
                listener.SendMessage("scrollListSelectionChanged", this);
            }
        }
    }
	
    public virtual void Update () {
	    if (items != null && Input.touchCount > 0) {
            Touch input = Input.GetTouch(0);
            if (input.phase == TouchPhase.Began) {
                touchedItem = -1;
		        for (int i = 0; i < items.Length; i++) {
		            if ((items[i] as GUIElement).HitTest(input.position)) {
		                touchedItem = i;
		                isScrollingItems = false;
		                touchStartPos = input.position;
		                break;
		            }
		            
		        }
		    }
		    else if (input.phase == TouchPhase.Moved) {
                if (touchedItem >= 0) {
                    if (!isScrollingItems) {
                        // Wait until the user has moved their finger a moderate amount, to avoid scrolling starting accidentally on the first selection
                        if (Mathf.Abs(touchStartPos.x - input.position.x) >= TOUCH_MOVE_X_BEFORE_SCROLL_STARTS) {
                            isScrollingItems = true;
                        }
                    }
                    else {
                        // Drag deltas are turned from pixels into the same screen-fraction units
                        // as targetPositionX.
                        targetPositionX += input.deltaPosition.x / Screen.width;
                    }
                }
		    }
		    else if (input.phase == TouchPhase.Ended) {
		        if (touchedItem >= 0) {
		            // A touch that became a scroll never selects.
		            if (!isScrollingItems) {
		                setSelectedItem(touchedItem);
		            }
		            touchedItem = -1;
		        }
		    }
		}
		Vector3 listPosition = transform.position;
		listPosition.x = Mathf.SmoothDamp(transform.position.x, targetPositionX, ref smoothDampVelocity, 0.1f);
		transform.position = listPosition;
	}

    public virtual void Main() {
    }
}
