/*
 * Forwards an ad-display flag to a Java integrator on Android. _setAllowShow stores the flag in
 * show, or false when the ad-free purchase is owned, then has the current activity run
 * runOnUiThread on its UI thread. That callback fetches the Java singleton and passes it the
 * stored flag.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NexageIntegrator : MonoBehaviour
{
	[System.NonSerialized]
	public static NexageIntegrator singleton;
	
		public virtual void _setAllowShow(bool allow)
	{
		if (GameController.getInstance().isAdFreeInAppPurchased()) {
			show = false;
		}
		else {
			show = allow;
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			// The UI-thread callback reads the show field, not the argument, so show must be
			// assigned before this call.
			activity.Call("runOnUiThread", new AndroidJavaRunnable(this.runOnUiThread));
		}
	}

	public static void setAllowShow(bool allow)
	{
	}
	
		public virtual void runOnUiThread()
	{
		AndroidJavaClass integrator = new AndroidJavaClass("com.seltalio.nexage.Integrator");
		
		AndroidJavaObject javaObject = null;
		
		javaObject = integrator.CallStatic<AndroidJavaObject>("getSingleton");
		
		javaObject.Call("setAllowShow", show);
	}
	
	public NexageIntegrator()
	{
		show = false;
	}
	
	public bool show;
	
	public AndroidJavaObject nexageObject;
}
