/*
 * Animates the inherited rect percent through the IPlayController direction flag, with the same
 * lock, change rule and single-subscription event as the other players.
 */
using UnityEngine;
using System.Linq;

using ScriptingLibrary;
using ScriptingLibrary.CommonDelegates;

[RequireComponent(typeof(UIRectPercent))]
public class UIRectPercentPlayer : UIRectPercent, IPlayController
{
	public event BoolHandler OnPlayedEvent
	{
		add
		{
			if(OnPlayedCaller == null || !OnPlayedCaller.GetInvocationList().Contains(value))
			 	OnPlayedCaller += value;
		}
		remove{ OnPlayedCaller -= value; }
	}

	private BoolHandler OnPlayedCaller;

	private bool
		_isPlayingForward;
	
	public bool
		isPlayingForward
    { 
        get{ return _isPlayingForward; } 
		set
		{
			if(isPlayingLocked)
				return;
			
			bool onChange = (_isPlayingForward != value);
			
			_isPlayingForward = value;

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

	
    /// <summary>
    /// Public, so calling it directly animates without the lock check, the stored direction or
    /// OnPlayedEvent; the isPlayingForward setter adds those.
    /// </summary>
    public void Play(bool isPlaying)
	{
		rectPercent.AnimateRect(isPlaying);
	}
}
