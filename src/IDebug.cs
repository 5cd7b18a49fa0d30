/*
 * Contract for objects exposing two toggles, isDebugConsole and isDebugUser.
 */
using UnityEngine;

public interface IDebug
{
	bool isDebugConsole { get; set; }
	bool isDebugUser { get; set; }
}
