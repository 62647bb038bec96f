// Stand-in for Unity's Resources: there are no assets here, so Load gives a blank placeholder of the
// asked type named after the path (a Texture2D is 64x64). UnloadUnusedAssets does nothing and is
// done at once.
using System;

namespace UnityEngine
{
	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object asset = type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(64, 64) : (Object)Activator.CreateInstance(type, true);
			asset.name = path.Substring(path.LastIndexOf('/') + 1);
			return asset;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
