/*
 * Adapts IHoverSelection handlers to Unity's ExecuteEvents dispatch: the exposed function
 * validates the event data as HoverSelectionEventData and passes it to the handler's
 * OnHoverSelection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ScriptingLibrary {
    public static class CustomExecuteEvents {
        private static void Execute(IHoverSelection Handler, BaseEventData EventData) { Handler.OnHoverSelection(ExecuteEvents.ValidateEventData<HoverSelectionEventData>(EventData)); }
        public static ExecuteEvents.EventFunction<IHoverSelection> hoverSelectionHandler { get { return Execute; } }
    }
}
