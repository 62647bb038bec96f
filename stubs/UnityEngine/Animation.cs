// Stand-in for Unity's Animation, AnimationClip, AnimationState and WrapMode, and the inert effects
// ParticleEmitter, TrailRenderer and Halo. An Animation plays its one clip (`clip`; a clip's `length`
// is a plain field here, set as the imported clip would have it): Play() starts it and isPlaying is
// true until length / speed seconds of scaled time have passed, or for good when the animation or its
// state wraps (Loop, PingPong, ClampForever). Nothing is animated: no curves, no
// transforms moved. Enumerating an Animation gives its clip's state. The effects only keep their
// values (no particles, trails or halos are made).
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
		public AnimationClip clip;
		public WrapMode wrapMode;
		[System.NonSerialized] readonly AnimationState state = new AnimationState();
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float started;

		public bool isPlaying
		{
			get
			{
				if (playing && !Wraps(wrapMode) && !Wraps(state.wrapMode) && state.speed != 0f
					&& Time.time - started >= clip.length / Mathf.Abs(state.speed))
					playing = false;
				return playing;
			}
		}

		static bool Wraps(WrapMode m) { return m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever; }

		public bool Play()
		{
			if (clip == null)
				return false;
			playing = true;
			started = Time.time;
			return true;
		}

		public IEnumerator GetEnumerator() { return (clip == null ? new AnimationState[0] : new[] { state }).GetEnumerator(); }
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

	// Unity's halo component, found by the name "Halo" (GetComponent("Halo")).
	public sealed class Halo : Behaviour { }
}
