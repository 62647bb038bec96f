// Stand-in for Unity's Random: a seeded generator (Engine.Reset re-seeds it, so runs repeat);
// Range(int, int) excludes max, Range(float, float) and value include both ends, as in Unity.
namespace UnityEngine
{
	public static class Random
	{
		internal const int Seed = 12345;
		static System.Random rng = new System.Random(Seed);

		internal static void Reseed() { rng = new System.Random(Seed); }

		public static float value { get { return rng.Next(0, 0x1000001) / (float)0x1000000; } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max > min ? min + rng.Next(max - min) : min; }
	}
}
