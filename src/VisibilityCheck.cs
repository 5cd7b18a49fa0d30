/*
 * Requirement that is valid while a SelectableObject's visibility matches the expected bool. Setup
 * subscribes to the controller's OnVisibilityEvent and reports each change of isValid through the
 * CheckValid callback.
 */
using UnityEngine;
using ScriptingLibrary;
using ScriptingLibrary.CommonDelegates;

[System.Serializable]
public class VisibilityCheck : BoolValidator, IRequirementCheck<bool>
{
	public VisibilityCheck(bool isVisible) : base(isVisible) { }

	private bool
		_isValid;

	public bool isValid 
	{ 
		get{ return _isValid; }
		private set
		{
			// Notifies only on real changes, so repeated identical visibility reports stay silent.
			if(_isValid != value)
			{
				_isValid = value;
				if(CheckValid != null)
					CheckValid();
			}
		}
	}

	public bool isSetup { get { return Controller != null; } }

	public bool isDefaultController{ get { return _isDefaultController; } }

	[SerializeField] private bool _isDefaultController = true;

	[SerializeField] private SelectableObject
		_Controller;

	public SelectableObject 
		Controller 
	{ 
		get{ return _Controller; } 
		private set{ _Controller = value; }
	}

	private System.Action CheckValid;

	public void Setup(SelectableObject Controller, System.Action CheckValid)
	{
		// Unsubscribing runs before CheckValid is replaced, so dropping validity to false notifies
		// the old callback.
		if(this.Controller != null && this.Controller != Controller)
			UnsubscribeRequirements();

		this.Controller = Controller; 
		this.CheckValid = CheckValid;

		// Runs even when the same controller is set again; the controller's event accessor
		// refuses a handler it already holds, so it is added once.
		SubscribeRequirements();
	}

	private void SubscribeRequirements()
	{
		if(Controller == null)
			return;
		
		// Validity is taken from the current visibility before subscribing, so it is correct
		// before any event arrives.
		isValid = Validate(Controller.isVisible);

		Controller.OnVisibilityEvent += Controller_OnVisibilityEvent;
	}

	private void UnsubscribeRequirements()
	{
		if(Controller == null)
			return;

		Controller.OnVisibilityEvent -= Controller_OnVisibilityEvent;
		
		isValid = false;
	}

	private void Controller_OnVisibilityEvent(bool Enabled){ isValid = Validate(Enabled); }
}
