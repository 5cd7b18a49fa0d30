/*
 * Plays or rewinds one AnimationClip on the sibling Animation component, driven by the
 * IPlayController direction flag. Setting isPlayingForward is the entry point: it checks the lock,
 * stores the direction, calls Play, then raises OnPlayedEvent.
 */
using UnityEngine;
using System;
using System.Linq;
using ScriptingLibrary;
using ScriptingLibrary.CommonDelegates;

[RequireComponent(typeof(Animation))]
public class AnimationPlayer : MonoBehaviour, IPlayController
{
	public event BoolHandler OnPlayedEvent
	{
		add
		{
			// Duplicate subscriptions are dropped: a handler already in the invocation list (same
			// target and method) is not added again.
			if(OnPlayedCaller == null || !OnPlayedCaller.GetInvocationList().Contains(value))
			 	OnPlayedCaller += value;
		}
		remove{ OnPlayedCaller -= value; }
	}

	private BoolHandler
		OnPlayedCaller;

	private bool
		_isPlayingForward;
	
	public bool
		isPlayingForward
    { 
        get{ return _isPlayingForward; } 
		set
		{
			// A locked player ignores the set entirely, so the stored direction stays as it was.
			if(isPlayingLocked)
				return;
			
			bool onChange = (_isPlayingForward != value);
			
			_isPlayingForward = value;

			// With PlayRequiresChange on, setting the current value again does nothing; with it
			// off, every set replays, e.g. false then false rewinds twice.
			if(!PlayRequiresChange || onChange)
			{
				Play(value);
				
				if(OnPlayedCaller != null)
					OnPlayedCaller(value);
			}
		}
    }

	[SerializeField][Header("Player Settings")]
	private bool _isPlayingLocked;
	public bool
		isPlayingLocked 
	{
		get { return _isPlayingLocked; }
		set { _isPlayingLocked = value; }
	}
	
	[SerializeField] private bool _PlayRequiresChange;
	public bool PlayRequiresChange{ get { return _PlayRequiresChange; } }

	public AnimationClip Clip;

	private Animation
		_animation;

	public Animation animation 
	{ 
		get
		{ 
			if(_animation == null)
				_animation = GetComponent<Animation>();
			return _animation; 
		}
	}
	
    protected void Play(bool isPlaying)
	{
		if(isPlaying)
				animation.Play(Clip.name);
		else    animation.Rewind(Clip.name);
	}
}
