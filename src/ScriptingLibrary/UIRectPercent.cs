/*
 * Sets a RectTransform's size, a LayoutElement's min and preferred size, or a subclass hook from a
 * single 0–1 Percent mapped between ValueStart and ValueFull. AnimateRect drives Percent to 1 or 0
 * by stepping a time position along RectMovementCurve each frame in a coroutine. It queues
 * completion callbacks, which get true when the end is reached and false when a reversal or
 * ResetState cancels the animation. Awake runs a one-time setup that captures the current size as
 * ValueFull, and in play mode applies StartingPercent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptingLibrary
{
	[ExecuteInEditMode]
	public class UIRectPercent : UIBase
	{
		#region Settings
		[Header("Rect Settings")]
		public RectTransform.Axis TransformAxis;

		[SerializeField, Range(0, 1)]
		private float _Percent = 1;
		public float Percent
		{
			get
			{
				return _Percent;
			}
			set
			{
				_Percent = Mathf.Clamp01(value);
				// Set from outside an animation, the curve position is found again from Percent.
				if (AnimationCoroutine == null)
				{
					_RectMovementCurvePosition = null;
				}

				// Example: ValueStart 0, ValueFull 200 and Percent 0.25 give 50. ValueStart may
				// exceed ValueFull to make the rect shrink as Percent rises.
				float NewSize = ValueStart + _Percent * (ValueFull - ValueStart);
				if (UsedComponent == UsedComponents.RectTransform)
				{
					rectTransform.sizeDelta = TransformAxis == RectTransform.Axis.Horizontal ? new Vector2(NewSize, rectTransform.sizeDelta.y) : new Vector2(rectTransform.sizeDelta.x, NewSize);
				}
				else if(UsedComponent == UsedComponents.LayoutElement)
				{
					if(layoutElement == null)
					{
						// Without a LayoutElement the new value stays in _Percent but nothing is
						// resized.
						return;
					}

					if (TransformAxis == RectTransform.Axis.Horizontal)
					{
						layoutElement.minWidth = NewSize;
						layoutElement.preferredWidth = NewSize;
					}
					else
					{
						layoutElement.minHeight = NewSize;
						layoutElement.preferredHeight = NewSize;
					}
				}
				else if(UsedComponent == UsedComponents.Custom)
				{
					HandlePercentUpdate();
				}
			}
		}

		public float ValueStart;

		public float ValueFull;
		#endregion

		#region Behavior
		[Header("Behavior Settings")]
		public UsedComponents UsedComponent;
		#endregion

		#region Animation
		[Header("Animation Settings")]
		public AnimationCurve RectMovementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		public bool isForward { get; private set; }

		[Range(6, 10)]
		public int ReverseCurveEvaluationAccuracy = 8;

		private float? _RectMovementCurvePosition;
		/// <summary>
		/// Recomputed lazily from Percent after being cleared, so an animation started after an
		/// outside change continues from the matching point on the curve. The setter clamps to the
		/// curve's time range.
		/// </summary>
		protected float RectMovementCurvePosition
		{
			get
			{
				if (!_RectMovementCurvePosition.HasValue)
				{
					_RectMovementCurvePosition = RectMovementCurve.GetTimeFromValue(Percent, ReverseCurveEvaluationAccuracy);
				}
				return _RectMovementCurvePosition.Value;
			}
			set
			{
				_RectMovementCurvePosition = Mathf.Clamp(value, 0, RectMovementCurveEndTime);
			}
		}

		private float? _RectMovementCurveEndTime;
		/// <summary>
		/// Read once and cached, so edits to RectMovementCurve after first use do not change the
		/// end time used.
		/// </summary>
		protected float RectMovementCurveEndTime
		{
			get
			{
				if (!_RectMovementCurveEndTime.HasValue)
				{
					_RectMovementCurveEndTime = RectMovementCurve.GetEndTime();
				}
				return _RectMovementCurveEndTime.Value;
			}
		}

		/// <summary>
		/// Every path that ends or cancels an animation copies and clears this list before
		/// invoking, so a callback can start a new animation without altering the list being
		/// iterated.
		/// </summary>
		List<Action<bool>> OnComplete = new List<Action<bool>>();

		private Coroutine AnimationCoroutine;
		#endregion

		#region Functions

		/// <summary>
		/// Serialized and also reached in edit mode through ExecuteInEditMode, so setup runs once
		/// per component and ValueFull keeps the size the rect had then.
		/// </summary>
		[SerializeField, HideInInspector]
		protected bool hasRunSetup = false;

		private void Awake()
		{
			if (!hasRunSetup)
			{
				RunSetup();
			}

			// Applying the starting percent only in play mode keeps the editor from resizing the
			// rect.
			if (Application.isPlaying)
			{
				Percent = StartingPercent;
			}
		}

		protected virtual void RunSetup()
		{
			if (hasRunSetup)
			{
				return;
			}

			hasRunSetup = true;

			ValueFull = TransformAxis == RectTransform.Axis.Horizontal ? rectTransform.sizeDelta.x : rectTransform.sizeDelta.y;
		}

		#region Starting State
		[SerializeField, Range(0, 1)]
		protected float StartingPercent;
		#endregion

		#endregion

		#region UI State

		/// <summary>
		/// Called after each Percent change when UsedComponent is Custom; empty here for a subclass
		/// to fill.
		/// </summary>
		protected virtual void HandlePercentUpdate()
		{

		}

		public void ResetState()
		{
			if (AnimationCoroutine != null) //Stop animation, if running.
			{
				StopCoroutine(AnimationCoroutine);
				AnimationCoroutine = null;
				var CopyOnComplete = new List<Action<bool>>(OnComplete);
				OnComplete.Clear();
				foreach (var Method in CopyOnComplete)
				{
					Method.Invoke(false);
				}
			}

			// Cleared so the next animation derives its curve position from StartingPercent.
			_RectMovementCurvePosition = null;
			Percent = StartingPercent;
		}

		#endregion

		#region Animation

		public void AnimateRect(bool isForward, Action<bool> OnComplete = null, float? FadeTime = null)
		{
			if (AlreadyComplete(isForward)) //If in the correct direction, we are done.
			{
				if (OnComplete != null)
				{
					OnComplete(true); //We are done!
				}
				return;
			}

			if (AnimationCoroutine != null) //We are currently animating...
			{
				if (SameDirection(isForward)) //But in the same direction...
				{
					if (OnComplete != null)
					{
						this.OnComplete.Add(OnComplete); //... so add the completion method and do nothing further.
					}
					return;
				}
				else //But in the opposite direction...
				{
					StopCoroutine(AnimationCoroutine); //Stop previous animation routine...
					var CopyOnComplete = new List<Action<bool>>(this.OnComplete);
					this.OnComplete.Clear(); //... call previous OnComplete methods with failure, then continue starting new one.
					foreach (var Method in CopyOnComplete)
					{
						Method(false);
					}
				}
			}

			if (OnComplete != null)
			{
				this.OnComplete.Add(OnComplete);
			}
			// Example: a curve ending at time 1 with FadeTime 0.5 gives a multiplier of 0.5. Each
			// frame's delta is then doubled and the full run takes half a second. Without FadeTime
			// the curve's own timing is used.
			float TimeMultiplier = FadeTime.HasValue ? FadeTime.Value / RectMovementCurveEndTime : 1;
			AnimationCoroutine = StartCoroutine(isForward ? DoAnimateForward(TimeMultiplier) : DoAnimateBackward(TimeMultiplier));
		}

		IEnumerator DoAnimateForward(float TimeMultiplier)
		{
			// Set when the coroutine starts and compared by SameDirection. It keeps its value
			// after the animation finishes.
			isForward = true;

			// The loop ends only when the evaluated value reaches about 1, so the curve must give
			// 1 at its end time, and 0 at time 0 for the backward run. The position setter clamps
			// at the ends, so the last frames hold those values.
			while(!Mathf.Approximately(Percent, 1))
			{
				Percent = RectMovementCurve.Evaluate(RectMovementCurvePosition += (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / TimeMultiplier);

				yield return null;
			}

			Percent = 1;
			// Cleared before the callbacks run, so one that calls AnimateRect starts a fresh
			// animation instead of joining this finished one.
			AnimationCoroutine = null;
			var onCompleteCopy = new List<Action<bool>>(OnComplete);
			OnComplete.Clear();

			foreach (var onComplete in onCompleteCopy)
			{
				onComplete.Invoke(true);
			}
		}

		IEnumerator DoAnimateBackward(float TimeMultiplier)
		{
			isForward = false;

			while (!Mathf.Approximately(Percent, 0))
			{
				Percent = RectMovementCurve.Evaluate(RectMovementCurvePosition -= (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / TimeMultiplier);

				yield return null;
			}

			Percent = 0;
			AnimationCoroutine = null;
			var onCompleteCopy = new List<Action<bool>>(OnComplete);
			OnComplete.Clear();

			foreach (var onComplete in onCompleteCopy)
			{
				onComplete.Invoke(true);
			}
		}

		/// <summary>
		/// Parameterless wrappers without a callback or FadeTime, suited to UI events assigned in
		/// the Inspector.
		/// </summary>
		public void uGUIAnimateForward()
		{
			AnimateRect(true);
		}

		public void uGUIAnimateBackward()
		{
			AnimateRect(false);
		}

		private bool AlreadyComplete(bool isForward)
		{
			return (isForward && Mathf.Approximately(Percent, 1)) || (!isForward && Mathf.Approximately(Percent, 0));
		}

		private bool SameDirection(bool isForward)
		{
			return isForward == this.isForward;
		}

		#endregion

		/// <summary>
		/// Selects what the Percent setter writes. Custom writes nothing itself and leaves it to
		/// HandlePercentUpdate.
		/// </summary>
		public enum UsedComponents
		{
			RectTransform,
			LayoutElement,
			Custom
		}
	}
}
