/*
 * Provides the requirement objects that CheckInfo binds to a SelectableObject: view angle and
 * distance go through a float comparator, hover through a bool validator, and press through a
 * PressStates validator, each using its inherited Validate. All four follow one lifecycle. Setup
 * stores the controller and callback, subscribes to the matching event and validates the current
 * value at once, and each later event validates again. The isValid setter calls the callback only
 * when the result flips. Setup with a different controller first detaches from the old one, which
 * resets isValid to false.
 */
using UnityEngine;
using ScriptingLibrary;

[System.Serializable]
public class AngleCheck : FloatComparatorValidator, IRequirementCheck<float>
{
    /// <summary>
    /// Not serialized, so it starts false after each load until Setup validates.
    /// </summary>
    bool _isValid;
    [SerializeField]
    SelectableObject _Controller;

    System.Action CheckValid;

    public AngleCheck(float Angle, CompareOperators CompareOperator) : base(Angle, CompareOperator) { }

    public bool isValid
    {
        get
        {
            return _isValid;
        }

        // Notifies only on a change. A run of angle events that all pass calls CheckValid once, on
        // the first of them.
        private set
        {
            if (_isValid != value)
            {
                _isValid = value;
                if (CheckValid != null)
                    CheckValid();
            }
        }
    }

    /// <summary>
    /// Depends only on Controller. Because _Controller is serialized, this can be true before Setup
    /// has subscribed anything.
    /// </summary>
    public bool isSetup
    {
        get
        {
            return Controller != null;
        }
    }

    [SerializeField]
    bool _isDefaultController = true;
    public bool isDefaultController
    {
        get
        {
            return _isDefaultController;
        }
    }

    public SelectableObject Controller
    {
        get
        {
            return _Controller;
        }
        private set
        {
            _Controller = value;
        }
    }

    /// <summary>
    /// Calling again with the same controller skips unsubscribing, and the controller's event
    /// refuses the handler it already holds; with a different controller the old handler is
    /// removed first.
    /// </summary>
    public void Setup(SelectableObject Controller, System.Action CheckValid)
    {
        if (this.Controller != null && this.Controller != Controller)
        {
            UnsubscribeRequirements();
        }

        this.Controller = Controller;
        // Stored before subscribing so that the immediate validation in SubscribeRequirements can
        // already report a flip to the new callback.
        this.CheckValid = CheckValid;
        SubscribeRequirements();
    }

    private void SubscribeRequirements()
    {
        if (Controller == null)
            return;

        Controller.HandleTransformChecks();

        isValid = Validate(Controller.ViewAngle);
        Controller.OnViewAngleEvent += Controller_OnViewAngleEvent;
    }

    private void UnsubscribeRequirements()
    {
        if (Controller == null)
            return;

        // Resetting to false happens while the old callback is still stored, since Setup replaces
        // CheckValid only afterwards, so the previous CheckInfo hears the drop.
        Controller.OnViewAngleEvent -= Controller_OnViewAngleEvent;
        isValid = false;
    }

    private void Controller_OnViewAngleEvent(float Value)
    {
        isValid = Validate(Value);
    }
}

[System.Serializable]
public class DistanceCheck : FloatComparatorValidator, IRequirementCheck<float>
{
    bool _isValid;
    [SerializeField]
    SelectableObject _Controller;

    System.Action CheckValid;

    public DistanceCheck(float Distance, CompareOperators CompareOperator) : base(Distance, CompareOperator) { }

    public bool isValid
    {
        get
        {
            return _isValid;
        }

        private set
        {
            if (_isValid != value)
            {
                _isValid = value;
                if (CheckValid != null)
                    CheckValid();
            }
        }
    }

    public bool isSetup
    {
        get
        {
            return Controller != null;
        }
    }

    [SerializeField]
    bool _isDefaultController = true;
    public bool isDefaultController
    {
        get
        {
            return _isDefaultController;
        }
    }

    public SelectableObject Controller
    {
        get
        {
            return _Controller;
        }
        private set
        {
            _Controller = value;
        }
    }

    /// <summary>
    /// Passing null after a real controller detaches from it and leaves isSetup false, so an active
    /// Distance flag then keeps its CheckInfo from playing.
    /// </summary>
    public void Setup(SelectableObject Controller, System.Action CheckValid)
    {
        if (this.Controller != null && this.Controller != Controller)
        {
            UnsubscribeRequirements();
        }

        this.Controller = Controller;
        this.CheckValid = CheckValid;
        SubscribeRequirements();
    }

