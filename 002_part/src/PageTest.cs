/*
 * Test scene for PageControl. It sets up ten full-screen pages and feeds the first touch's x
 * position into the control each frame. It then draws one numbered GUI button per visible page at
 * the position the control reports.
 */
using System;
using UnityEngine;

[Serializable]
public class PageTest : MonoBehaviour {
	
	public PageControl pageControl = new PageControl();
	/// <summary>
	/// These initializers are overwritten in Start, which reads the screen size again.
	/// </summary>
	public float pageWidth = Screen.width;
	public float pageHeight = Screen.height;
	public float borderSize = 20;
	
	public virtual void Start() {
		pageWidth = Screen.width;
		pageHeight = Screen.height;
		borderSize = 20;
		
		pageControl.SetPageCount(10);
		pageControl.SetPageSize(pageWidth);
		
		pageControl.SetVisibleRange(0, Screen.width);
		
		pageControl.SetSwipeThreshold(5);
		
		pageControl.SetSnapThreshold(1);
		
		pageControl.GoTo(0, false);
	}

	public virtual void Update() {
		CustomTouch touch = Globals.getFirstTouch();

		if (touch != null) {		
			// While a finger is down, only the position is passed. On the release frames a true
			// return is logged as a page change.
			pageControl.Update(true, touch.position.x);
		} else if (pageControl.Update(false, 0)) {
			Debug.Log("Page changed to: "+pageControl.GetCurrentPage());
		}

	}

	public virtual void OnGUI() {
		int firstVisiblePage = pageControl.GetFirstVisiblePage();		
		int lastVisiblePage = pageControl.GetLastVisiblePage();
		float pagePos = pageControl.GetPagePosition(firstVisiblePage);		
		// pagePos starts at the first visible page's position and advances one page width per
		// page. The rect's top is always borderSize, because pageHeight / 2 - pageHeight / 2 is
		// zero. With a width of 480 and a border of 20, each button spans pagePos - 220 to pagePos
		// + 220.
		for (int i = firstVisiblePage; i <= lastVisiblePage; i++, pagePos += pageWidth)
			GUI.Button(new Rect(pagePos -pageWidth / 2 + borderSize, pageHeight / 2 - pageHeight / 2 + borderSize, pageWidth / 2 * 2 - borderSize * 2, pageHeight / 2 * 2 - borderSize * 2), i.ToString());
	}
}
