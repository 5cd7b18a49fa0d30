using UnityEngine.Events;

namespace ScriptingLibrary
{
    public static partial class Extensions
    {
        /// <summary>
        /// True when the event already holds Action's method on Target among its inspector
        /// (persistent) listeners.
        /// </summary>
        public static bool isSubscribed(this UnityEvent<bool> Event, UnityEngine.Object Target, UnityAction<bool> Action)
        {
            for (int I = 0; I < Event.GetPersistentEventCount(); I++)
            {
                if (Event.GetPersistentTarget(I) == Target && Event.GetPersistentMethodName(I) == Action.Method.Name) { return true; }
            }
            return false;
        }
    }
}
