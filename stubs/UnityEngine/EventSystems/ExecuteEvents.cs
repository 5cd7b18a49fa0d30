// Stand-in for Unity's event handler interfaces and ExecuteEvents (UnityEngine.EventSystems): sends an event to the handlers on a GameObject.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>The data as T; throws when it is of another type.</summary>
        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            var valid = data as T;
            if (valid == null) { throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T)); }
            return valid;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (handler, data) => handler.OnPointerEnter(ValidateEventData<PointerEventData>(data)); } }

        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (handler, data) => handler.OnPointerExit(ValidateEventData<PointerEventData>(data)); } }

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (handler, data) => handler.OnPointerClick(ValidateEventData<PointerEventData>(data)); } }

        public static EventFunction<ISelectHandler> selectHandler { get { return (handler, data) => handler.OnSelect(data); } }

        /// <summary>Calls the function on every component of an active target that implements T and is enabled; true if any did.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) { return false; }
            var handlers = target.GetComponents<Component>().OfType<T>()
                .Where(c => !(c is Behaviour) || ((Behaviour)(object)c).isActiveAndEnabled).ToList();
            foreach (var handler in handlers) { functor(handler, eventData); }
            return handlers.Count > 0;
        }
    }
}
