/*
 * Turns a sustained pointer hover into a timed selection: while the pointer stays over the object
 * a coroutine raises Percent every frame, and once it leaves another coroutine lowers it again.
 * The Percent setter clamps the value, updates the optional fill image and OnUpdateEvent
 * listeners, and on reaching 1 stops the fill coroutine and calls OnSelect; on reaching 0 it stops
 * the drain coroutine and calls OnEmpty. OnSelect can lock the component, which halts both
 * coroutines and makes pointer events ignored until isLocked is cleared; unlocking resumes filling
 * or draining from the current hover state. Hover and press input from the selection manager is
 * re-sent as pointer events to Receiver, which defaults to this GameObject, so it loops back into
 * OnPointerEnter and OnPointerExit here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ScriptingLibrary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
* HoverSelector Usage: drag and drop to any GameObject which has a Collider
* Troubleshoot:
* -> Make sure there is a HoverGraphicSelectionManager in the current scene
* -> Make sure that the Layer of the gameobject is listed on the GraphicRaycasterLayerMask property of the HoverGraphicSelectionManager
* -> Look through SampleBoilerplates scene for a quick reference
*/

/// <summary>
/// This is a good example of a boilerplate class that extends SelectableObject
/// Serves as a good example of how to process hover and click input from SelectableObject
/// </summary>
public class HoverSelector : SelectableObject, IPointerEnterHandler, IPointerExitHandler
{

    #region Variables

    // These are the "selection events that fire from this component
    public delegate void OnSelectHandler(SelectionEvents SelectionEvent);

    /// <summary>
    /// Receives whatever SelectionEvent is currently occurring
    /// </summary>
    private OnSelectHandler OnSelectCaller;

    public delegate void VoidHandler();

    /// <summary>
    /// Invoked by OnEmpty when Percent drains to 0.
    /// </summary>
    private VoidHandler OnEmptyCaller;

    public delegate void FloatHandler(float Value);

    /// <summary>
    /// Receives the clamped Percent each time it changes, for example to drive a custom progress
    /// display.
    /// </summary>
    private FloatHandler OnUpdateCaller;

    public delegate void BoolHandler(bool isOn);

    /// <summary>
    /// Receives the new lock state, only when isLocked actually changes.
    /// </summary>
    private BoolHandler OnLockCaller;

    [Header("Components")] public Image PercentDisplayerUI;
    /// <summary>
    /// Left unassigned, the Receiver property fills this with this GameObject on first read.
    /// </summary>
    [SerializeField] private GameObject _Receiver;

    // Flags
    [Flags]
    public enum SelectionEvents
    {
        /// <summary>
        /// Values are separate bits, so Select and Click can both be set; BroadcastSelectionTo
        /// sends one event per set bit.
        /// </summary>
        Select = 1 << 0, // 1
        Click = 1 << 1, // 2
    }

    [Header("Selection Settings")] public bool isUsingUnscaledTime = true;
    /// <summary>
    /// Seconds to fill from 0 to 1; with 1 second at 60 frames per second each frame adds about
    /// 0.0167.
    /// </summary>
    [Range(.5f, 3f)] public float FillDuration = 1f;
    /// <summary>
    /// Seconds to drain from 1 back to 0, applied the same way as FillDuration.
    /// </summary>
    [Range(.25f, 3f)] public float EmptyDuration = .5f;

    /// <summary>
    /// When false, OnPointerEnter and OnPointerExit do nothing, which also mutes hovers forwarded
    /// to this GameObject by ReceiveHover.
    /// </summary>
    [Header("Behavior Settings")] public bool isReceivingPointerEvents = true;

    [EnumFlags]
    public SelectionEvents SelectionEvent = SelectionEvents.Click;

    /// <summary>
    /// When true, OnSelect locks the component so the bar stays full until isLocked is cleared.
    /// </summary>
    public bool isSelectionLock = true;

    // COROUTINES
    private Coroutine HoverSelectCoroutine;
    /// <summary>
    /// A null handle means that coroutine is not running; every stop path resets it so HoverStart
    /// and HoverStop can test it.
    /// </summary>
    private Coroutine HoverDeselectCoroutine;

    // POINTER MANAGEMENT
    private List<PointerEventData> HoverPointers = new List<PointerEventData>();

    #endregion

    #region Subscribers/Unsubscribers

    public event OnSelectHandler OnSelectEvent
    {
        add
        {
            // A handler already in the invocation list is not added again, so subscribing twice,
            // such as on repeated enables, still gives one call per event; remove uses plain
            // delegate subtraction.
            if (OnSelectCaller == null || !OnSelectCaller.GetInvocationList().Contains(value))
            {
                OnSelectCaller += value;
            }
        }

        remove { OnSelectCaller -= value; }
    }

