/*
 * Drives a material's _Blend float from an animation curve on a looping timer: Awake starts the
 * timer at a random point within the curve's length, and each Update adds frame time, wraps it,
 * evaluates the curve, clamps the result to 0..1 and sets it on the renderer's material.
 */
using UnityEngine;

namespace ScriptingLibrary {
	/// <summary>
	/// Quick little script for shader display.
	/// </summary>
	public class BlendAnimate : MonoBehaviour {
		public AnimationCurve GlowPatternCurve = AnimationCurve.EaseInOut(0f, 0f, 20f, 1f);
		float? _GlowPatternEndTime = null;
		float GlowPatternEndTime {
			get {
				if (!_GlowPatternEndTime.HasValue) {
					_GlowPatternEndTime = GlowPatternCurve.GetEndTime();
				} //if
				return _GlowPatternEndTime.Value;
			} //get
		} // GlowPatternEndTime

		float _CurrentBlendTime = 0f;
		float CurrentBlendTime {
			get { return _CurrentBlendTime; }
			// Modulo keeps the time inside the curve's length: with an end time of 20, a value of
			// 20.5 becomes 0.5.
			set { _CurrentBlendTime = value % GlowPatternEndTime; }
		} // CurrentBlendTime

		float _CurrentBlendValue = 0f;
		float CurrentBlendValue {
			get { return _CurrentBlendValue; }
			set { _CurrentBlendValue = Mathf.Clamp01(value); }
		} // CurrentBlendValue

		Renderer _renderer = null;
		Renderer renderer {
			get {
				if (_renderer == null) {
					_renderer = GetComponent<Renderer>();
				} //if
				return _renderer;
			} //get
		} // renderer

		void Awake() {
			CurrentBlendTime = Random.Range(0f, GlowPatternEndTime);
		} // Awake

		void Update () {
			CurrentBlendTime += Time.deltaTime;
			CurrentBlendValue = GlowPatternCurve.Evaluate(CurrentBlendTime);
			renderer.material.SetFloat("_Blend", CurrentBlendValue);
		} // Update
	} // BlendAnimate
} // ScriptingLibrary
