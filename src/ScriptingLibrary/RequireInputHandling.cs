/*
 * Contract for objects that subscribe to and release input, with a switch for accepting it.
 */
using UnityEngine;

namespace ScriptingLibrary
{
	public interface RequireInputHandling
	{
		void SubscribeInput(bool isInvertingInput);
		void UnsubscribeInput();

		bool isAcceptingInput{ get; set; }
	}
}