    public event VoidHandler OnEmptyEvent
    {
        add
        {
            if (OnEmptyCaller == null || !OnEmptyCaller.GetInvocationList().Contains(value))
            {
                OnEmptyCaller += value;
            }
        }

        remove { OnEmptyCaller -= value; }
    }

    public event FloatHandler OnUpdateEvent
    {
        add
        {
            if (OnUpdateCaller == null || !OnUpdateCaller.GetInvocationList().Contains(value))
            {
                OnUpdateCaller += value;
            }
        }

        remove { OnUpdateCaller -= value; }
    }

    public event BoolHandler OnLockEvent
    {
        add
        {
            if (OnLockCaller == null || !OnLockCaller.GetInvocationList().Contains(value))
            {
                OnLockCaller += value;
            }
        }

        remove { OnLockCaller -= value; }
    }

    #endregion

    #region Properties

    public GameObject Receiver
    {
        get
        {
            if (_Receiver == null)
            {
                _Receiver = this.gameObject;
            }

            return _Receiver;
        }
    }

    public float Percent
    {
        get { return _Percent; }
        private set
        {
            // Notifications fire only when the clamped value differs from the old one, so once
            // Percent sits at 1 or 0 further steps do nothing.
            float _PreviousValue = _Percent;
            _Percent = Mathf.Clamp01(value);
            if (_Percent != _PreviousValue)
            {
                _Percent = Mathf.Clamp01(value);

                if (PercentDisplayerUI != null)
                {
                    PercentDisplayerUI.fillAmount = _Percent;
                }

                if (OnUpdateCaller != null)
                {
                    OnUpdateCaller(_Percent);
                }

                // The raw value is tested, so an overshoot such as 0.98 + 0.05 = 1.03 still counts
                // as full and triggers selection.
                if (value > 1f || Mathf.Approximately(value, 1f))
                {
                    if (HoverSelectCoroutine != null)
                    {
                        // The fill coroutine is stopped before OnSelect so it cannot keep pushing
                        // against the clamp after selection.
                        StopCoroutine(HoverSelectCoroutine);
                        HoverSelectCoroutine = null;
                    }

                    OnSelect();
                }
                else if (value < 0f || Mathf.Approximately(value, 0f))
                {
                    if (HoverDeselectCoroutine != null)
                    {
                        StopCoroutine(HoverDeselectCoroutine);
                        HoverDeselectCoroutine = null;
                    }

                    OnEmpty();
                }
            }
        }
    }

    private float _Percent;

    // Lock/Unlock
    private bool _isLocked;

    /// <summary>
    /// Locking stops both coroutines; unlocking restarts filling or draining according to
    /// isHovered, so the bar catches up with the pointer state it missed while locked.
    /// </summary>
    public virtual bool isLocked
    {
        get { return _isLocked; }
        set
        {
            if (_isLocked != value)
            {
                _isLocked = value;
                if (value)
                {
                    if (HoverSelectCoroutine != null)
                    {
                        StopCoroutine(HoverSelectCoroutine);
                        HoverSelectCoroutine = null;
                    }

                    if (HoverDeselectCoroutine != null)
                    {
                        StopCoroutine(HoverDeselectCoroutine);
                        HoverDeselectCoroutine = null;
                    }
                }

                if (!value)
                {
                    if (isHovered)
                    {
                        HoverStart();
                    }
                    else
                    {
                        HoverStop();
                    }
                }

                if (OnLockCaller != null)
                {
                    OnLockCaller(value);
                }
            }
        }
    }

    /// <summary>
    /// Seconds of hover that the current Percent represents; Percent 0.5 with FillDuration 2 gives
    /// 1.
    /// </summary>
    public float SelectionTime
    {
        get { return Percent * FillDuration; }
    }

    #endregion

    #region Initializers

    private void Awake()
    {
        base.Awake();

        if (PercentDisplayerUI != null)
        {
            // Percent starts at 0 and the setter only writes the image when the value changes, so
            // the image is reset here to start empty.
            PercentDisplayerUI.fillAmount = 0f;
        }
    }

    #endregion

    #region OnSelection Event receivers

    public override void ReceiveHover(bool isHovered, ClickSelectionManager.SelectableHitInfo Selected)
    {
        // Forwarded as pointer enter or exit so hovers from the selection manager follow the same
        // path as EventSystem pointer events.
        base.ReceiveHover(isHovered, Selected);

        if (Receiver != null)
        {
            if (isHovered)
            {
                ExecuteEvents.Execute(Receiver,
                    new PointerEventData(EventSystem.current),
                    ExecuteEvents.pointerEnterHandler);
            }
            else
            {
                ExecuteEvents.Execute(Receiver,
                    new PointerEventData(EventSystem.current),
                    ExecuteEvents.pointerExitHandler
                );
            }
        }
    }

