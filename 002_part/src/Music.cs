/*
 * Passes its clip to MusicController in Awake; setMusic ignores it if no controller instance
 * exists yet.
 */
using UnityEngine;

public class Music : MonoBehaviour {
		
	public AudioClip musicClip = null;
	
	public virtual void Awake() {
		MusicController.setMusic(musicClip);
	}
}
