// Stand-in for Unity's render loop (not Unity API): each camera culls the renderers by its frustum and sends the render messages; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    internal static partial class Runtime
    {
        /// <summary>Every enabled camera of an active object, lowest depth first.</summary>
        static partial void Render()
        {
            var cameras = SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled);
            foreach (var camera in cameras.OrderBy(c => c.depth).ToList())
            {
                if (camera.isActiveAndEnabled) { RenderCamera(camera); }
            }
        }

        /// <summary>
        /// In Unity's order: OnWillRenderObject on the scripts of each object whose enabled renderer's
        /// bounds meet the camera's frustum, then OnPreRender on the camera's own scripts, with Camera.current set.
        /// </summary>
        internal static void RenderCamera(Camera camera)
        {
            var previous = Camera.current;
            Camera.current = camera;
            var planes = GeometryUtility.CalculateFrustumPlanes(camera);
            var seen = SceneObjects().Where(go => go.activeInHierarchy)
                .Where(go => go.GetComponents<Renderer>().Any(r => r.enabled && GeometryUtility.TestPlanesAABB(planes, r.bounds))).ToList();
            foreach (var go in seen) { SendToScripts(go, "OnWillRenderObject"); }
            SendToScripts(camera.gameObject, "OnPreRender");
            Camera.current = previous;
        }

        static void SendToScripts(GameObject go, string message)
        {
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                if (IsLive(c) && Has(c, message)) { Send(c, message, null, false); }
            }
        }

        /// <summary>The screen, render settings and render target a new player starts with.</summary>
        internal static void ResetRendering()
        {
            Screen.Reset();
            RenderSettings.Reset();
            SystemInfo.graphicsShaderLevel = 50;
            RenderTexture.active = null;
            Camera.current = null;
        }
    }
}