    public override void ReceivePress(PressStates PressState, ClickSelectionManager.SelectableHitInfo Selected)
    {
        base.ReceivePress(PressState, Selected);

        if (Receiver == null) return;

        // Only the Press state becomes a click; other press states are not forwarded.
        if (PressState == PressStates.Press)
        {
            ExecuteEvents.Execute(Receiver,
                new PointerEventData(EventSystem.current),
                ExecuteEvents.pointerClickHandler);
        }
    }

    #endregion

    #region EventSystems Interface definitions

    /// <summary>
    /// Whenever the Pointer starts hovering over something
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Ignored while locked, so a pointer leaving a locked, full selector does not drain it.
        if (!isReceivingPointerEvents || isLocked) return;
        HoverStart();
    }

    /// <summary>
    /// Whenever the Pointer stops hovering over something
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isReceivingPointerEvents || isLocked) return;
        HoverStop();
    }

    #endregion

    #region Others

    /// <summary>
    /// Matches the BoolHandler shape so it can be wired to on/off callbacks; only false unlocks,
    /// true is ignored.
    /// </summary>
    public void UnlockOnDeselect(bool isOn)
    {
        if (!isOn)
        {
            isLocked = false;
        }
    }

    public void FillOnSelect(bool isOn)
    {
        if (isOn)
        {
            // Locking first stops any running coroutines, then HoverStart begins filling; since
            // pointer events are ignored while locked, the fill runs on to 1 and selects.
            isLocked = true;
            HoverStart();
        }
    }

    /// <summary>
    /// This fires when an event on select is triggered
    /// </summary>
    protected virtual void OnSelect()
    {
        if (isSelectionLock)
        {
            // Locked before broadcasting, so listeners reacting to the selection already see
            // isLocked as true.
            isLocked = true;
        }

        if (Receiver != null)
        {
            BroadcastSelectionTo(Receiver);
        }

        if (OnSelectCaller != null)
        {
            OnSelectCaller(SelectionEvent);
        }
    }

    /// <summary>
    /// This fires when an event on empty is triggered
    /// </summary>
    protected virtual void OnEmpty()
    {
        if (OnEmptyCaller != null)
        {
            OnEmptyCaller();
        }
    }

    private void BroadcastSelectionTo(GameObject Receiver)
    {
        if (Receiver == null) return;

        if (SelectionEvent.Contains(SelectionEvents.Select))
        {
            // With both flags set, the select event is sent before the click event.
            ExecuteEvents.Execute(Receiver, new PointerEventData(EventSystem.current), ExecuteEvents.selectHandler);
        }

        if (SelectionEvent.Contains(SelectionEvents.Click))
        {
            ExecuteEvents.Execute(Receiver,
                new PointerEventData(EventSystem.current),
                ExecuteEvents.pointerClickHandler);
        }
    }

    #endregion

    #region Coroutines

    private void HoverStart()
    {
        // A drain in progress is cancelled so filling continues from the current Percent rather
        // than restarting at 0.
        if (HoverDeselectCoroutine != null)
        {
            StopCoroutine(HoverDeselectCoroutine);
            HoverDeselectCoroutine = null;
        }

        // Coroutines cannot run on an inactive GameObject, so nothing starts when it is disabled.
        if (!this.gameObject.activeInHierarchy) return;
        // No new fill starts if one is running or the bar is already full.
        if (HoverSelectCoroutine == null && !Mathf.Approximately(Percent, 1f))
        {
            HoverSelectCoroutine = StartCoroutine(DoHover());
        }
    }

    private void HoverStop()
    {
        if (HoverSelectCoroutine != null)
        {
            StopCoroutine(HoverSelectCoroutine);
            HoverSelectCoroutine = null;
        }

        if (!this.gameObject.activeInHierarchy) return;
        // No drain starts if one is running or the bar is already empty.
        if (HoverDeselectCoroutine == null && !Mathf.Approximately(Percent, 0f))
        {
            HoverDeselectCoroutine = StartCoroutine(DoDehover());
        }
    }

    /// <summary>
    /// Loops forever; it ends only when the Percent setter reaches 1, or when HoverStop or locking
    /// stops it.
    /// </summary>
    private IEnumerator DoHover()
    {
        while (true)
        {
            // Unscaled time keeps the fill moving when Time.timeScale is 0, such as during a
            // pause.
            Percent += (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / FillDuration;
            yield return null;
        }
    }

    private IEnumerator DoDehover()
    {
        while (true)
        {
            // Drains at 1/EmptyDuration per second; with 0.5 seconds, a full bar empties in half a
            // second.
            Percent -= (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / EmptyDuration;
            yield return null;
        }
    }

    #endregion
}
