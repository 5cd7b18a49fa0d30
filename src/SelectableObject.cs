/*
 * Tracks one object's visibility, hover, press, distance and view angle, and raises an event each
 * time one of them changes. Hover and press are pushed in from outside through ReceiveHover and
 * ReceivePress, while distance and view angle are polled from the ClickSelectionManager singleton
 * once per frame from Update. Visibility is set true either from render callbacks (Renderer type)
 * or from a bounds query in an end-of-frame coroutine (Collider type), and that coroutine clears
 * it for any frame in which the object was not seen. Setting isSelectable to false forces the
 * states listed in DisablesOnNonSelectable back to their idle values.
 */
using System;
using System.Collections;
using System.Linq;
using ScriptingLibrary;
using UnityEngine;
using CommonDelegates = ScriptingLibrary.CommonDelegates;

/// <summary>
/// The Collider is needed by the bounds visibility check and by isTogglingCollider.
/// </summary>
[RequireComponent(typeof(Collider))]
public class SelectableObject : MonoBehaviour
{
    #region Events
    /// <summary>
    /// The custom add accessor skips a handler already in the invocation list, so subscribing the
    /// same handler twice still gives one call per change; delegate equality compares both target
    /// and method, so the same method on another instance is still added.
    /// </summary>
    private CommonDelegates.BoolHandler OnSelectableCaller; 
    public event CommonDelegates.BoolHandler OnSelectableEvent 
    { 
        add
        {
            if(OnSelectableCaller == null || !OnSelectableCaller.GetInvocationList().Contains(value))
            {
                OnSelectableCaller += value;
            }
        }
        remove{ OnSelectableCaller -= value; } 
    }

    /// <summary>
    /// Same duplicate-guarded pattern; raised only when isVisible actually changes.
    /// </summary>
    private CommonDelegates.BoolHandler OnVisibilityCaller;
    public event CommonDelegates.BoolHandler OnVisibilityEvent
    {
        add
        {
            if (OnVisibilityCaller == null || !OnVisibilityCaller.GetInvocationList().Contains(value))
            {
                OnVisibilityCaller += value;
            }
        }
        remove { OnVisibilityCaller -= value; }
    }

    private CommonDelegates.BoolHandler OnHoverCaller;
    public event CommonDelegates.BoolHandler OnHoverEvent 
    { 
        add
        {
            if(OnHoverCaller == null || !OnHoverCaller.GetInvocationList().Contains(value))
            {
                OnHoverCaller += value;
            }
        }
        remove{ OnHoverCaller -= value; }
    }


    /// <summary>
    /// Raised with the new PressStates value only when it differs from the old one.
    /// </summary>
    private ClickSelectionManager.OnPressChangeHandler OnPressCaller;
    public event ClickSelectionManager.OnPressChangeHandler OnPressEvent
    {
        add
        {
            if (OnPressCaller == null || !OnPressCaller.GetInvocationList().Contains(value))
            {
                OnPressCaller += value;
            }
        }
        remove { OnPressCaller -= value; }
    }

    /// <summary>
    /// Raised only when Distance moves by more than Mathf.Approximately's tolerance.
    /// </summary>
    private CommonDelegates.FloatHandler OnDistanceCaller;
    public event CommonDelegates.FloatHandler OnDistanceEvent 
    { 
        add
        {
            if(OnDistanceCaller == null || !OnDistanceCaller.GetInvocationList().Contains(value))
            {
                OnDistanceCaller += value;
            }
        }
        remove{ OnDistanceCaller -= value; }
    }

    private CommonDelegates.FloatHandler OnViewAngleCaller;
    public event CommonDelegates.FloatHandler OnViewAngleEvent 
    { 
        add
        {
            if(OnViewAngleCaller == null || !OnViewAngleCaller.GetInvocationList().Contains(value))
            {
                OnViewAngleCaller += value;
            }
        }
        remove{ OnViewAngleCaller -= value; }
    }
    #endregion

    #region Enums
    /// <summary>
    /// Each member is a distinct bit so checks combine, e.g. Hover | Press = 2 | 4 = 6.
    /// </summary>
    [Flags]
    public enum CheckTypes
    {
        Visibility  = (1 << 0),
        Hover       = (1 << 1),
        Press       = (1 << 2),
        Distance    = (1 << 3),
        ViewAngle   = (1 << 4)
    }

    public enum VisibilityTypes
    {
        Renderer,
        Collider
    }
    #endregion

