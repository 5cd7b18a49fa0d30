// Stand-in for Unity's AudioClip (UnityEngine): (shell; filled by the rendering and audio stand-ins).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
