/*
 * Renders a camera into its own render texture on a per-frame coroutine, notifies subscribers
 * after each render, and serves queued one-off renders read back into Texture2D images of a
 * requested size. Awake creates the texture and starts the loop if isRendering is set; switching
 * isRendering off lets the loop end and clear its handle, and switching it on restarts the loop.
 * Each pass runs at end of frame: it first renders every queued request into a temporary texture,
 * then restores the main target, renders it and raises RenderTextureUpdateEvent.
 */
using UnityEngine;
using System.Collections;

namespace ScriptingLibrary {
    [RequireComponent(typeof(Camera))]
    public class RenderTextureGenerator : MonoBehaviour {
#region Variables
        // Events
        public delegate void RenderTextureUpdateHandler(Camera RenderTextureViewer);
        public event RenderTextureUpdateHandler RenderTextureUpdateEvent {
            add {
                // A handler already in the invocation list is ignored, so subscribing twice still
                // calls it once per update.
                if (RenderTextureUpdateCaller == null || !System.Linq.Enumerable.Contains(RenderTextureUpdateCaller.GetInvocationList(), value))
                    RenderTextureUpdateCaller += value;
            }

            remove {
                RenderTextureUpdateCaller -= value;
            }
        }
        private RenderTextureUpdateHandler RenderTextureUpdateCaller;

        public event CommonDelegates.Texture2DHandler ReceiveRenderedTextureEvent {
            add {
                if (ReceiveRenderedTextureCaller == null || !System.Linq.Enumerable.Contains(ReceiveRenderedTextureCaller.GetInvocationList(), value))
                    ReceiveRenderedTextureCaller += value;
            }

            remove {
                ReceiveRenderedTextureCaller -= value;
            }
        }
        private CommonDelegates.Texture2DHandler ReceiveRenderedTextureCaller;

        // Data
        [System.Serializable]
        public class IntVector2 {
            public int x, y;
            public IntVector2(int x, int y) {
                this.x = x;
                this.y = y;
            }
        }
        /// <summary>
        /// Read only in Awake; changing it later does not resize the texture.
        /// </summary>
        public IntVector2 RenderResolution = new IntVector2(128, 128);

        // Objects
        public bool isCameraEnabled;
        private RenderTexture RenderedTexture;
        private Coroutine UpdateRenderTextureCoroutine;

        // Primitives
        [SerializeField]
        private bool _isRendering = true;
        public bool isRendering {
            get { return _isRendering; }
            set {
                if (_isRendering != value) {
                    _isRendering = value;
                    // Detaching the texture makes the loop's targetTexture check skip all
                    // rendering until it is reattached.
                    camera.targetTexture = value ? RenderedTexture : null;
                    // A loop that has not yet seen isRendering go false is reused, so toggling off
                    // and on within a frame does not start a second one.
                    if (UpdateRenderTextureCoroutine == null) {
                        UpdateRenderTextureCoroutine = StartCoroutine(DoUpdateRenderTexture());
                    }
                }
            }
        }

        /// <summary>
        /// One queued readback: size and depth of the temporary texture, the receiver, and an
        /// optional completion hook that replaces direct delivery.
        /// </summary>
        protected class CustomRenderTexture {
            public System.Action<Texture2D> ReceiveTexture;
            public System.Action CoroutineComplete;
            public int Width, Height, Depth;
            public Texture2D RenderedTexture;

