// Stand-in for Unity's AudioSource (UnityEngine): plays a clip in game time; what starts playing is printed, nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;
        float startPosition;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>0 is plain 2D sound, 1 is fully placed in 3D.</summary>
        public float spatialBlend { get; set; }
        /// <summary>Held; this stand-in never starts a source by itself.</summary>
        public bool playOnAwake { get; set; } = true;

        float Elapsed { get { return startPosition + Time.time - startTime; } }

        /// <summary>True from Play until the clip's length has passed in game time; a looping clip plays until Stop.</summary>
        public bool isPlaying { get { return playing && clip != null && (loop || Elapsed < clip.length); } }

        /// <summary>The playback position in seconds; set before Play to start part way in.</summary>
        public float time
        {
            get
            {
                if (!playing) { return startPosition; }
                if (!isPlaying) { return 0f; }
                return loop && clip.length > 0f ? Elapsed % clip.length : Elapsed;
            }
            set
            {
                startPosition = value;
                startTime = Time.time;
            }
        }

        /// <summary>Starts the clip from the set time, or from the start when it was already playing.</summary>
        public void Play()
        {
            if (clip == null) { return; }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (playing) { startPosition = 0f; }
            playing = true;
            startTime = Time.time;
            Console.WriteLine("Sound: " + clip.name + " at volume " + volume + (loop ? ", looping" : ""));
        }

        public void Stop()
        {
            playing = false;
            startPosition = 0f;
        }
    }
}
