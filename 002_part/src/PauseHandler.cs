/*
 * Starts a Flurry analytics session when the app resumes and ends it when the app pauses or quits.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PauseHandler : MonoBehaviour
{
	public virtual void  OnApplicationPause( bool pause   )
	{
		if (pause) {
			Flurry.EndSession();
		}
		else {
			// 120 * 1000 gives 120000 milliseconds, set before the session is restarted.
			FlurryAgent.Instance.setContinueSessionMillis(120 * 1000);
			Flurry.StartSession();
		}
	}

		public virtual void  OnApplicationQuit()
	{
		FlurryAgent.Instance.onEndSession();
	}
}