    /// <summary>
    /// Unlike the other state properties, this setter raises its event on every assignment, even
    /// when the value is unchanged.
    /// </summary>
    public bool isSelectable
    {
        get{ return _isSelectable; }
        set
        {
            _isSelectable = value;

            // Announce state change
            if(OnSelectableCaller != null)
            {
                OnSelectableCaller(value);
            }

            // If disabling
            if(value == false)
            {
                // Disable Checking for all flags that are set to disable on non-selectable
                foreach (CheckTypes Flag in DisablesOnNonSelectable.GetFlags())
                {
                    // Only Visibility, Hover and Press have cases, so Distance or ViewAngle flags
                    // in DisablesOnNonSelectable have no effect here.
                    switch (Flag)
                    {
                        case CheckTypes.Visibility:
                            // The visibility checks do not look at isSelectable, so a
                            // Renderer-type object can become visible again on a later frame.
                            isVisible = false;
                            break;
                        case CheckTypes.Hover:
                            isHovered = false;
                            break;
                        case CheckTypes.Press:

                            // Trigger a Release Event if we are held
                            if(PressState != PressStates.NoInput)
                            {
                                // Any held state, including Release itself, leads here; because
                                // the setter ignores equal values, an object already in Release
                                // raises nothing.
                                PressState = PressStates.Release;
                            }
                            break;
                     }
                 }   
            }   

            // Should we ignore raycasting ?
            if(isTogglingCollider)
            {
                // Also runs when value is true, so re-enabling selection re-enables the collider.
                collider.enabled = value;
            }
        }
    }

    [Header("Selectable Settings")]
    [SerializeField] private bool _isSelectable = true;

    [Header("Selectable Behaviors")]
    public bool isTogglingCollider = true;

    /// <summary>
    /// What states do we check for ?
    /// </summary>
    public CheckTypes ChecksFor
    {
        get
        {
            return _ChecksFor;
        }

        set
        {
            //  values changed
            if (_ChecksFor != value)
            {
                CheckTypes _PreviousChecksFor = _ChecksFor;
                _ChecksFor = value;

                // Only removed flags reset state; adding Hover or Press changes nothing at once,
                // and ReceiveHover and ReceivePress do not consult ChecksFor at all.
                if (_PreviousChecksFor.Contains(CheckTypes.Hover) && value.Contains(CheckTypes.Hover) == false)
                {
                    isHovered = false;
                }
                if (_PreviousChecksFor.Contains(CheckTypes.Press) && value.Contains(CheckTypes.Press) == false)
                {
                    // Only a state PressStatesUtility.isDown reports as held gets a Release, so
                    // listeners see the press end.
                    if(PressStatesUtility.isDown(PressState))
                    {
                        PressState = PressStates.Release;
                    }
                }
            }
        }
    }
    /// <summary>
    /// By default only Press is set, so Distance and ViewAngle are not polled until enabled here or
    /// through ChecksFor.
    /// </summary>
    [EnumFlags]
    [SerializeField] private CheckTypes _ChecksFor = CheckTypes.Press;
    [EnumFlags]
    public CheckTypes DisablesOnNonSelectable = CheckTypes.Hover | CheckTypes.Press;

    [Header("Selectable State Debug")]
    // Reference Object (for debugging visibility in the editor)
    [SerializeField] [ReadOnly] private VisibilityTypes _VisibilityType;
    public VisibilityTypes VisibilityType{ get{ return _VisibilityType; } }

    // Checks
    [SerializeField][Header("Check States Debug")] [ReadOnly] private bool _isVisible = false;
    public bool isVisible
    {
        get { return _isVisible; }
        private set 
        { 
            // Events fire only on a real change, so the per-frame true and false writes below do
            // not spam listeners.
            if(_isVisible != value)
            {
                _isVisible = value; 

                if(OnVisibilityCaller != null)
                {
                    OnVisibilityCaller(value);
                }
            }
        }
    }

    [SerializeField] [ReadOnly] private bool _isHovered = false;
    public bool isHovered
    {
        get{ return _isHovered; }
        private set 
        { 
            if(_isHovered != value)
            { 
                _isHovered = value; 

                if(OnHoverCaller != null)
                {
                    OnHoverCaller(value);
                }
            }
        }
    }

    [SerializeField] [ReadOnly] private PressStates _PressState = PressStates.NoInput;
    public PressStates PressState
    {
        get
        {
            return _PressState;
        }

        private set
        {
            if(_PressState != value)
            {
                _PressState = value;

                if(OnPressCaller != null)
                {
                    OnPressCaller(value);
                }
            }
        }
    }

    [SerializeField] [ReadOnly] private float _Distance = 0;
    public float Distance
    {
        get { return _Distance; }
        private set
        {
            // A new value within Mathf.Approximately's tolerance of the old one is neither stored
            // nor announced.
            if(!Mathf.Approximately(_Distance, value))
            {
                _Distance = value; 

                // Propagate Event
                if(OnDistanceCaller != null)
                {
                    OnDistanceCaller(value);
                }
            }   
        }
    }

    [SerializeField] [ReadOnly] private float _ViewAngle = 0;
    public float ViewAngle
    {
        get { return _ViewAngle; }
        private set
        {
            if(!Mathf.Approximately(_ViewAngle, value))
            {
                _ViewAngle = value; 

                 // Propagate Event
                if(OnViewAngleCaller != null)
                {
                    OnViewAngleCaller(value);
                }
            }
        }
    }

