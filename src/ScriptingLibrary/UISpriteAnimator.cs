/*
 * Cycles an Image's sprite through a list at a clamped frame rate, in ping-pong, looping or
 * play-once order chosen by PostWrapMode. Setting isPlaying to true calls StartAnimation, which
 * runs one coroutine: it waits Delay, raises the start event, then steps Frame and calls
 * ChangeFrame, pausing for WaitOnStart or WaitOnEnd on the first and last frames. Setting
 * isPlaying to false either stops the coroutine at once or sets isStopping, which the coroutine
 * checks at an end frame before raising the stop event and clearing isPlaying itself. Awake
 * removes null sprites before any frame is shown, since every step indexes the cleaned list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ScriptingLibrary
{
	[RequireComponent(typeof(Image))]
	public class UISpriteAnimator : UIBase
	{
		#region Constants
		/// <summary>
		/// Bounds for Framerate, used both by the inspector slider and by the setter's clamp.
		/// </summary>
		public const float FRAMERATE_MIN		= 15f;
		public const float FRAMERATE_MAX		= 60f;
		#endregion Constants
		
		#region Delegates & Events
		public delegate void PlayEventHandler ();
		internal PlayEventHandler StartCaller			= null;
		public event PlayEventHandler StartEvent
		{
			add {
				// A handler already in the invocation list is not added again, so one delegate
				// runs once per raise; the other three events follow the same rule.
				if (null == this.StartCaller || false == System.Linq.Enumerable.Contains(this.StartCaller.GetInvocationList(), value))
					this.StartCaller += value;
			}
			remove { this.StartCaller -= value; }
		}
		
		internal PlayEventHandler StopCaller			= null;
		public event PlayEventHandler StopEvent
		{
			add {
				if (null == this.StopCaller || false == System.Linq.Enumerable.Contains(this.StopCaller.GetInvocationList(), value))
					this.StopCaller += value;
			}
			remove { this.StopCaller -= value; }
		}
		
		internal PlayEventHandler PingPongForwardCaller	= null;
		public event PlayEventHandler PingPongForwardEvent
		{
			add {
				if (null == this.PingPongForwardCaller || false == System.Linq.Enumerable.Contains(this.PingPongForwardCaller.GetInvocationList(), value))
					this.PingPongForwardCaller += value;
			}
			remove { this.PingPongForwardCaller -= value; }
		}
		
		internal PlayEventHandler PingPongReverseCaller	= null;
		public event PlayEventHandler PingPongReverseEvent
		{
			add {
				if (null == this.PingPongReverseCaller || false == System.Linq.Enumerable.Contains(this.PingPongReverseCaller.GetInvocationList(), value))
					this.PingPongReverseCaller += value;
			}
			remove { this.PingPongReverseCaller -= value; }
		}
		#endregion Delegates & Events
		
		#region Properties
		[Range(FRAMERATE_MIN, FRAMERATE_MAX)]
		[SerializeField]
		private float _Framerate			= 30f;
		public float Framerate
		{
			get { return _Framerate; }
			set
			{
				// A value of 30 gives WaitTime of about 0.033 seconds between ordinary frames.
				_Framerate	= Mathf.Clamp(value, FRAMERATE_MIN, FRAMERATE_MAX);
				WaitTime						= 1f / _Framerate;
			}
		}
		
		// Wait times
		public float WaitOnStart			= 3f;
		public float WaitOnEnd				= 3f;
		/// <summary>
		/// Stays 0 until Awake or the Framerate setter derives it.
		/// </summary>
		private float WaitTime				= 0f;
		
		// Loop properties
		public WrapMode PostWrapMode		= WrapMode.PingPong;
		/// <summary>
		/// Serialized so a starting frame can be set; Awake clamps it into the cleaned list.
		/// </summary>
		[SerializeField]
		private int Frame					= 0;
		/// <summary>
		/// Seconds before each run's start event; a value near zero skips the wait.
		/// </summary>
		public float Delay					= 0f;
		/// <summary>
		/// Finish lets the coroutine reach an end frame before stopping; Immediately halts it where
		/// it is, leaving the current sprite shown.
		/// </summary>
		public enum StopStyles								{ Finish, Immediately }
		public StopStyles StopStyle			= StopStyles.Finish;
		bool _isPlaying						= false;
		[SerializeField]
		private bool StartPlaying			= false;
		public bool isPlaying
		{
			get { return _isPlaying; }
			set
			{
				// Only a change acts, so setting true while already playing does not restart the
				// coroutine.
				if (_isPlaying != value)
				{
					_isPlaying	= value;
					
					if (value)
					{
						isStopping	= false;
						StartAnimation();
					}
					else
					{
						// An immediate stop keeps Frame and isIncreasing, so the next start
						// continues from the shown frame.
						if (StopStyle == StopStyles.Immediately)
						{
							if (null != AnimationCoroutine)
							{
								StopCoroutine(AnimationCoroutine);
								AnimationCoroutine	= null;
							}
						}
						else
							isStopping	= true;
					}
				}
			}
		}
		public bool isStopping { get; private set; }
		
		// Sprites
		public List<Sprite> Sprites			= new List<Sprite>();

		private Image _ImageComponent		= null;
		private Image ImageComponent
		{
			get
			{
				if (null == _ImageComponent)
					_ImageComponent = gameObject.GetComponent<Image>();
				return _ImageComponent;
			}
		}
		#endregion Properties
		
		#region Variables
		bool isIncreasing					= true;
		int LastFrame						{ get { return Sprites.Count - 1; } }
		Coroutine AnimationCoroutine		= null;
		#endregion Variables
		
		#region Functions
		void Awake()
		{
			// The inspector writes _Framerate without the setter, so the per-frame wait is derived
			// here.
			WaitTime					= 1f / Framerate;
			
			if (Sprites.TrueForAll(sprite => null == sprite))
			{
				Debug.LogError("No Sprites were set for the animation on \"" + name + "\".");
				// With no sprites, or only null ones, ChangeFrame would index an empty list, so the
				// component removes itself.
				Destroy(this);
				return;
			}
			else
			{
				for (int i = 0; i < Sprites.Count; ++ i)
				{
					// Removing shifts later items down, so i is stepped back to check the item
					// moved into its place.
					if (null == Sprites[i])
						Sprites.RemoveAt(i --);
				}
			}

			// A serialized frame outside the cleaned list would throw on the first ChangeFrame, and
			// a ping-pong from the last frame has to start backward.
			Frame	= Mathf.Clamp(Frame, 0, LastFrame);
			isIncreasing	= Frame < LastFrame;

			if (StartPlaying)
				isPlaying	= true;
		}
		
		/// <summary>
		/// Shows the first sprite, stops any running coroutine, and starts a forward run again if
		/// StartPlaying is set.
		/// </summary>
		public void ResetState()
		{
			Frame		= 0;
			isIncreasing	= true;
			ChangeFrame();
			
			if (null != AnimationCoroutine)
			{
				StopCoroutine(AnimationCoroutine);
				AnimationCoroutine	= null;
			}
			
			isStopping	= false;
			// Cleared first, so the setter starts the animation again when StartPlaying is set.
			_isPlaying	= false;
			isPlaying	= StartPlaying;
		}
		
		void StartAnimation()
		{
			// Stopping the previous coroutine keeps a single coroutine stepping Frame.
			if (null != AnimationCoroutine)
				StopCoroutine(AnimationCoroutine);

			if (PostWrapMode == WrapMode.PingPong)
				AnimationCoroutine	= StartCoroutine(DoAnimationPingPong());
			else if (PostWrapMode == WrapMode.Loop || PostWrapMode == WrapMode.Default)
				AnimationCoroutine	= StartCoroutine(DoAnimationLoop());
			else if (PostWrapMode == WrapMode.Once || PostWrapMode == WrapMode.ClampForever)
				AnimationCoroutine	= StartCoroutine(DoAnimationClamp());
		}
		
		/// <summary>
		/// With four sprites from frame 0 and moving forward, shows 1, 2, 3 (then WaitOnEnd), 2, 1,
		/// 0 (then WaitOnStart), 1, and so on; a Finish stop ends at whichever end comes next.
		/// </summary>
		System.Collections.IEnumerator DoAnimationPingPong()
		{ // ping, pong
			if (false == Mathf.Approximately(Delay, 0f))
				yield return new WaitForSeconds(Delay);
			
			if (null != StartCaller)
				StartCaller();
			
			while (true)
			{
				float waitTime = WaitTime;

				if (isIncreasing)
				{
					// The forward event fires when leaving frame 0 and the reverse one when
					// leaving LastFrame, before Frame is stepped.
					if (0 == Frame && null != PingPongForwardCaller)
						PingPongForwardCaller();

					++ Frame;
					if (Frame == LastFrame)
					{
						if (false == Mathf.Approximately(WaitOnEnd, 0f))
							waitTime	= WaitOnEnd;
						isIncreasing	= false;
					
						// On a pending stop the end frame is shown and the stop event raised
						// without the end pause; isIncreasing is already flipped, so a new start
						// heads back.
						if (isStopping)
						{
							isStopping	= false;
							ChangeFrame();
							
							if (null != StopCaller)
								StopCaller();
							break;
						}
					}
				}
				else
				{
					if (LastFrame == Frame && null != PingPongReverseCaller)
						PingPongReverseCaller();

					-- Frame;
					if (Frame == 0)
					{
						if (false == Mathf.Approximately(WaitOnStart, 0f))
							waitTime	= WaitOnStart;
						isIncreasing	= true;
						
						if (isStopping)
						{
							isStopping	= false;
							ChangeFrame();
							
							if (null != StopCaller)
								StopCaller();
							break;
						}
					}
				}

				ChangeFrame();

				yield return new WaitForSeconds(waitTime);
			}

			isPlaying				= false;
			AnimationCoroutine		= null;
		}
		
		/// <summary>
		/// With three sprites from frame 0, shows 1, 2 (then WaitOnEnd), 0 (then WaitOnStart), 1,
		/// 2, and so on; a Finish stop ends right after the last frame is shown, without its pause.
		/// </summary>
		System.Collections.IEnumerator DoAnimationLoop()
		{ // 0, 1, 2, 3 ... wait ... 0, 1, 2, 3 ...
			if (false == Mathf.Approximately(Delay, 0f))
				yield return new WaitForSeconds(Delay);
			
			if (null != StartCaller)
				StartCaller();

			while (true)
			{
				++ Frame;
				if (Frame == LastFrame + 1)
					Frame		= 0;
				
				ChangeFrame();

				if (LastFrame == Frame && isStopping)
				{
					isStopping	= false;
					if (null != StopCaller)
						StopCaller();
					break;
				}

				float waitTime	= WaitTime;
				// A pause near zero falls back to the frame time instead of a zero-second wait.
				if (0 == Frame && false == Mathf.Approximately(WaitOnStart, 0f))
					waitTime	= WaitOnStart;
				else if (LastFrame == Frame && false == Mathf.Approximately(WaitOnEnd, 0f))
					waitTime	= WaitOnEnd;

				yield return new WaitForSeconds(waitTime);
			}

			isPlaying				= false;
			AnimationCoroutine		= null;
		}
		
		/// <summary>
		/// Plays once up to LastFrame; with three sprites from frame 0, shows 1, then 2, waits
		/// WaitOnEnd and raises the stop event; isStopping is not checked, so a Finish stop still
		/// plays to the end.
		/// </summary>
		System.Collections.IEnumerator DoAnimationClamp()
		{ // 0, 1, 2, 3 ... wait ... stop
			if (false == Mathf.Approximately(Delay, 0f))
				yield return new WaitForSeconds(Delay);
			
			if (null != StartCaller)
				StartCaller();

			while (true)
			{
				++ Frame;
				// A start from the last frame, after an immediate stop or from the serialized frame,
				// plays again from the first.
				if (Frame > LastFrame)
					Frame		= 0;
				ChangeFrame();

				float waitTime	= WaitTime;
				// Unlike the other modes, WaitOnStart and WaitOnEnd are used here even when zero.
				if (0 == Frame)
					waitTime	= WaitOnStart;
				else if (LastFrame == Frame)
					waitTime	= WaitOnEnd;

				yield return new WaitForSeconds(waitTime);

				// The check follows the wait, so the last frame stays up for WaitOnEnd before the
				// stop event.
				if (Frame >= LastFrame)
					break;
			}

			if (null != StopCaller)
				StopCaller();

			// The Image keeps the last sprite; the next run's first shown frame is 1.
			Frame				= 0;
			isStopping			= false;
			isPlaying			= false;
			AnimationCoroutine	= null;
		}
		
		void ChangeFrame()
		{
			// Frame must lie within the cleaned list.
			ImageComponent.sprite = Sprites[Frame];
		}
		#endregion Functions
	}
}
