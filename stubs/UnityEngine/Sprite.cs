// Stand-in for Unity's Sprite (UnityEngine): (shell; filled by the rendering and audio stand-ins).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
