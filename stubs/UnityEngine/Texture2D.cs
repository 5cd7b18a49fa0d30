// Stand-in for Unity's Texture2D (UnityEngine): (shell; filled by the rendering and audio stand-ins).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
