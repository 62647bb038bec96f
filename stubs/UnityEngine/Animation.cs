// Placeholder for the animation stand-in (Unity's Animation, AnimationState, AnimationClip, WrapMode,
// ParticleEmitter, TrailRenderer): only enough members for the game to compile, with trivial bodies
// (Play plays nothing and isPlaying stays false). The animation stand-in gives them real behaviour.
using System.Collections;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		public float length;
	}

	public sealed class AnimationState
	{
		public WrapMode wrapMode;
		public float speed = 1f;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		public WrapMode wrapMode;
		public bool isPlaying { get { return false; } }
		public bool Play() { return false; }
		public IEnumerator GetEnumerator() { return new AnimationState[0].GetEnumerator(); }
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission, maxEmission;
		public void ClearParticles() { }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time;
	}
}
