/*
 * One-dimensional paging scroller. Each frame the caller feeds the touch state and position to
 * Update, which drags the offset while touched. On release it either steps one page for a short,
 * fast flick or picks the page nearest the visible center, and the offset then eases toward that
 * page's targetOffset, capped at maxSpeed per second. Visibility and center queries turn the
 * offset back into page indices clamped to the page range. Setters reject non-positive or inverted
 * values with a logged error and keep the old ones.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PageControl
{
    /// <summary>
    /// Longest touch, in seconds, that can count as a flick.
    /// </summary>
    private static float swipeTimeThreshold = 0.2f;

    private int pageCount;

    private float pageSize;

    private float visibleStart;

    private float visibleEnd;

    /// <summary>
    /// Minimum flick speed in position units per second, measured as distance over duration.
    /// </summary>
    private float swipeThreshold;

    private float snapThreshold;

    private float maxSpeed;

    private int currentPage;

    /// <summary>
    /// Position of page 0; page n sits at offset plus n times pageSize.
    /// </summary>
    private float offset;

    private float targetOffset;

    private float lastTouchPosition;

    private bool wasTouched;

    private float touchBeginPosition;

    private float touchBeginTime;

    private int debug_unclampedFirstVisiblePage;

    private int debug_unclampedLastVisiblePage;

    private int debug_unclampedPageClosestToCenter;

    private int debug_firstVisiblePage;

    private int debug_lastVisiblePage;

    private int debug_pageClosestToCenter;

    public PageControl()
    {
        pageCount = 1;
        pageSize = 1f;
        visibleEnd = 1f;
        swipeThreshold = 0.5f;
        snapThreshold = 0.001f;
        maxSpeed = 3f;
    }

    // Returns true of the page changed
    public virtual bool Update(bool isTouched, float touchPosition)
    {
        // page changed?
        bool ret = false;

        float delta;

        // We have dealt with the touch change when ret == true
        bool touchDidChange = false;
        
        // The first touched frame only records the start position and time; movement applies from
        // the next frame on.
        if (isTouched)
        {
            if (wasTouched)
            {
                // Just moving around
                delta = touchPosition - lastTouchPosition;
                lastTouchPosition = touchPosition;
                // Dragging moves the offset one-for-one with the finger.
                offset = offset + delta;
            }
            else
            {
                // Touch just began
                wasTouched = true;

                touchBeginPosition = lastTouchPosition = touchPosition;
                touchBeginTime = Time.time;
            }
        } // end if is touched
        else
        {
            if (wasTouched)
            {
                // Touched ended
                wasTouched = false;

                float time = Time.time - touchBeginTime;

                if (time <= swipeTimeThreshold)
                {
                    delta = lastTouchPosition - touchBeginPosition;
                    // Example: a move of -0.4 in 0.1 seconds is a speed of 4, above the default
                    // 0.5, and because it is negative it goes to the next page.
                    float speed = Mathf.Abs(delta)/time;

                    if (speed > swipeThreshold)
                    {
                        // Previous page or next page?
                        if (delta < 0)
                        {
                            // On the last page GoToNext returns false, but touchDidChange is still
                            // set, so no center snap follows.
                            ret = GoToNext();
                        }
                        else
                        {
                            ret = GoToPrevious();
                        }

                        touchDidChange = true;
                    }
                }

                if (!touchDidChange)
                {
                    // Go to page closest to center
                    ret = GoTo(GetPageInCenter(), true);
                }
            } // end if wasTouched

            // Snap to page (either just released touch or still lerping)
            if (offset != targetOffset)
            {
                // Each frame moves 5 times frame time of the remaining distance, capped at
                // maxSpeed times frame time; at 60 fps with 1 unit left that is 0.083, capped to
                // 0.05. Within snapThreshold the offset lands exactly on the target.
                float y = Mathf.Abs(offset - targetOffset);
                if (y > snapThreshold)
                {
                    float maxSpeedDelta = maxSpeed*Time.deltaTime;
                    offset = offset + Mathf.Clamp(Mathf.Lerp(0f, targetOffset - offset, 5f * Time.deltaTime), -maxSpeedDelta, maxSpeedDelta);
                }
                else
                {
                    offset = targetOffset;
                }
            }
        } // end if not touched

        return ret;
    }

    private float GetOffsetForPage(int page)
    {
        // Puts the page's position at the middle of the visible range; with range 0..1 and size 1,
        // page 2 gives an offset of -1.5.
        return pageSize*-page + (visibleEnd + visibleStart)/2f;
    }

    public virtual bool GoTo(int page, bool animate)
    {
        // Out-of-range pages clamp to the ends, so the result is false at an end; the target is
        // still reset when the page is unchanged.
        page = Mathf.Clamp(page, 0, pageCount - 1);

        bool didChange = page != currentPage;

        currentPage = page;
        targetOffset = GetOffsetForPage(page);

        // Without animation the offset jumps to the target at once.
        if (!animate)
        {
            offset = targetOffset;
        }

        return didChange;
    }
  
    public virtual bool GoToNext()
    {
        return GoTo(currentPage + 1, true);
    }

    public virtual bool GoToPrevious()
    {
        return GoTo(currentPage - 1, true);
    }

    public virtual int GetFirstVisiblePage()
    {
        // With range 0..1, size 1 and page 0 centered (offset 0.5), this gives 0 and
        // GetLastVisiblePage gives ceil(1.0) = 1, both clamped to the page range.
        int page = Mathf.FloorToInt((visibleStart - offset + pageSize/2f)/pageSize);
        // The debug_ fields record the last unclamped and clamped results.
        debug_unclampedFirstVisiblePage = page;
        page = Mathf.Clamp(page, 0, pageCount - 1);
        debug_firstVisiblePage = page;
        return page;
    }

    public virtual int GetLastVisiblePage()
    {
        int page = Mathf.CeilToInt((visibleEnd - offset + pageSize/2f)/pageSize);
        debug_unclampedLastVisiblePage = page;
        page = Mathf.Clamp(page, 0, pageCount - 1);
        debug_lastVisiblePage = page;
        return page;
    }

    public virtual int GetPageInCenter()
    {
        // Adding half a page before flooring rounds to the nearest page; with range 0..1, size 1
        // and offset -0.9, (0.5 + 0.5 + 0.9) / 1 = 1.9 floors to page 1.
        int page = Mathf.FloorToInt((((visibleEnd + visibleStart + pageSize)/2f) - offset)
                                    /pageSize);
        debug_unclampedPageClosestToCenter = page;
        page = Mathf.Clamp(page, 0, pageCount - 1);
        debug_pageClosestToCenter = page;
        return page;
    }

    /// <summary>
    /// Position of a page in the same units as the touch input.
    /// </summary>
    public virtual float GetPagePosition(int page)
    {
        return offset + page*pageSize;
    }

    public virtual int GetCurrentPage()
    {
        return currentPage;
    }

    /// <summary>
    /// Drops any touch in progress without flick detection and eases back to the current page.
    /// </summary>
    public virtual void ResetTouch()
    {
        wasTouched = false;
        touchBeginPosition = 0f;
        lastTouchPosition = 0f;
        GoTo(currentPage, true);
    }

    public virtual int GetPageCount()
    {
        return pageCount;
    }

    /// <summary>
    /// currentPage and targetOffset are not reclamped here; the next GoTo clamps against the new
    /// count.
    /// </summary>
    public virtual void SetPageCount(int pageCount)
    {
        if (pageCount > 0)
        {
            this.pageCount = pageCount;
        }
        else
        {
            Debug.LogError(RuntimeServices.op_Addition("pageCount must be > 0, was:", pageCount));
        }
    }

    public virtual float GetPageSize()
    {
        return pageSize;
    }

    public virtual void SetPageSize(float pageSize)
    {
        if (pageSize > 0)
        {
            this.pageSize = pageSize;
        }
        else
        {
            Debug.LogError(RuntimeServices.op_Addition("pageSize must be > 0.0, was:", pageSize));
        }
    }

    public virtual float GetVisibleStart()
    {
        return visibleStart;
    }

    public virtual float GetVisibleEnd()
    {
        return visibleEnd;
    }

    public virtual void SetVisibleRange(float visibleStart, float visibleEnd)
    {
        // Equal or inverted ranges are rejected, and the old range stays.
        if (visibleStart < visibleEnd)
        {
            this.visibleStart = visibleStart;
            this.visibleEnd = visibleEnd;
        }
        else
        {
            Debug.LogError("visibleStart must be < visibleEnd");
        }
    }

    public virtual float GetSwipeThreshold()
    {
        return swipeThreshold;
    }

    public virtual void SetSwipeThreshold(float swipeThreshold)
    {
        if (swipeThreshold > 0f)
        {
            this.swipeThreshold = swipeThreshold;
        }
        else
        {
            Debug.LogError("swipeThreshold must be > 0.0");
        }
    }

    public virtual float GetSnapThreshold()
    {
        return snapThreshold;
    }

    public virtual void SetSnapThreshold(float snapThreshold)
    {
        if (snapThreshold > 0f)
        {
            this.snapThreshold = snapThreshold;
        }
        else
        {
            Debug.LogError("snapThreshold must be > 0.0");
        }
    }

    public virtual float GetMaxSpeed()
    {
        return maxSpeed;
    }

    public virtual void SetMaxSpeed(float maxSpeed)
    {
        if (maxSpeed > 0f)
        {
            this.maxSpeed = maxSpeed;
        }
        else
        {
            Debug.LogError("maxSpeed must be > 0.0");
        }
    }

}//end class
