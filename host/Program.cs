// The start: plays the Unity host's part and no more. It sets a screen size, creates the boot object
// as the first scene holds it (a GameObject carrying HouseKeeperInit), runs the frame loop for the
// seconds given on the command line (default 2), sends OnApplicationQuit and exits. Everything in
// between is the game's own code; scenes are not written, so this shows the boot and its services.
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 2f;
		Screen.SetResolution(480, 320, true);
		GameObject boot = new GameObject("HouseKeeperInit");
		boot.AddComponent(typeof(HouseKeeperInit));
		Engine.Run(seconds);
		Engine.SendToAll("OnApplicationQuit", null);
		return 0;
	}
}
