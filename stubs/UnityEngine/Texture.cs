// Stand-in for Unity's Texture (UnityEngine): (shell; filled by the rendering and audio stand-ins).
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
