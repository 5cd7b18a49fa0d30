using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the players that drive a value: Percent moves along a curve toward 1 or 0 over time,
/// and each change is handed to the subclass to apply.
/// </summary>
[ExecuteInEditMode]
public abstract class ValuePlayerObject : MonoBehaviour
{
	#region Settings
	[SerializeField, Range(0, 1)]
	private float _Percent;
	public float Percent
	{
		get { return _Percent; }
		private set
		{
			float PreviousValue = _Percent;
			_Percent = Mathf.Clamp01(value);
			if (_Percent != PreviousValue)
			{
				// The edit-mode path lets a subclass change shared assets instead of instances.
				if (Application.isPlaying)
				{
					HandlePercentUpdate();
				}
				else
				{
					HandlePercentEditorUpdate();
				}
			}
		}
	}

	[Header("Animation Settings")]
	public AnimationCurve PercentCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	/// <summary>
	/// Seconds for a full play from 0 to 1; Play's PlayTime overrides it for one play.
	/// </summary>
	public float PlayTime = .5f;
	public bool isUsingUnscaledTime;
	#endregion

	#region Animation
	/// <summary>
	/// Time along PercentCurve, from 0 to 1; kept apart from Percent so a reversed play turns
	/// back from the same point of the curve.
	/// </summary>
	private float CurvePosition;
	private bool isForward;
	private List<Action<bool>> OnComplete = new List<Action<bool>>();
	private Coroutine PlayCoroutine;

	protected abstract void HandlePercentUpdate();

	protected abstract void HandlePercentEditorUpdate();

	public void Play(bool isForward, Action<bool> OnComplete = null, float? PlayTime = null)
	{
		// Already at the requested end: report success at once.
		if (Mathf.Approximately(Percent, isForward ? 1 : 0) && PlayCoroutine == null)
		{
			if (OnComplete != null)
			{
				OnComplete(true);
			}
			return;
		}

		if (PlayCoroutine != null)
		{
			if (isForward == this.isForward)
			{
				if (OnComplete != null)
				{
					this.OnComplete.Add(OnComplete);
				}
				return;
			}

			// A play in the other direction is stopped and its callbacks told it failed.
			StopCoroutine(PlayCoroutine);
			PlayCoroutine = null;
			Complete(false);
		}

		if (OnComplete != null)
		{
			this.OnComplete.Add(OnComplete);
		}
		this.isForward = isForward;
		PlayCoroutine = StartCoroutine(DoPlay(isForward, PlayTime.HasValue ? PlayTime.Value : this.PlayTime));
	}

	IEnumerator DoPlay(bool isForward, float PlayTime)
	{
		float Target = isForward ? 1 : 0;
		while (CurvePosition != Target)
		{
			// Example: PlayTime 0.5 at 60 fps moves about 0.033 along the curve each frame.
			float Step = (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / PlayTime;
			CurvePosition = Mathf.Clamp01(CurvePosition + (isForward ? Step : -Step));
			Percent = PercentCurve.Evaluate(CurvePosition);
			yield return null;
		}

		Percent = Target;
		// Cleared before the callbacks so one of them can start a new play.
		PlayCoroutine = null;
		Complete(true);
	}

	/// <summary>
	/// Calls and clears the waiting callbacks; a callback may add new ones for the next play.
	/// </summary>
	void Complete(bool isSuccess)
	{
		var CopyOnComplete = new List<Action<bool>>(OnComplete);
		OnComplete.Clear();
		foreach (var Method in CopyOnComplete)
		{
			Method(isSuccess);
		}
	}
	#endregion
}
