// Stand-in for the Cardboard SDK's CardboardAudioSource: audio is not rebuilt; a sound started is printed (clip and volume).
using System;
using System.Globalization;
using UnityEngine;

public class CardboardAudioSource : MonoBehaviour
{
    public AudioClip clip;
    public float volume = 1f;
    public bool loop;
    public bool playOnAwake = true;

    void Awake()
    {
        if (playOnAwake) { Play(); }
    }

    public void Play()
    {
        if (clip == null) { return; }
        Console.WriteLine("Sound: " + clip.name + " at volume " + volume.ToString("0.##", CultureInfo.InvariantCulture));
    }
}
