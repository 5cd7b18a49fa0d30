// Stand-in for Unity's AudioClip (UnityEngine): a named sound of a known length; no samples are kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length { get; private set; }

        /// <summary>A clip of lengthSamples samples per channel at frequency samples a second.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }
}