    private void SubscribeRequirements()
    {
        if (Controller == null)
            return;

        Controller.HandleTransformChecks();

        // The current distance is validated before subscribing, so the requirement reflects the
        // present state even if no event ever arrives.
        isValid = Validate(Controller.Distance);
        Controller.OnDistanceEvent += Controller_OnDistanceEvent;
    }

    private void UnsubscribeRequirements()
    {
        if (Controller == null)
            return;

        Controller.OnDistanceEvent -= Controller_OnDistanceEvent;
        isValid = false;
    }

    /// <summary>
    /// Each distance event runs the inherited Validate on the new value, and the isValid setter
    /// decides whether the CheckInfo is told.
    /// </summary>
    private void Controller_OnDistanceEvent(float Value)
    {
        isValid = Validate(Value);
    }
}

[System.Serializable]
public class HoverCheck : BoolValidator, IRequirementCheck<bool>
{
    bool _isValid;
    [SerializeField]
    SelectableObject _Controller;

    System.Action CheckValid;

    public HoverCheck(bool isHovered) : base(isHovered) { }

    public bool isValid
    {
        get
        {
            return _isValid;
        }

        private set
        {
            if (_isValid != value)
            {
                _isValid = value;
                if (CheckValid != null)
                    CheckValid();
            }
        }
    }

    public bool isSetup
    {
        get
        {
            return Controller != null;
        }
    }

    [SerializeField]
    bool _isDefaultController = true;
    public bool isDefaultController
    {
        get
        {
            return _isDefaultController;
        }
    }

    public SelectableObject Controller
    {
        get
        {
            return _Controller;
        }
        private set
        {
            _Controller = value;
        }
    }

    public void Setup(SelectableObject Controller, System.Action CheckValid)
    {
        if (this.Controller != null && this.Controller != Controller)
        {
            UnsubscribeRequirements();
        }

        this.Controller = Controller;
        this.CheckValid = CheckValid;
        SubscribeRequirements();
    }

    private void SubscribeRequirements()
    {
        if (Controller == null)
            return;

        // Unlike the angle and distance checks, this reads isHovered directly without calling
        // HandleTransformChecks first.
        isValid = Validate(Controller.isHovered);
        Controller.OnHoverEvent += Controller_OnHoverEvent;
    }

    private void UnsubscribeRequirements()
    {
        if (Controller == null)
            return;

        Controller.OnHoverEvent -= Controller_OnHoverEvent;
        isValid = false;
    }

    /// <summary>
    /// Example: the hover state turns true, Validate passes, isValid goes from false to true, and
    /// the CheckInfo rechecks all requirements. When the hover state turns back, the callback runs
    /// again, but CheckRequirements fails, so nothing plays.
    /// </summary>
    private void Controller_OnHoverEvent(bool isHovered)
    {
        isValid = Validate(isHovered);
    }
}

[System.Serializable]
public class PressCheck : PressValidator, IRequirementCheck<PressStates>
{
    bool _isValid;
    [SerializeField]
    SelectableObject _Controller;

    System.Action CheckValid;

    public PressCheck(PressStates PressState) : base(PressState) { }

    public bool isValid
    { 
        get
        {
            return _isValid;
        }

        private set
        {
            if (_isValid != value)
            {
                _isValid = value;
                if (CheckValid != null)
                    CheckValid();
            }
        }
    }

    public bool isSetup
    {
        get
        {
            return Controller != null;
        }
    }

    [SerializeField]
    bool _isDefaultController = true;
    public bool isDefaultController
    {
        get
        {
            return _isDefaultController;
        }
    }

    public SelectableObject Controller
    {
        get
        {
            return _Controller;
        }
        private set
        {
            _Controller = value;
        }
    }

    public void Setup(SelectableObject Controller, System.Action CheckValid)
    {
        if (this.Controller != null && this.Controller != Controller)
        {
            UnsubscribeRequirements();
        }

        this.Controller = Controller;
        this.CheckValid = CheckValid;
        SubscribeRequirements();
    }

    private void SubscribeRequirements()
    {
        if (Controller == null)
            return;

        isValid = Validate(Controller.PressState);
        Controller.OnPressEvent += Controller_OnPressEvent;
    }

    /// <summary>
    /// Setup calls this while Controller still refers to the old object, which is why the event can
    /// be detached here before the reference is replaced.
    /// </summary>
    private void UnsubscribeRequirements()
    {
        if (Controller == null)
            return;
        
        Controller.OnPressEvent -= Controller_OnPressEvent;
        isValid = false;
    }

    private void Controller_OnPressEvent(PressStates PressState)
    {
        // Validates Controller.PressState as it stands when the event is raised.
        isValid = Validate(Controller.PressState);
    }
}
