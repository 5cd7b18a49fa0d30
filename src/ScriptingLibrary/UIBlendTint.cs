using UnityEngine;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;

namespace ScriptingLibrary {
	/// <summary>
	/// Awake, the coroutines and the event hookups also run in the editor.
	/// </summary>
	[ExecuteInEditMode()]
	public class UIBlendTint : UIBase {

		#region - Public Editor / Inspector -
		/// <summary>
		/// Component to blend the colors in/out engine.  Colors are blended additively.  Can be toggled between global
		/// blending or fixed-time blends.
		/// </summary>
		public bool isAssignedGlobally = false;

		[SerializeField()]
		private bool _isBlendingWithAnimationCurve = false;
		#endregion

		#region - public properties and accessors -
		public UnityEngine.Color BlendTint1 = new Color(1, 1, 1, 1);
		public UnityEngine.Color BlendTint2 = new Color(0, 0, 0, 1);
		public AnimationCurve BlendPatternCurve = AnimationCurve.EaseInOut(0, 0, 20, 0);

		/// <summary>
		/// Whether or not the UI object is tint blending between tint1 and tint2.  Starts immediately
		/// on scene start or initialization.
		/// </summary>
		public bool isBlendingWithAnimationCurve {
			get {
				return _isBlendingWithAnimationCurve;
			}
			// While a switch is transitioning, the flag is only stored. DoSwitchTintBlend reads it
			// when it finishes and restarts the loop then.
			set {
				if(_isBlendingWithAnimationCurve != value) {
					_isBlendingWithAnimationCurve = value;
					if(!isTransitioning) {
						if(value) {
							// The null check keeps a second loop from starting.
							if(BlendTintCoroutine == null) {
								BlendTintCoroutine = StartCoroutine(DoAutoTintBlend());
							}
						} else {
							if(BlendTintCoroutine != null) {
								StopCoroutine(BlendTintCoroutine);
								BlendTintCoroutine = null;
							}
						}
					}
				}
			}
		}
		#endregion

		#region - Private objects -
		private Coroutine BlendTintCoroutine;
		private float BlendTintValue = 0;
		/// <summary>
		/// Whether or not the tint is transitioning from switching two tints.  This tells it to wait until
		/// the switch is complete before activating the Tint blending again.
		/// </summary>
		private bool isTransitioning = false;
		#endregion

		#region - Unity functions -
		private void Awake() {
			if(graphic == null) {
				Debug.LogError("No Graphic component was present on \"" + name + "\".", gameObject);
				Destroy(this);
				return;
			}
			// Global and curve modes are exclusive. A globally assigned tint only follows
			// GlobalTintEvent and never starts the curve loop.
			if(isAssignedGlobally) {
				Singleton<TintManager>.Instance.GlobalTintEvent += SetTint;
			} else {
				if(isBlendingWithAnimationCurve) {
					BlendTintCoroutine = StartCoroutine(DoAutoTintBlend());
				}
			}
		}

		private void Update() {
		}

		/// <summary>
		/// Mirrors the Awake subscription. Non-global instances were never subscribed.
		/// </summary>
		private void OnDestroy() {
			if(Singleton<TintManager>.isSetup) {
				Singleton<TintManager>.Instance.GlobalTintEvent -= SetTint;
			}
		}
		#endregion

		#region - Actual methods n' stuff -
		/// <summary>
		/// Switch both the blend tints out, position to (0,0) in AnimationCurve, and fade between 1 color to the other.
		/// Fade-to tint1 happens on the given TransitionTime.  There are no blending tints when this happens.
		/// </summary>
		/// <param name="NewBlendTint1"></param>
		/// <param name="NewBlendTint2"></param>
		/// <param name="TransitionTime"></param>
		public void SwitchBlendTints(Color NewBlendTint1, Color NewBlendTint2, float TransitionTime) {
			// Ignored when assigned globally.
			if(!isAssignedGlobally) {
				BlendTint1 = NewBlendTint1;
				BlendTint2 = NewBlendTint2;
				// A zero time sets the colour at once without stopping a running coroutine, so an
				// active curve loop overwrites it on the next frame.
				if(Mathf.Approximately(TransitionTime, 0)) {
					graphic.color = BlendTint1;
				} else {
					// Stops whatever loop or switch is running before the new switch starts.
					if(BlendTintCoroutine != null) {
						StopCoroutine(BlendTintCoroutine);
					}
					BlendTintCoroutine = StartCoroutine(DoSwitchTintBlend(TransitionTime));
				}
			}
		}

		#region - CoRoutines -
		private IEnumerator DoAutoTintBlend() {
			while(isBlendingWithAnimationCurve) {
				// Time keeps accumulating across frames, and Evaluate past the curve's end follows
				// the curve's wrap mode. The default curve has both keys at 0, so it stays on
				// BlendTint1 until the curve is edited.
				BlendTintValue += (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
				Mathf.Clamp(BlendTintValue, 0, BlendPatternCurve.GetEndTime());

				// Color.Lerp clamps t to 0..1, so curve values outside that range hold a tint.
				graphic.color = Color.Lerp(BlendTint1, BlendTint2, BlendPatternCurve.Evaluate(BlendTintValue));
				yield return null;
			}
			// Clears the handle so a later setter call can start a new loop.
			BlendTintCoroutine = null;
		}

		private IEnumerator DoSwitchTintBlend(float TransitionTime) {
			isTransitioning = true;
			float passedTime = 0;
			// Starts from the current colour so the switch has no jump.
			Color tintStart = graphic.color;
			while(passedTime < TransitionTime) {
				passedTime += (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
				// With TransitionTime 2, after 0.5 s the lerp is a quarter of the way to
				// BlendTint1.
				graphic.color = Color.Lerp(tintStart, BlendTint1, Mathf.Clamp01(passedTime / TransitionTime));
				yield return null;
			}
			graphic.color = BlendTint1;
			// Restarts the curve from time 0 for the next loop.
			BlendTintValue = 0;

			isTransitioning = false;
			BlendTintCoroutine = null;
			// Resumes curve blending if it was enabled during the switch.
			if(isBlendingWithAnimationCurve) {
				BlendTintCoroutine = StartCoroutine(DoAutoTintBlend());
			}
		}
		#endregion



		private void SetTint(Color NewTint) {
			graphic.color = NewTint;
		}
		#endregion
	}
}