            public CustomRenderTexture(System.Action<Texture2D> ReceiveTexture, System.Action CoroutineComplete, int Width, int Height, int Depth) {
                this.ReceiveTexture = ReceiveTexture;
                this.CoroutineComplete = CoroutineComplete;
                this.Width = Width;
                this.Height = Height;
                this.Depth = Depth;
            }
        }
        private System.Collections.Generic.List<CustomRenderTexture> CustomRenderTextures = new System.Collections.Generic.List<CustomRenderTexture>();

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
        void Awake() {
            RenderedTexture = new RenderTexture(RenderResolution.x, RenderResolution.y, 16);
            camera.targetTexture = RenderedTexture;
            // With isCameraEnabled false the camera does not render by itself; the loop's
            // camera.Render calls still draw it.
            camera.enabled = isCameraEnabled;

            if (isRendering) {
                UpdateRenderTextureCoroutine = StartCoroutine(DoUpdateRenderTexture());
            }
        }
#endregion Unity Functions

#region Control Flow
        private IEnumerator DoUpdateRenderTexture() {
            while (isRendering) {
                yield return new WaitForEndOfFrame();
                if (camera.targetTexture != null) {
                    // Saved so RenderTexture.active can be restored after the readbacks and the
                    // main render.
                    RenderTexture currentRT = RenderTexture.active;

                    if (CustomRenderTextures.Count > 0) {
                        RenderTexture cameraCurrentTarget = camera.targetTexture;
                        // Walked by index, as a request may be queued while this loop waits below;
                        // it is served in the same pass.
                        for (int i = 0; i < CustomRenderTextures.Count; i++) {
                            CustomRenderTexture render = CustomRenderTextures[i];
                            RenderTexture newRender = new RenderTexture(render.Width, render.Height, render.Depth);
                            camera.targetTexture = newRender;

                            // Each request costs a frame, so three queued requests hold back the
                            // main render and update event by three frames.
                            yield return null;

                            render.RenderedTexture = new Texture2D(render.Width, render.Height);
                            camera.Render();
                            // ReadPixels copies from RenderTexture.active, so the temporary target
                            // must be active first.
                            RenderTexture.active = camera.targetTexture;
                            render.RenderedTexture.ReadPixels(new Rect(0.0f, 0.0f, render.Width, render.Height), 0, 0);
                            render.RenderedTexture.Apply();
                            
                            // Requests from DoGetOneoffRender carry a completion hook and receive
                            // their texture there; direct requests get it here.
                            if (render.CoroutineComplete != null) {
                                render.CoroutineComplete();
                            } else {
                                render.ReceiveTexture(render.RenderedTexture);
                            }

                            // Only the temporary render texture is destroyed; the Texture2D passes
                            // to the receiver.
                            Destroy(newRender);
                        }
                        // Clearing after the loop drops every served request, including those
                        // added during its waits.
                        CustomRenderTextures.Clear();
                        camera.targetTexture = cameraCurrentTarget;
                    }

                    RenderTexture.active = camera.targetTexture;
                    camera.Render();
                    RenderTexture.active = currentRT;

                    if (RenderTextureUpdateCaller != null) {
                        RenderTextureUpdateCaller(camera);
                    }
                }
            }
            // Cleared once the loop ends so the isRendering setter can start a new one.
            UpdateRenderTextureCoroutine = null;
        }
#endregion Control Flow

#region Utility
        /// <summary>
        /// Depth 0 gives the temporary texture no depth buffer. While rendering, the request joins
        /// the next pass; otherwise DoGetOneoffRender switches rendering on for it.
        /// </summary>
        public void GetOneoffRender(System.Action<Texture2D> ReceiveTexture, int Width, int Height, int Depth = 0) {
            CustomRenderTexture renderTexture = new CustomRenderTexture(ReceiveTexture, null, Width, Height, Depth);
            if (!isRendering) {
                StartCoroutine(DoGetOneoffRender(renderTexture)); 
            } else {
                CustomRenderTextures.Add(renderTexture);
            }
        }

        private IEnumerator DoGetOneoffRender(CustomRenderTexture CustomRender) {
            isRendering = true;
            bool isComplete = false;
            CustomRender.CoroutineComplete = delegate { isComplete = true; };
            CustomRenderTextures.Add(CustomRender);

            // Polls the flag that the loop's call to the completion hook sets after readback.
            while (!isComplete) {
                yield return null;
            }

            CustomRender.ReceiveTexture(CustomRender.RenderedTexture);

            isRendering = false;
        }
#endregion Utility
    } // RenderTextureGenerator
} // ScriptingLibrary
