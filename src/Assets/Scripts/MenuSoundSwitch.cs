/*
 * Lets the intro sound play on the first menu load in the process, and switches straight to the
 * music on every later load.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MenuSoundSwitch : MonoBehaviour
{
	public static bool Init;
	public AudioSource Music;
	private AudioSource introSound;

    // Use this for initialization
    void Start()
    {
		introSound = GetComponent<AudioSource> ();
		if (!Init) {
			Init = true;
		} else {
			SwitchSound ();
		}

    }
	

	public void SwitchSound()
    {
        introSound.Stop();
		Music.Play();
	}
}
