// Stand-in for Unity's legacy Animation, AnimationClip and WrapMode (UnityEngine): clips are found by name; no pose is animated.
namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        /// <summary>The default clip, and the one clip this stand-in knows by name.</summary>
        public AnimationClip clip { get; set; }

        /// <summary>Plays the clip of that name; false, with Unity's error, when there is none.</summary>
        public bool Play(string animation)
        {
            if (clip != null && clip.name == animation) { return true; }
            Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
            return false;
        }

        /// <summary>Would send the clip of that name back to its first frame.</summary>
        public void Rewind(string animation) { }
    }
}
