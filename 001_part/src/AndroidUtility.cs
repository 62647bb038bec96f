/*
 * Asks the Android plugin class for its version string, passing it the current Unity activity. The
 * using blocks release each Java reference afterwards.
 */
using UnityEngine;

public static class AndroidUtility {
	public static string getVersion ()
	{
		// Get pluginClass version.
		string version;
		using(AndroidJavaObject pluginClass = new AndroidJavaObject("com.seltalio.frisbee.UnityUtility")){
			using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
				version =  pluginClass.Call<string>("getVersion", activity);
			}
		}
		return version;
	}
}
