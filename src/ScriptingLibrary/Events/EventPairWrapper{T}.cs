using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine;

namespace ScriptingLibrary.Events {
    //- This class is capable of wrapping an Events supporting up to 4 types
    //- All exposed Events must be tagged with the [Serializable] attribute in order for the object to be properly deserialized in the Unity Inspector
    //- Note: Your methods need to implement the correct parameters of the Event, otherwise it will not be capable of copying

    //- This is a mandatory feature to synchronize your events instance with the Unity Inspector's subscriptions
    public abstract class EventPairWrapper<T> : UnityEvent<T> {
        public delegate void EventProfile(T e);
        private object Broadcaster;

        private EventProfile RuntimeCaller;

        public event EventProfile RuntimeEvent {
            add {
                // An empty list always accepts. With single subscription off, the same handler can
                // be added repeatedly and then runs once per add.
                if (RuntimeCaller == null || !isSingleSubscription || !RuntimeCaller.GetInvocationList().Contains(value)) { RuntimeCaller += value; }
            }

            remove { RuntimeCaller -= value; }
        }

        [SerializeField] private bool _isSingleSubscription = true;

        public bool isSingleSubscription { get { return _isSingleSubscription; } }

        public bool isSetup { get { return Broadcaster != null; } }

        /// <summary>
        /// Setup's returned raiser binds to this virtual method, so an override runs on every
        /// raise. Inspector handlers run only as copies on RuntimeEvent.
        /// </summary>
        protected virtual void RaiseEvent(T e) {
            if (RuntimeCaller != null) { RuntimeCaller(e); }
        }

        private List<RawSubscriberInfo> GetRawInspectorSubscribers() {
            List<RawSubscriberInfo> result = new List<RawSubscriberInfo>();

            for (int i = 0; i < GetPersistentEventCount(); i++) {
                // A listener that is off or has lost its target is not copied.
                if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null) { continue; }
                object target = GetPersistentTarget(i);
                // This looks for a method taking exactly one T. A mismatch yields a null method,
                // and the listener is not copied.
                result.Add(new RawSubscriberInfo {Target = target, Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] { typeof(T) })});
            }
            return result;
        }

        private void CopySubscribers(List<RawSubscriberInfo> Subscribers) {
            // The event is found by name on the concrete subclass, so renaming RuntimeEvent breaks
            // copying.
            EventInfo evt = GetType().GetEvent("RuntimeEvent");

            foreach ( RawSubscriberInfo SubscriberInfo in Subscribers ) {
                if (SubscriberInfo.Method != null) { evt.AddEventHandler(this, Delegate.CreateDelegate(evt.EventHandlerType, SubscriberInfo.Target, SubscriberInfo.Method)); }
            }
        }

        public EventProfile Setup(object Broadcaster) {
            // A second call returns null, so only the first caller can raise the event.
            if( isSetup ) { return null; }

            this.Broadcaster = Broadcaster;
            CopySubscribers(GetRawInspectorSubscribers());

            return new EventProfile(RaiseEvent);
        }
    }
}
