/*
 * Event data that carries the hovered GameObject along with the event system to hover selection
 * handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ScriptingLibrary {
    public class HoverSelectionEventData : BaseEventData {
        public GameObject HoveredObject;

        public HoverSelectionEventData(EventSystem eventSystem, GameObject HoveredObject) : base(eventSystem) { this.HoveredObject = HoveredObject; }
    }
}
