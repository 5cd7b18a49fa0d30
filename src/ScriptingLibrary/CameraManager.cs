/*
 * Drives a full-screen fade by animating a renderer's material alpha from a coroutine, and adds a
 * component that shows a render-texture camera's output on its own material. Each fade request
 * starts DoFade, which enables the fader, puts the alpha at the fade's starting end, steps it each
 * frame through the clamping FadeAlpha setter, then calls the completion callback. The fader
 * material is fetched lazily and dropped whenever ScreenFader changes, so colour always goes to
 * the current renderer. Fades started together run side by side and write the same alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace ScriptingLibrary {
	
	public partial class CameraManager : Singleton<CameraManager> {
		
		#region FADE VARIABLES
		/// <summary>
		/// The default fade times of FadeToBlack and FadeFromBlack.
		/// </summary>
		public const float FADE_TO_BLACK_TIME_DEFAULT = 1.5f;
		public const float FADE_FROM_BLACK_TIME_DEFAULT = 5.0f;
		
		[SerializeField]
		private Camera _MainCamera;
		
		/// <summary>
		/// Current fade level in 0..1, where 1 is the fade-to-black end; written only through
		/// FadeAlpha, so it stays clamped.
		/// </summary>
		private float _FadeAlpha;
		
		[SerializeField]
		private Renderer _ScreenFader;
		private Material _ScreenFaderMaterial;
		#endregion
		
		#region ACCESSORS
		public Camera MainCamera {
			get { return _MainCamera; }
			set { _MainCamera = value; }
		}
		
		/// <summary>
		/// The value is clamped to 0..1, so a fade loop pushing past either end stops exactly at 0
		/// or 1. Without a screen fader only the value is kept, as there is no material to colour.
		/// </summary>
		public float FadeAlpha {
			get { return _FadeAlpha; }
			set {
				_FadeAlpha = Mathf.Clamp01(value);
				if (ScreenFaderMaterial != null)
					ScreenFaderMaterial.color = new Color(1.0f, 1.0f, 1.0f, _FadeAlpha);
			}
		}
		
		public Renderer ScreenFader {
			get { return _ScreenFader; }
			set { 
				if (_ScreenFader != value) {
					_ScreenFader = value;
					_ScreenFaderMaterial = null; // null forces regeneration of the material
				}
			}
		}
		
		public Material ScreenFaderMaterial {
			get {
				if (_ScreenFaderMaterial == null && ScreenFader != null) {
					// Renderer.material hands back this renderer's own material instance, so the
					// alpha changes do not touch the shared asset.
					_ScreenFaderMaterial = ScreenFader.material;
				}
				return _ScreenFaderMaterial; }
		}
		#endregion

		#region INITIALIZATION
		internal override void Initialize() {
			// +++ DO NOTHING +++
		}
		#endregion
		
		#region INTERFACE
		public void FadeToBlack(System.Action FadeComplete, float FadeTime = FADE_TO_BLACK_TIME_DEFAULT) {
			StartCoroutine( DoFade(FadeComplete, FadeTime, true) );
		}
		
		public void FadeFromBlack(System.Action FadeComplete, float FadeTime = FADE_FROM_BLACK_TIME_DEFAULT) {
			StartCoroutine( DoFade(FadeComplete, FadeTime, false) );
		}
		#endregion
		
		#region CO ROUTINES
		private IEnumerator DoFade(System.Action FadeComplete, float FadeTime, bool isFadingToBlack) {
			
			// The Approximately checks let a value within float tolerance of the end count as
			// done.
			Func<float, bool> testComplete = (float val) =>
			                                 isFadingToBlack ? val > 1.0f || Mathf.Approximately(val, 1.0f) :
			                                                   val <= 0.0f || Mathf.Approximately(val, 0.0f);
			if (ScreenFader != null)
				ScreenFader.enabled = true;
			
			FadeAlpha = isFadingToBlack ? 0f : 1f;
			// Example: FadeTime 1.5 at a 0.02 s frame changes the alpha by about 0.0133 per frame
			// and reaches the end after about 75 frames; the yield comes first, so the starting
			// alpha is shown for one frame.
			while ( !testComplete(FadeAlpha) ) {
				yield return null;
				if (isFadingToBlack)
					FadeAlpha += Time.deltaTime * (1f / FadeTime);
				else
					FadeAlpha -= Time.deltaTime * (1f / FadeTime);
			}

			// The callback may be null, and the fader is left enabled at the end alpha.
			if (FadeComplete != null)
				FadeComplete();
		}
		#endregion


		#region PUBLIC_FUNCTIONS
		public Camera GetTopmostCamera() {
			Camera topCamera = null;

			if (topCamera != null) {
				return topCamera;
			}
			return MainCamera;
		} // GetTopmostCamera()
		#endregion
	} // CameraManager

	/// <summary>
	/// Subscribes in Awake to a RenderTextureGenerator and, on each update it raises, puts that
	/// camera's target texture on this object's material as the main texture.
	/// </summary>
	public class MaterialRenderTexture : MonoBehaviour {

		[SerializeField]
		private RenderTextureGenerator RenderTextureCreator;

		private Renderer _renderer;
		/// <summary>
		/// Cached Renderer lookup; new hides the inherited Component.renderer member.
		/// </summary>
		private new Renderer renderer {
			get {
				if (_renderer == null) {
					_renderer = GetComponent<Renderer>();
				}
				return _renderer;
			}
		}

		void Awake() {
			if (RenderTextureCreator == null) {
				Debug.LogWarning("Warning: Render Texture Generator not assigned.  This may be unintended behavior.", gameObject);
			}
			if (RenderTextureCreator != null) {
				RenderTextureCreator.RenderTextureUpdateEvent += UpdateRenderTexture;
			}
		}

		private void UpdateRenderTexture(Camera RenderTextureViewer) {
			// Raised only when the generator's camera has a target texture, per the check in its
			// render loop.
			renderer.material.mainTexture = RenderTextureViewer.targetTexture;
		}
	}
} // namespace ScriptingLibrary
