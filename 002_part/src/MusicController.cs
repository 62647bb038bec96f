using UnityEngine;

/**************************************
Class: MusicController
Edit date: 2011-11-17
Description:
	Controls background music
***************************************/
public class MusicController : MonoBehaviour {

	private const float VOLUME_FADE_SPEED = 1.0f;
	private const bool FADE_IN = true;

	private static MusicController musicControllerInstance = null;

	private AudioClip currentClip = null; //The audio clip that's currently playing
	private AudioClip nextClip = null; //If null, don't swap. Otherwise, this will be the clip that's played at the swap point
	private AudioSource audioSource = null;
	public bool isOtherAudioPlaying = false;
	/// <summary>
	/// The game's music is stopped while other audio plays. This is checked at startup and on
	/// resume.
	/// </summary>
	private void updateIsOtherAudioPlaying() {
		isOtherAudioPlaying = Utility.isOtherAudioPlaying();
		if(isOtherAudioPlaying) {
			audioSource.Stop();
		} else {
			audioSource.Play();
		}
	}

	public virtual void Awake() {
		
		if(musicControllerInstance == null)
		{
			this.audioSource = this.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			this.audioSource.loop = true;
			musicControllerInstance = this;

			updateIsOtherAudioPlaying();
		}
		else
		{
			Debug.LogError("Duplicate instance of singleton MusicController.");
		}
	}
	
	/// <summary>
	/// The first clip plays at once. A different clip is queued for a crossfade in Update. The same
	/// clip is ignored.
	/// </summary>
	private void _setMusic(AudioClip audioClip) {
		if (currentClip == null) {
			currentClip = audioClip;
			audioSource.clip = currentClip;
			if(isOtherAudioPlaying) {
				//Otherwise, app is interrupted by io.play
			}
			else {
				audioSource.Play();
			}
		}
		else if (audioClip != currentClip) {
			nextClip = audioClip;
		}
	}
	
	public static void setMusic(AudioClip audioClip) {
		if (musicControllerInstance != null) {
			musicControllerInstance._setMusic(audioClip);
		}
	}

	/// <summary>
	/// Fades out at one volume unit per second, so a full fade takes one second. At zero the clip
	/// is swapped and restarts silent. With no clip queued, the volume rises back toward 1.
	/// </summary>
	public virtual void Update() {
		bool faderDirection = FADE_IN;
		float volume = audioSource.volume;

		if(nextClip != null) {
			if(volume >= 0.0f) {
				volume = Mathf.Clamp01(volume - (VOLUME_FADE_SPEED * Time.deltaTime));
				//Change clip when volume reaches 0
				if(volume == 0.0f) {
					currentClip = nextClip;
					nextClip = null;
					audioSource.clip = currentClip;
					audioSource.volume = (faderDirection == FADE_IN) ? 0.0f : 1.0f;
					if(isOtherAudioPlaying) {
						//Otherwise, app is interrupted by io.play
					}
					else {
						audioSource.Play();
					}
				}
				else {
					audioSource.volume = volume;
				}
			}
		}
		else if(volume < 1.0f) {
			volume = Mathf.Clamp01(volume + (VOLUME_FADE_SPEED * Time.deltaTime));
			audioSource.volume = volume;
		}
	}

	public virtual void OnApplicationPause(bool pause) {
		if (!pause) {
			updateIsOtherAudioPlaying();
		}
	}
}
