/*
 * Fades a UI group in or out through the IPlayController direction flag and, per direction, can
 * also change interactability, the selectability of listed objects and the toggle group. Setting
 * isPlayingForward applies the lock and change rule. Play then sets visibility and reads each
 * PlayChanges mask through ToNullableBool, and OnPlayedEvent is raised afterwards.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using ScriptingLibrary;
using ScriptingLibrary.CommonDelegates;
using UnityEngine.UI;

public class UIFadeGroupPlayer : UIFadeGroup, IPlayController
{
	public event BoolHandler OnPlayedEvent
	{
		add
		{
			// Drops a handler already in the invocation list, so each handler runs once per play.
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

	[EnumFlags][Header("Fade Player Settings")]
	public PlayChanges
		isSettingInteractable;

	[EnumFlags]
	public PlayChanges
		isSettingSelectable;

	[EnumFlags]
	public PlayChanges
		isDisablingToggleGroup;

	public List<SelectableObject> 
		Selectables = new List<SelectableObject>();


    protected void Play(bool isForward)
	{
		SetVisible(isForward);

		// Example: isSettingInteractable = ForwardTrue | BackwardFalse makes the group
		// interactable when played forward and not when played back; a null result leaves it
		// unchanged.
		bool? setInteractable = isSettingInteractable.ToNullableBool(isForward);
		if(setInteractable != null)
			SetInteractable(setInteractable.Value);

		bool? setSelectable = isSettingSelectable.ToNullableBool(isForward);
		if(setSelectable != null)
			SetSelectable(setSelectable.Value);

		bool? setToggleGroup = isDisablingToggleGroup.ToNullableBool(isForward);
		if(setToggleGroup != null)
			SetToggleGroup(setToggleGroup.Value);
	}

	private void SetSelectable(bool isSelectable)
	{
		foreach(SelectableObject Selectable in Selectables)
			Selectable.isSelectable = isSelectable;
	}

	/// <summary>
	/// Whenever the mask yields a value, true or false, every toggle in this object's ToggleGroup
	/// is switched off; without a ToggleGroup nothing happens.
	/// </summary>
	private void SetToggleGroup(bool isForward)
	{
		ToggleGroup ToggleGroup = GetComponent<ToggleGroup>();
		
		if(ToggleGroup == null)
			return;

		ToggleGroup.SetAllTogglesOff();
	}
}
