// Stand-in for Unity's Renderer (UnityEngine): (shell; filled by the rendering and audio stand-ins).
namespace UnityEngine
{
    public class Renderer : Component
    {
    }
}
