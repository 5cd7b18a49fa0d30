// The host's side of Unity's events (not Unity API): adds a persistent listener as the inspector does.
using UnityEngine.Events;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Adds a persistent listener: on Invoke, the target's method of that name is called with the event's arguments.</summary>
        public static void AddPersistentListener(UnityEventBase evt, Object target, string methodName)
        {
            evt.persistent.Add(new System.Collections.Generic.KeyValuePair<Object, string>(target, methodName));
        }
    }
}
