using System;
using UnityEngine;

/** The state of the generic buttons */
[System.Serializable]
public class GenericButtonState {

	/** Whether it is enabled or not */
	public bool enabled;
	
	/** Animation factor for positioning when animating in and out */
	public float aniFactor;
	
	/** Init a button with the right alpha value */
	public static GenericButtonState init(GUITexture button) {
		GenericButtonState state = new GenericButtonState();
		
		// Buttons start fully transparent. The state keeps its defaults: disabled, with aniFactor
		// 0.
		int alpha = 0;
		Color c = button.color;
        c.a = alpha;
		button.color = c;
		
		return state;
	}
}
