/*
 * Relays a UI toggle's change as an event carrying both the new state and this object's Index.
 */
using UnityEngine;
using System;

using UnityEngine.UI;
using UnityEngine.Events;

using ScriptingLibrary;


public class ToggleIndex : UIBase
{
	[Serializable]
	public class ToggleIndexHandler : UnityEvent<bool, int>{ }

	[Header("Data Settings")]
	public int Index;

	[Header("Event")]
	public ToggleIndexHandler ToggleIndexEvent;

	private void Awake()
	{
		if(toggle == null)
		{
			Debug.LogError("No toggle present on \"" + name + "\", cannot subscribe to event.");
			return;
		}
		
		// Adds the listener only when isSubscribed says it is absent, so ReceiveToggle is not
		// registered twice.
		if(!toggle.onValueChanged.isSubscribed(this, ReceiveToggle))
			toggle.onValueChanged.AddListener(ReceiveToggle);
	}

	public void ReceiveToggle(bool isOn)
	{
		if(ToggleIndexEvent != null)
			ToggleIndexEvent.Invoke(isOn, Index);
	}
}
