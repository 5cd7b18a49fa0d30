// Stand-in for Unity's Shader (UnityEngine): (shell; filled by the rendering and audio stand-ins).
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
