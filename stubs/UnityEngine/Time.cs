// Stand-in for Unity's Time: the clocks that Engine.Frame advances. Scaled time (time, deltaTime,
// FixedUpdate steps) stops at timeScale 0; realtimeSinceStartup always runs. Inside FixedUpdate,
// time and deltaTime are the fixed step's, as in Unity.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, fixedNow, realNow;
		internal static float frameDelta, fixedDelta = 0.02f, scale = 1f;
		internal static bool inFixedStep;
		internal static int frames;

		internal static void Reset()
		{
			now = fixedNow = realNow = 0;
			frameDelta = 0f;
			fixedDelta = 0.02f;
			scale = 1f;
			inFixedStep = false;
			frames = 0;
		}

		// Scaled-time deadlines, with a little slack for the sums of frame times.
		internal static bool Reached(double t) { return now >= t - 1e-6; }

		public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }
		public static float deltaTime { get { return inFixedStep ? fixedDelta : frameDelta; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static int frameCount { get { return frames; } }
	}
}
