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
    public abstract class EventPairWrapper<T0, T1> : UnityEvent<T0, T1> {
        public delegate void EventProfile(T0 e0, T1 e1);
        private object Broadcaster;

        private EventProfile RuntimeCaller;

        public event EventProfile RuntimeEvent {
            add {
                // Equality means the same target and method. Inspector copies pass through this
                // check as well, so duplicate inspector entries collapse to one.
                if (RuntimeCaller == null || !isSingleSubscription || !RuntimeCaller.GetInvocationList().Contains(value)) { RuntimeCaller += value; }
            }

            remove { RuntimeCaller -= value; }
        }

        [SerializeField] private bool _isSingleSubscription = true;

        public bool isSingleSubscription { get { return _isSingleSubscription; } }

        public bool isSetup { get { return Broadcaster != null; } }

        /// <summary>
        /// The null check lets the event be raised with no subscribers at all.
        /// </summary>
        protected virtual void RaiseEvent(T0 e0, T1 e1) {
            if (RuntimeCaller != null) { RuntimeCaller(e0, e1); }
        }

        private List<RawSubscriberInfo> GetRawInspectorSubscribers() {
            List<RawSubscriberInfo> result = new List<RawSubscriberInfo>();

            for (int i = 0; i < GetPersistentEventCount(); i++) {
                // A listener that is off or has lost its target is not copied.
                if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null) { continue; }
                object target = GetPersistentTarget(i);
                // The parameters must be exactly (T0, T1) in that order. A listener with a null
                // method is not copied.
                result.Add(new RawSubscriberInfo {Target = target, Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] { typeof( T0 ), typeof( T1 ) })});
            }
            return result;
        }

        private void CopySubscribers(List<RawSubscriberInfo> Subscribers) {
            // The event is looked up by name on the subclass, so renaming RuntimeEvent breaks
            // copying.
            EventInfo evt = GetType().GetEvent("RuntimeEvent");

            foreach ( RawSubscriberInfo SubscriberInfo in Subscribers ) {
                if (SubscriberInfo.Method != null) { evt.AddEventHandler(this, Delegate.CreateDelegate(evt.EventHandlerType, SubscriberInfo.Target, SubscriberInfo.Method)); }
            }
        }

        public EventProfile Setup(object Broadcaster) {
            // Only the first setup returns the raiser; repeat calls return null.
            if( isSetup ) { return null; }

            this.Broadcaster = Broadcaster;
            // This copies the inspector list as it stands now. Later Inspector edits never reach
            // RuntimeEvent.
            CopySubscribers(GetRawInspectorSubscribers());

            return new EventProfile(RaiseEvent);
        }
    }
}
