// Stand-in for Unity's Material (UnityEngine): (shell; filled by the rendering and audio stand-ins).
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
