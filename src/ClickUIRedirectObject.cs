using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// Passes hover on as pointer enter/exit and a press as a click to Receiver, after the base class
/// has updated its own state.
/// </summary>
public class ClickUIRedirectObject : SelectableObject
{
    [SerializeField] [Header("UI Component Settings")]
    private GameObject _Receiver;

    public GameObject Receiver
    {
        get
        {
            // Unity's null check also catches a destroyed receiver, which then falls back to this
            // object.
            if(_Receiver == null)
            {
                // Default to self
                _Receiver = this.gameObject;
            }

            return _Receiver;
        }
    }

    public override void ReceiveHover(bool isHovered, ClickSelectionManager.SelectableHitInfo Selected)
    {
        base.ReceiveHover(isHovered, Selected);

        // Ensure that we have an object to redirect to...
        if(Receiver == null)
        {
            return;
        }

        // Propagate hover events to the UI
        if (isHovered)
        {
            ExecuteEvents.Execute<IPointerEnterHandler>(Receiver, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        }
        else
        {
            ExecuteEvents.Execute<IPointerExitHandler>(Receiver, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
        }
    }

    public override void ReceivePress(PressStates PressState, ClickSelectionManager.SelectableHitInfo Selected)
    {
        base.ReceivePress(PressState, Selected);

        // Ensure that we have an object to redirect to...
        if(Receiver == null)
        {
            return;
        }

        // When pressing
        if(PressState == PressStates.Press)
        {
            // Redirect Click
            ExecuteEvents.Execute<IPointerClickHandler>(Receiver, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }
}
