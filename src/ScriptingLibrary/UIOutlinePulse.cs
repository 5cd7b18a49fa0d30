/*
 * Animates the Outline component on the same object (adding one if missing), pulsing its effect
 * distance along two curves and its color between two colors. SetPulse is the entry point. It
 * stops any tracked coroutine, then runs one of three routines: a fade-in that chains into the
 * pulse loop, a fade-out, or the pulse loop directly when neither "off" flag is set. Awake records
 * the outline's original distance, applies the hidden idle state, and starts pulsing if the
 * serialized flag is already on. Only one coroutine at a time is tracked, through PulseCoroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ScriptingLibrary
{
	public class UIOutlinePulse : UIBase
	{
		#region Fields and Autoproperties

		[Space(10)]
		public bool isPulsingDistance = true;
		/// <summary>
		/// Sampled by elapsed pulse time. The default rises from 0 to 3 over 2 seconds, so one
		/// second in the X distance is 1.5. Past time 2 the result depends on the curve's wrap
		/// mode.
		/// </summary>
		public AnimationCurve DistanceXCurve = AnimationCurve.EaseInOut(0, 0f, 2, 3);
		public AnimationCurve DistanceYCurve = AnimationCurve.EaseInOut(0, 0f, 2, 2);
		[Space(10)]
		public bool isPulsingColor;
		public Color PulseColor1 = Color.white;
		public Color PulseColor2 = Color.cyan;
		public AnimationCurve ColorCurve = AnimationCurve.EaseInOut(0, 0f, 2, 1);
		[Space(10)]
		public bool isOffDistanceMin;
		public bool isOffTransparent = true;
		public float TransitionTime = 1f;

		/// <summary>
		/// The getter retries GetComponent while the cache is null, so the Outline that Awake adds
		/// is picked up on the next access.
		/// </summary>
		private Outline _Outliner;
		public Outline Outliner
		{
			get
			{
				if (_Outliner == null)
				{
					_Outliner = GetComponent<Outline>();
				}
				return _Outliner;
			}
		}

		[SerializeField]
		private bool _isPulsing;
		public bool isPulsing
		{
			get
			{
				return _isPulsing;
			}
			private set
			{
				this._isPulsing = value;
			}
		}

		public bool hasTransitions
		{
			get
			{
				return isOffDistanceMin || isOffTransparent;
			}
		}

		private Coroutine PulseCoroutine;

		/// <summary>
		/// Reset to 0 only after a fade-in, so a pulse started directly carries on from where the
		/// previous one stopped.
		/// </summary>
		private float DistanceXCurvePosition;
		private float DistanceYCurvePosition;
		private float ColorCurvePosition;

		/// <summary>
		/// Captured in Awake before the idle state zeroes the distance, and used as the transition
		/// goal when distance is not pulsing or not minimized.
		/// </summary>
		private Vector2 EffectDistanceDefault;
		#endregion

		#region Functions

		private void Awake()
		{
			if (Outliner == null)
			{
				gameObject.AddComponent<Outline>();
			}

			EffectDistanceDefault = Outliner.effectDistance;

			if (isOffDistanceMin)
			{
				Outliner.effectDistance = Vector2.zero;
			}

			if (isOffTransparent)
			{
				Outliner.effectColor = new Color(Outliner.effectColor.r, Outliner.effectColor.g, Outliner.effectColor.b, 0);
			}

			if (isPulsing)
			{
				SetPulse(true);
			}
		}

		public void SetPulse(bool isPulsing)
		{
			// Skips only when the state already matches and a coroutine is running. With no
			// coroutine, as in Awake with the serialized flag on, it goes on and starts one.
			if (isPulsing == this.isPulsing && PulseCoroutine != null)
			{
				return;
			}

			this.isPulsing = isPulsing;
		
			if (PulseCoroutine != null)
			{
				StopCoroutine(PulseCoroutine);
				PulseCoroutine = null;
			}

			// With transitions, turning off fades out. Without them, turning off only stops the
			// loop and leaves the outline as it last was.
			if (hasTransitions)
			{
				PulseCoroutine = StartCoroutine(isPulsing ? DoTransitionIn() : DoTransitionOut());
			}
			else if (isPulsing)
			{
				PulseCoroutine = StartCoroutine(DoPulse());
			}
		}

		IEnumerator DoTransitionIn()
		{
			float transitionPercent = 0;
			Vector2 distanceStart = Outliner.effectDistance;
			// Targets the curves' first samples, so the pulse loop, whose positions are reset to 0
			// below, starts from the same values.
			Vector2 distanceGoal = isPulsingDistance ? new Vector2(DistanceXCurve.Evaluate(0), DistanceYCurve.Evaluate(0)) : EffectDistanceDefault;
			Color colorStart = Outliner.effectColor;
			// Colour only moves toward this goal when isOffTransparent is set.
			Color colorGoal = isPulsingColor ? PulseColor1 : new Color(colorStart.r, colorStart.g, colorStart.b, 1);

			while (true)
			{
				// TransitionTime is the duration in seconds. With 0 the step is infinite, so the
				// loop breaks at once and the goal is applied directly.
				transitionPercent += (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / TransitionTime;

				if (transitionPercent > 1)
				{
					break;
				}

				Outliner.effectDistance = Vector2.Lerp(distanceStart, distanceGoal, transitionPercent);
				if (isOffTransparent)
				{
					Outliner.effectColor = Color.Lerp(colorStart, colorGoal, transitionPercent);
				}

				yield return null;
			}

			Outliner.effectDistance = distanceGoal;
			if (isOffTransparent)
			{
				Outliner.effectColor = colorGoal;
			}

			DistanceXCurvePosition = 0;
			DistanceYCurvePosition = 0;
			ColorCurvePosition = 0;

			// Stored so a later SetPulse can stop the pulse that follows the fade-in.
			PulseCoroutine = StartCoroutine(DoPulse());
		}

		IEnumerator DoTransitionOut()
		{
			float transitionPercent = 0;
			Vector2 distanceStart = Outliner.effectDistance;
			Vector2 distanceGoal = isOffDistanceMin ? Vector2.zero : EffectDistanceDefault;
			Color colorStart = Outliner.effectColor;
			Color colorGoal = new Color(colorStart.r, colorStart.g, colorStart.b, 0);

			while (true)
			{
				transitionPercent += (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / TransitionTime;

				if (transitionPercent > 1)
				{
					break;
				}

				Outliner.effectDistance = Vector2.Lerp(distanceStart, distanceGoal, transitionPercent);
				if (isOffTransparent)
				{
					Outliner.effectColor = Color.Lerp(colorStart, colorGoal, transitionPercent);
				}

				yield return null;
			}

			Outliner.effectDistance = distanceGoal;
			if (isOffTransparent)
			{
				Outliner.effectColor = colorGoal;
			}

			PulseCoroutine = null;
		}

		IEnumerator DoPulse()
		{
			// Re-checked every frame, so clearing isPulsing ends the loop on the next frame.
			while (isPulsing)
			{
				if (isPulsingDistance)
				{
					DistanceXCurvePosition += isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
					DistanceYCurvePosition += isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
					Outliner.effectDistance = new Vector2(DistanceXCurve.Evaluate(DistanceXCurvePosition), DistanceYCurve.Evaluate(DistanceYCurvePosition));
				}

				if (isPulsingColor)
				{
					ColorCurvePosition += isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
					Outliner.effectColor = Color.Lerp(PulseColor1, PulseColor2, ColorCurve.Evaluate(ColorCurvePosition));
				}

				yield return null;
			}

			PulseCoroutine = null;
		}

		#endregion
	}
}
