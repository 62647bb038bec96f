using UnityEngine;

/// <summary>
/// Device facts and the analytics switch.
/// </summary>
public static class Utility
{
	public const bool DISABLE_FLURRY = false;

	// Stands for a version the device did not tell. It must not be empty: an empty version would
	// equal a never-written version key, and the welcome message would never be shown.
	const string UNKNOWN_VERSION = "unknown";

	/// <summary>
	/// The installed version of the game, as the device reports it.
	/// </summary>
	public static string GetBundleVersion() {
		string version = AndroidUtility.getVersion();
		return string.IsNullOrEmpty(version) ? UNKNOWN_VERSION : version;
	}

	/// <summary>
	/// Whether another app plays music, in which case the game's own music stays off. The device
	/// gives no such report on Android, so the game's music always plays.
	/// </summary>
	public static bool isOtherAudioPlaying() {
		return false;
	}
}
