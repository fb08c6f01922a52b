// Plays the game's named sound clips and switches the mixer's low pass
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip[] Clips;
    public AudioSource Source;
    public AudioMixer Mixer;

    void Awake()
    {
        Instance = this;
    }

    public void Play(string name)
    {
        // A linear search by clip name plays only the first match. An unknown name plays nothing.
        for (int i = 0; i < Clips.Length; i++)
        {
            if (Clips[i].name == name)
            {
                Source.PlayOneShot(Clips[i]);
                return;
            }
        }
    }

    public void SetLowPass(bool value)
    {
        // On sets the cutoff to 800 Hz and off sets 22000 Hz. The mixer must expose a parameter
        // named "LowPassCutoff".
        Mixer.SetFloat("LowPassCutoff", value ? 800f : 22000f);
    }
}
