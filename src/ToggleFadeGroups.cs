/*
 * Toggle callback that shows or hides every listed UIFadeGroup together through SetVisible; an
 * empty list does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

using ScriptingLibrary;
using ScriptingLibrary.CommonDelegates;
using UnityEngine.UI;

public class ToggleFadeGroups : MonoBehaviour 
{
	public List<UIFadeGroup> 
		FadeGroups = new List<UIFadeGroup>();

	public void onToggle(bool isOn)
	{
		foreach(UIFadeGroup FadeGroup in FadeGroups)
			FadeGroup.SetVisible(isOn);
	}
}
