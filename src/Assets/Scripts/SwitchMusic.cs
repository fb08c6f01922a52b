/*
 * Plays SwitchClip once the AudioSource's initial clip has run its length, then removes this
 * component so the switch happens once.
 */
using UnityEngine;

public class SwitchMusic : MonoBehaviour {

	public AudioClip SwitchClip;
	AudioSource _audio;

	void Start () {
		_audio = GetComponent<AudioSource>();
		// The delay is the clip length in scaled seconds, counted from Start.
		Invoke("switchMusic", _audio.clip.length);
	}

	void switchMusic() {
		_audio.clip = SwitchClip;
		_audio.Play();
		Destroy(this);
	}
}
