// Stand-in for Unity's audio: AudioListener.volume, AudioSource and AudioClip. Inert: no sound is
// played; an AudioSource stores its clip, volume, loop and playing state (Play sets it, Stop and
// Pause clear it) so the game can read them back.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length;
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[System.NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
