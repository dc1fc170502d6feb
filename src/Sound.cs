/*
 * Inspector-editable settings for one named sound. AudioManager fills in source at startup and
 * reads the volume, the pitch and their variances each time the sound plays.
 */
using UnityEngine;
using UnityEngine.Audio;

// Saves volume and pitch for each sound
[System.Serializable]
public class Sound
{
    public string name;

    public AudioClip clip;
    public bool loop;
    public AudioMixerGroup mixerGroup;

    [Range(0f, 1f)]
    public float volume = .75f;
    [Range(0f, 1f)]
    public float volumeVariance = .1f;

    [Range(.1f, 3f)]
    public float pitch = 1f;
    [Range( 0f, 1f)]
    public float pitchVariance = .1f;

    [HideInInspector]
    public AudioSource source;
}
