using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ScriptingLibrary
{
	/// <summary>
	/// The CanvasGroup is required because every fade reads and writes canvasGroup.alpha.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class UIFadeGroup : UIBase
	{
		public delegate void AlphaChangeHandler(object Caller, float Alpha, float Percent, FadeStates FadeState);
		public enum FadeStates { Off, On, FadingIn, FadingOut };

		public const float FADE_IN_TIME_DEFAULT = 0.5f;
		public const float FADE_OUT_TIME_DEFAULT = 0.25f;

		private AlphaChangeHandler AlphaChangeCaller;					//Used in AlphaChangeEvent
		public event AlphaChangeHandler AlphaChangeEvent {
			add {
				// Duplicate subscriptions are ignored, so one handler added twice is still called
				// once per change.
				if (AlphaChangeCaller == null || !AlphaChangeCaller.GetInvocationList().Contains(value)) {
					AlphaChangeCaller += value;
				}
			}
			remove {
				AlphaChangeCaller -= value;
			}
		}

		[HeaderAttribute("Fade Settings")]
		[SerializeField]	protected bool StartVisible;				//When turned on this is the state the ScreenPanel will start in.
		[HeaderAttribute("Fade Times")]
		[Range(0,10)]		public float FadeInTime = FADE_IN_TIME_DEFAULT;			//The total time it will take the ScreenPanel to fade in from 0 to 1.
		[Range(0,10)]		public float FadeOutTime = FADE_OUT_TIME_DEFAULT;		//The total to to fade out from 1 to 0.
		public				AnimationCurve FadeCurve;					//This handles the rate at which the fade gets faster or slower
		[HeaderAttribute("Fade Alphas")]
		[Range(0,1)]		public float FadeOutValue;					//The Percent alpha is when the screen is "Off"
		[Range(0,1)]		public float FadeInValue = 1;				//The Percent alpha is when the screen is "On" NOT Fading
		
		
		protected List<Action<bool>> OnComplete = new List<Action<bool>>();
		protected Coroutine CoroutineInstance;

		private bool hasSetup;

		
		#region Getters/Setters
			//Is the fade alpha above the hidden alpha?
			public bool isVisible{ get{return (canvasGroup.alpha) > FadeOutValue;}}
			//Is the screen fading in or fully on?
			public bool isIn{ get {return FadeState == FadeStates.FadingIn || FadeState == FadeStates.On;}}
			//Returns the current FadeState the ScreenPanel is in see declared enum for information
			public FadeStates FadeState { get; protected set; }
			//The percent in which the screen is currently fading from. FadeOutValue to FadeInValue.
			public float FadePercent { get{return Mathf.InverseLerp(FadeOutValue, FadeInValue, canvasGroup.alpha);}}
			//Is the object supposed to start visible?
			public bool isStartingVisible { get{return StartVisible;}}
		#endregion

		//Ensure the fade is properly set up when the component wakes, unless it was already set up
		private void Awake (){
			if(!hasSetup){
				SetVisibleInstant (StartVisible);
			}
		}

		//Resets the screenpanel to how it was when loaded.
		public virtual void ResetState(){
			SetVisibleInstant(StartVisible);
		}

		//Immediately sets the ui fading to the passed in value (true for on false for off)
		public virtual void SetVisibleInstant(bool isVisible, bool isSettingActive = false){
			// Marking setup here stops Awake from overriding a state set before the component
			// wakes.
			hasSetup = true;
			if(CoroutineInstance != null){
				StopCoroutine(CoroutineInstance);
				CoroutineInstance = null;
				// Pending callbacks get true only if the interrupted fade was already heading
				// toward the new state, otherwise false.
				foreach(Action<bool> action in OnComplete){
					action(SameDirection(isVisible));
				}
				OnComplete.Clear();
			}

			canvasGroup.alpha = ((isVisible)? FadeInValue : FadeOutValue);

			FadeState = (isVisible? FadeStates.On : FadeStates.Off);
			BroadcastAlphaChange();

			if(isSettingActive) {gameObject.SetActive(isVisible);}
		}

		//Smoothly fades in and out the object.
		public virtual void SetVisible (bool isFadingIn, bool isSettingActive = false, Action<bool> OnComplete = null){
			hasSetup = true;
			// A request for the state already reached completes at once and still reports success
			// to its callback.
			if(AlreadyComplete(isFadingIn)){
				//This is to ensure that UI that relies on callbacks from this event are called.
				if(OnComplete != null) {OnComplete(true);}
				return;
			}

			//There is already an executing sequence
			if(CoroutineInstance != null){
				//Already heading the same way
				if(SameDirection(isFadingIn)){
					//Add more behavior to the same sequence
					if(OnComplete != null) {this.OnComplete.Add(OnComplete);}
					return;
				}

				//Inverting direction so cancel the previous sequence
				StopCoroutine(CoroutineInstance);
				// Reversing direction fails the old callbacks with false before the new fade
				// starts.
				foreach(Action<bool> action in this.OnComplete){
					action(false);
				}
				this.OnComplete.Clear();
			}

			//Turning on in the enabled state?
			if(isSettingActive && isFadingIn){
					//Turn on immediately so that the popup will start as transparent then do the FadeInCoroutine
					this.gameObject.SetActive(true);
			}

			if(OnComplete != null) {this.OnComplete.Add(OnComplete);}


			// On an inactive object no coroutine starts, so FadeState and alpha stay put and the
			// callback waits until a later fade completes or is interrupted.
			if(isActiveAndEnabled){
				CoroutineInstance = StartCoroutine(DoFade(isFadingIn, isSettingActive));
			}
		}

		//Handles the Time-Based fading from one state to the next
		private IEnumerator DoFade(bool isFadingIn, bool isSettingActive){
			//We already established that this is either on or off so this fade will either be on the way up (True) or down (false)
			FadeState = (isFadingIn? FadeStates.FadingIn : FadeStates.FadingOut);

			//Fading in process
			if(isFadingIn){
				//Fading time is FadeInTime
				if(!Mathf.Approximately(FadeInTime, 0)){
					// t is elapsed time divided by FadeInTime; with FadeInTime 0.5 and 60 frames
					// per second it reaches 1 after 30 frames.
					float t = 0;
					while(true){
						//Count up with our time
						t += (isUsingUnscaledTime? Time.unscaledDeltaTime : Time.deltaTime) / FadeInTime;
						//Update my alpha with the evaluated value
						canvasGroup.alpha = FadeCurve.Evaluate(t);
						//Check for breaking behavior (Have we faded completely?)
						if(canvasGroup.alpha >= FadeInValue) {break;}
						//Not done fading so alert everyone that my value has changed
						BroadcastAlphaChange();
						yield return null;
					}
				}
				//Ensure that we have reached our show value
				canvasGroup.alpha = FadeInValue;
			}
			//Fading out process
			else {
				//Fading time is FadeOutTime
				if(!Mathf.Approximately(FadeOutTime, 0)){
					// Fading out runs the same curve backward from t equal to 1, so FadeOutTime
					// 0.25 takes about 15 frames at 60 per second.
					float t = 1;
					while(true){
						//Count down with our time
						t -= (isUsingUnscaledTime? Time.unscaledDeltaTime : Time.deltaTime) / FadeOutTime;
						//Update my alpha with the evaluated value
						canvasGroup.alpha = FadeCurve.Evaluate(t);
						//Check for breaking behavior (Have we faded completely?)
						if(canvasGroup.alpha <= FadeOutValue) {break;}
						//Not done fading so alert everyone that my value has changed
						BroadcastAlphaChange();
						yield return null;
					}
				}
				//Ensure that we have reached our hide value
				canvasGroup.alpha = FadeOutValue;

				//Turn off the game object after the fade is complete
				if(isSettingActive) {gameObject.SetActive(false);}
			}

			//Make sure we're turned off or on depending on fade state
			FadeState = (isFadingIn? FadeStates.On : FadeStates.Off);

			// Cleared before the callbacks run so a callback that starts a new fade is not treated
			// as joining this finished one.
			CoroutineInstance = null;

			BroadcastAlphaChange();

			// Callbacks are copied and the list cleared first, so any callback added during the
			// loop is kept for the next fade.
			var listCopy = new List<Action<bool>>(OnComplete);
			OnComplete.Clear();
			for(int i=0;i<listCopy.Count;i++){
				if(listCopy[i] != null){
					listCopy[i](true);
				}
			}
		}

		//Toggles visibility based on FadeState
		public void ToggleVisible (){
			// A group that is fading out toggles back in; one fading in or on toggles out.
			SetVisible((FadeState == FadeStates.Off || FadeState == FadeStates.FadingOut), false);
		}

		//Is the fade already going to match the requested direction? ex: Already turned on when it's requesting to turn on
		protected bool AlreadyComplete (bool isFadingIn){
			return (isFadingIn && FadeState == FadeStates.On) || (!isFadingIn && FadeState == FadeStates.Off);
		}

		//Are we already fading in or out when we are requested to do the same as the current direction?
		protected bool SameDirection (bool isFadingIn){
			return (isFadingIn && FadeState == FadeStates.FadingIn) || (!isFadingIn && FadeState == FadeStates.FadingOut);
		}

		//Broadcasts to subscribers that our value has changed
		protected void BroadcastAlphaChange (){
			// The percent maps alpha into the range FadeOutValue to FadeInValue; with 0.2 and 1,
			// an alpha of 0.6 reports 0.5.
			if(AlphaChangeCaller != null) {AlphaChangeCaller(this, canvasGroup.alpha, Mathf.InverseLerp(FadeOutValue, FadeInValue, canvasGroup.alpha), FadeState);}
		}

	}
}
