// Stand-in for Unity's EventSystem and event data (UnityEngine.EventSystems): the scene's event system component and what a pointer event carries.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        /// <summary>The first enabled event system, or null.</summary>
        public static EventSystem current { get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; } }

        void OnEnable() { enabledSystems.Add(this); }

        void OnDisable() { enabledSystems.Remove(this); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
