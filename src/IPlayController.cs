using UnityEngine;

using ScriptingLibrary.CommonDelegates;

/// <summary>
/// Shared by all players: a direction to play, a lock that ignores direction changes, and an event
/// raised after each play.
/// </summary>
public interface IPlayController
{
	event BoolHandler OnPlayedEvent;

	bool isPlayingForward { get; set; }
	bool isPlayingLocked { get; set; }

	//when set to "true", the "OnPlayedEvent" will only be triggered if "isPlayingForward" is changed
	bool PlayRequiresChange{ get; }
}
