// Stand-in for Unity's Camera (UnityEngine): (shell; filled by the rendering and audio stand-ins).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
