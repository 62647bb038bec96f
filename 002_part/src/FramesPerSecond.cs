/*
 * Every updateInterval seconds, shows in a GUIText the average of timeScale/deltaTime over the
 * frames since the last update. It disables itself if there is no GUIText.
 */
using UnityEngine;

[System.Serializable]
public class FramesPerSecond : MonoBehaviour {
	
	public float updateInterval = 0.5f;//SETTING: Default is 0.5f
	private float accum = 0;
	private int frames = 0;
	private float timeleft; 
	#region PRIVATE_METHODS
	public virtual void Start() {
		if( !(bool)this.guiText ) {
			print ("FramesPerSecond needs a GUIText component!");
			((Behaviour)this).enabled = false;;
			return;
		}
		timeleft = updateInterval;  
	}
	public virtual void Update() {
		timeleft -= Time.deltaTime;
		// With timeScale 1 and 0.02 s frames, each sample adds 50, so the display reads 50.00.
		accum += (Time.timeScale/Time.deltaTime);
		++frames;
		if( timeleft <= 0 ) {
			this.guiText.text = ""+(accum/frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
	#endregion
}
