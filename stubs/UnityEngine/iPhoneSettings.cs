// Stand-in for Unity 3's iPhoneSettings: the iOS device generation. This is an Android player, so it
// is Unknown, which is none of the old slow generations that the game checks for.
namespace UnityEngine
{
	public enum iPhoneGeneration { Unknown = 0, iPhone = 1, iPhone3G = 2, iPhone3GS = 3, iPodTouch1Gen = 4, iPodTouch2Gen = 5 }

	public static class iPhoneSettings
	{
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}
}