    // References
    private Collider _collider;
    /// <summary>
    /// Looked up on first use and cached.
    /// </summary>
    public Collider collider
    {
        get
        {
            if( _collider == null)
            {
                _collider = GetComponent<Collider>();
            }
            
            return _collider;
        }
    }

    /// <summary>
    /// Kept so OnDisable can stop exactly this coroutine.
    /// </summary>
    private Coroutine RenderCoroutine;

    #region Frame Variables
    /// <summary>
    /// Starting at -1 means no frame counts as seen or checked before the first check runs.
    /// </summary>
    int FrameSeenLast = -1;
    int FrameTransformChecksLast = -1;
    #endregion
    

    /// <summary>
    /// The visibility source is chosen once here; a Renderer added later is not used.
    /// </summary>
    protected virtual void Awake()
    {
        // Cache Reference Object
        _VisibilityType = GetComponent<Renderer>() ? VisibilityTypes.Renderer : VisibilityTypes.Collider;
    }

    /// <summary>
    /// Unity stops this coroutine if the object is deactivated, so each enable starts it again.
    /// </summary>
    private void OnEnable()
    {
        // Detection for Objects that are not rendered
        RenderCoroutine = StartCoroutine( DoNoRenderCheck() );
    }

    private void OnDisable()
    {
        StopCoroutine( RenderCoroutine );
    }

    private void Update()
    {
        // The frame guard inside lets other scripts call HandleTransformChecks earlier in the
        // frame without querying twice.
        HandleTransformChecks();
    }

    /// <summary>
    /// Unity calls this once per camera about to render the object, so it can run several times in
    /// one frame.
    /// </summary>
    void OnWillRenderObject()
    {
        if(VisibilityType == VisibilityTypes.Renderer)
        {
            HandleRendererVisibilityCheck();
        }
    }

    /// <summary>
    /// Notify this SelectableObject that mouse hover state changed
    /// </summary>
    public virtual void ReceiveHover(bool isHovered, ClickSelectionManager.SelectableHitInfo Selected)
    {
        // Stores the state; OnHoverEvent fires only if it changed.
        this.isHovered = isHovered;
    }

    public virtual void ReceivePress(PressStates PressState, ClickSelectionManager.SelectableHitInfo Selected)
    {
        this.PressState = PressState;
    }


    /// <summary>
    /// Simple boolean flag updates to keep track of checks
    /// </summary>
    private void HandleRendererVisibilityCheck()
    {
        // Once any camera has marked this frame, later cameras in the same frame are skipped; a
        // camera that QueryEye rejects does not stop the next one from being checked.
        if (FrameSeenLast == Time.frameCount) return;

        // Camera.current is the camera rendering during this callback; a non-null result from
        // QueryEye counts as seen.
        if(Singleton<ClickSelectionManager>.Instance.QueryEye( Camera.current ) != null)
        {
            FrameSeenLast = Time.frameCount;
            isVisible = true;
        }
    }

    /// <summary>
    /// Simple boolean flag updates to keep track of checks
    /// </summary>
    private void HandleBoundsVisibilityCheck()
    {
        // No frame guard is needed since only the coroutine calls this, once per frame.
        if(Singleton<ClickSelectionManager>.Instance.QueryInBounds( collider.bounds) )
        { 
            FrameSeenLast = Time.frameCount;
            isVisible = true; 
        }
    }

    public void HandleTransformChecks()
    {
        if (FrameTransformChecksLast == Time.frameCount) return;
        // Marked before the queries, so a repeat call in the same frame returns early even if a
        // query throws.
        FrameTransformChecksLast = Time.frameCount;

        if(ChecksFor.Contains(CheckTypes.Distance))
        {
            // Evaluated only while the Distance flag is set; otherwise the last value stays.
            Distance = Singleton<ClickSelectionManager>.Instance.QueryDistance(this.transform);
        }

        if(ChecksFor.Contains(CheckTypes.ViewAngle))
        {
            ViewAngle = Singleton<ClickSelectionManager>.Instance.QueryAngleOffset(this.transform);
        }
    }


    private IEnumerator DoNoRenderCheck()
    {
        while(true)
        {
            // We check at the end of the frame
            yield return null;
            // The yield null moves to the next frame and WaitForEndOfFrame then resumes after
            // rendering, so that frame's OnWillRenderObject calls have already updated
            // FrameSeenLast before the test below.
            yield return new WaitForEndOfFrame();

            // Renderer-type objects have no case; their visibility comes only from
            // OnWillRenderObject.
            switch (VisibilityType)
            {
                case VisibilityTypes.Collider:
                    HandleBoundsVisibilityCheck();
                    break;
            }

            // Was this item seen during last frame ?
            if (FrameSeenLast < Time.frameCount)
            {
                isVisible = false;
            }
        }        
    }
}
