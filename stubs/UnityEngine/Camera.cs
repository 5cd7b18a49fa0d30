// Stand-in for Unity's Camera (UnityEngine): main and current camera, viewport, depth, projection and target; the picture itself is not drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        Matrix4x4? customProjection;

        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float depth { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The camera rendering right now, during the render pass or a Render call; null otherwise.</summary>
        public static Camera current { get; internal set; }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                return Runtime.SceneObjects().Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
                    .SelectMany(go => go.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
            }
        }

        /// <summary>Width over height of the part of the screen or target texture that the viewport covers.</summary>
        public float aspect { get { return TargetWidth * rect.width / (TargetHeight * rect.height); } }

        float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>The perspective from fieldOfView, aspect and the clip planes, until a script sets its own.</summary>
        public Matrix4x4 projectionMatrix
        {
            get { return customProjection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { customProjection = value; }
        }

        public void ResetProjectionMatrix() { customProjection = null; }

        /// <summary>World to camera space, which looks down -z as OpenGL does.</summary>
        internal Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var flip = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f));
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        /// <summary>Pixels from the bottom left of the screen or target; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var view = worldToCameraMatrix.MultiplyPoint3x4(position);
            var clip = projectionMatrix.MultiplyPoint(view);
            var r = rect;
            return new Vector3((r.x + (clip.x + 1f) * 0.5f * r.width) * TargetWidth, (r.y + (clip.y + 1f) * 0.5f * r.height) * TargetHeight, -view.z);
        }

        /// <summary>Renders this camera now, even when it is disabled: its OnWillRenderObject and OnPreRender messages are sent.</summary>
        public void Render() { Runtime.RenderCamera(this); }
    }

    public static partial class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
        }
    }
}
