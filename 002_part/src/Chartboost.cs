/*
 * Tells an Android Java class whether ads may show. It forces false once ad-free is purchased and
 * attaches the calling thread to the JVM first.
 */
using UnityEngine;

[System.Serializable]
public class Chartboost : MonoBehaviour {
	
	#region PUBLIC_METHODS
	public static void setAllowShow(bool allow){	
		if(GameController.getInstance().isAdFreeInAppPurchased())	
			allow=false;
		AndroidJNI.AttachCurrentThread();
		using(AndroidJavaClass ajc = new AndroidJavaClass("com.seltalio.androidstorekit.PapayaLoaderActivity"))
			ajc.CallStatic("setAllowChartboost", allow);
	}
	#endregion
}
