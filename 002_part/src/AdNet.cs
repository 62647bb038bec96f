/*
 * Holds static app and client identifier strings for ad setup, excluded from Unity serialization.
 */
using UnityEngine;

[System.Serializable]
public class AdNet : MonoBehaviour {
	[System.NonSerialized]
	public static string appId = "YOUR_APP_ID";
	
	[System.NonSerialized]
	public static string clientId = "YOUR_CLIENT_ID";
	
	public static void setShowCommercial(bool allow)
	{
	}
}
