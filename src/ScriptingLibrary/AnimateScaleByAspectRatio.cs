/*
 * Animates a target transform's localScale from a start vector to a goal vector, both chosen by
 * the current aspect ratio. Start picks the target and snaps it to the start scale. Activate shows
 * the target once and starts the DoActivate coroutine, which moves either linearly over
 * AnimationTime seconds or along ScaleCurve, then sets the exact goal. The start and goal lookups
 * fall back across ratios when a setting is left at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptingLibrary {
	public class AnimateScaleByAspectRatio : MonoBehaviour, ScriptingLibrary.IActivate {

		#region - Trackers -
		/// <summary>
		/// Set by the first Activate; it stops a second coroutine from being started.
		/// </summary>
		public bool isActive { get; private set; }
		#endregion

		#region - Helper Classes n' things -
		public enum AnimationTypes { FixedTime, AnimationCurve }

		/// <summary>
		/// Per-ratio pair. A zero vector in either field means the value is not set, and the lookup
		/// moves on to another ratio.
		/// </summary>
		[System.Serializable]
		public class ScaleByAspect {
			public Vector3 ScaleStart;
			public Vector3 ScaleGoal;
		}
		#endregion


		#region - Editor -
		public ScaleByAspect Aspect16by9;
		public ScaleByAspect Aspect16by10;
		public ScaleByAspect Aspect5by4;
		public ScaleByAspect Aspect4by3;

		public Transform Target;
		public AnimationTypes AnimationType;
		public float AnimationTime;
		/// <summary>
		/// Used only in AnimationCurve mode. Its time axis is seconds and its value is the fraction
		/// of the way from start to goal.
		/// </summary>
		public AnimationCurve ScaleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		#endregion


		private void Start() {

			if(Target == null) {
				Target = transform;
			}
			// DoActivate reads the current localScale as its start, so setting it here makes an
			// activation after Start begin at the per-ratio start.
			Target.localScale = GetScaleStart(Singleton<AspectRatioManager>.Instance.GetAspectRatio());
			
		}


		public void Activate() {
			// A second call while already active does nothing.
			if(!isActive) {
				Target.gameObject.SetActive(true);
				isActive = true;

				StartCoroutine(DoActivate());
			}
		}

		public void Deactivate() {

		}


		private IEnumerator DoActivate() {
			float timePassed = 0;
			Vector3 start = Target.localScale;
			Vector3 goal = GetScaleGoal(Singleton<AspectRatioManager>.Instance.GetAspectRatio());

			if(AnimationType == AnimationTypes.FixedTime) {
				// A zero or negative duration would divide by zero or skip the loop, so the target
				// jumps straight to goal.
				if(Mathf.Approximately(AnimationTime, 0) || AnimationTime < 0) {
					Debug.LogError("AnimationScale for \"" + name + "\" has either a negative or zero value AnimationTime.", gameObject);
					Target.localScale = goal;
					yield break;
				}

				// Example: start (1,1,1), goal (3,3,3) and AnimationTime 2 give a rate of (1,1,1)
				// per second, so after 0.5 s the scale is (1.5,1.5,1.5).
				Vector3 rate = (goal - start) / AnimationTime;
				while(timePassed < AnimationTime) {
					Target.localScale = start + (rate * timePassed);
					yield return null;
					timePassed += Time.deltaTime;
				}

			} else {
				// The curve's last key time sets the duration; the default EaseInOut(0,0,1,1)
				// lasts 1 second.
				float animationTime = ScaleCurve.GetEndTime();
				if(Mathf.Approximately(animationTime, 0)) {
					Debug.LogError("AnimationScale for \"" + name + "\" has either a negative end time for ScaleCurve.", gameObject);

					Target.localScale = goal;
					yield break;
				}

				Vector3 difference = goal - start;
				while(timePassed < animationTime) {
					// With start (1,1,1), goal (2,2,2) and the default curve, the curve gives 0.5
					// at 0.5 s, so the scale is (1.5,1.5,1.5).
					Target.localScale = start + (ScaleCurve.Evaluate(timePassed) * difference);
					yield return null;
					timePassed += Time.deltaTime;

				}
			}
			// Both loops stop on the last frame before time runs out, so this snaps to the exact
			// goal.
			Target.localScale = goal;

		}

		

		#region - Methods -
		/// <summary>
		/// Follows the chain 5:4, 4:3, 16:10, 16:9 and skips any ratio whose ScaleStart is zero.
		/// 16:9, and any ratio not listed, returns Aspect16by9.ScaleStart even if it is zero.
		/// Example: asking for 5:4 when only 16:10 is set returns the 16:10 value.
		/// </summary>
		private Vector3 GetScaleStart(AspectRatioManager.AspectRatios AspectRatio) {

			if(AspectRatio == AspectRatioManager.AspectRatios.Aspect5by4) {
				return (Aspect5by4.ScaleStart != Vector3.zero ? Aspect5by4.ScaleStart : GetScaleStart(AspectRatioManager.AspectRatios.Aspect4by3));
			} else if(AspectRatio == AspectRatioManager.AspectRatios.Aspect4by3) {
				return (Aspect4by3.ScaleStart != Vector3.zero ? Aspect4by3.ScaleStart : GetScaleStart(AspectRatioManager.AspectRatios.Aspect16by10));
			} else if(AspectRatio == AspectRatioManager.AspectRatios.Aspect16by10) {
				return (Aspect16by10.ScaleStart != Vector3.zero ? Aspect16by10.ScaleStart : GetScaleStart(AspectRatioManager.AspectRatios.Aspect16by9));
			} else {
				return Aspect16by9.ScaleStart;
			}
		}

		/// <summary>
		/// Uses the same chain as GetScaleStart, applied to ScaleGoal.
		/// </summary>
		private Vector3 GetScaleGoal(AspectRatioManager.AspectRatios AspectRatio) {

			if(AspectRatio == AspectRatioManager.AspectRatios.Aspect5by4) {
				return (Aspect5by4.ScaleGoal != Vector3.zero ? Aspect5by4.ScaleGoal : GetScaleGoal(AspectRatioManager.AspectRatios.Aspect4by3));
			} else if(AspectRatio == AspectRatioManager.AspectRatios.Aspect4by3) {
				return (Aspect4by3.ScaleGoal != Vector3.zero ? Aspect4by3.ScaleGoal : GetScaleGoal(AspectRatioManager.AspectRatios.Aspect16by10));
			} else if(AspectRatio == AspectRatioManager.AspectRatios.Aspect16by10) {
				return (Aspect16by10.ScaleGoal != Vector3.zero ? Aspect16by10.ScaleGoal : GetScaleGoal(AspectRatioManager.AspectRatios.Aspect16by9));
			} else {
				return Aspect16by9.ScaleGoal;
			}
		}
		#endregion
	}
}
