/*
 * Slides a camera's picture across the screen by a fractional offset: before each render it
 * shrinks the viewport to the part still on screen, then scales and shifts the projection so the
 * picture keeps its full-screen size and is cropped rather than squeezed.
 */
using UnityEngine;

namespace ScriptingLibrary {
    [RequireComponent(typeof(Camera))]
    public class SlideCamera : MonoBehaviour {
#region Variables
        public Vector2 offset;

        private Camera _camera;
        private Camera camera {
            get {
                if (_camera == null) {
                    _camera = GetComponent<Camera>();
                }
                return _camera;
            }
        }
#endregion Variables

#region Unity Functions
        void OnPreRender() {
            Rect viewport = new Rect(0f, 0f, 1f, 1f);
            Vector2 direction = Vector2.one;

            // A negative offset moves the viewport's start inward instead; offset.y -0.25 gives y
            // 0.25 and height 0.75.
            if (offset.y >= 0f) {
                viewport.height = 1f - offset.y;
                direction.y = 1f;
            } else {
                viewport.y = -offset.y;
                viewport.height = 1f + offset.y;
                direction.y = -1f;
            }

            if (offset.x >= 0f) {
                viewport.width = 1f - offset.x;
                direction.x = 1f;
            } else {
                viewport.x = -offset.x;
                viewport.width = 1f + offset.x;
                direction.x = -1f;
            }

            // Keeps the 1/width and 1/height divisions finite when an offset reaches ±1.
            if (Mathf.Approximately(viewport.width, 0f))
                viewport.width = 0.001f;

            if (Mathf.Approximately(viewport.height, 0f))
                viewport.height = 0.001f;

            // The projection is rebuilt from the full rect so the full-screen aspect is used and
            // the previous frame's custom matrix is not compounded.
            camera.rect = new Rect(0f, 0f, 1f, 1f);
            camera.ResetProjectionMatrix();

            Matrix4x4 Original = camera.projectionMatrix;

            camera.rect = viewport;

            // With offset.x 0.5: width 0.5, scale 2, shift -1, so the right half of the full view
            // fills the left half of the screen at normal size.
            Matrix4x4 Custom = Matrix4x4.TRS(
                new Vector3(direction.x * (-1f / viewport.width + 1f), direction.y * (-1f / viewport.height + 1f), 0f),
                Quaternion.identity,
                new Vector3(1f / viewport.width, 1f / viewport.height, 1f)
            );

            camera.projectionMatrix = Custom * Original;
        }
#endregion Unity Functions
    } // SlideCamera
} // ScriptingLibrary
