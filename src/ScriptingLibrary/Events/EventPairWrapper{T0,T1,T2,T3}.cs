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
    public abstract class EventPairWrapper<T0, T1, T2, T3> : UnityEvent<T0, T1, T2, T3> {
        public delegate void EventProfile(T0 e0, T1 e1, T2 e2, T3 e3);
        private object Broadcaster;

        private EventProfile RuntimeCaller;

        public event EventProfile RuntimeEvent {
            add {
                // Same target and method counts as a duplicate, and it is refused only in
                // single-subscription mode. Copied inspector handlers are checked too.
                if (RuntimeCaller == null || !isSingleSubscription || !RuntimeCaller.GetInvocationList().Contains(value)) { RuntimeCaller += value; }
            }

            remove { RuntimeCaller -= value; }
        }

        [SerializeField] private bool _isSingleSubscription = true;

        public bool isSingleSubscription { get { return _isSingleSubscription; } }

        public bool isSetup { get { return Broadcaster != null; } }

        protected virtual void RaiseEvent(T0 e0, T1 e1, T2 e2, T3 e3) {
            // Inspector handlers run only as copies on RuntimeEvent; the UnityEvent list is never
            // invoked here.
            if (RuntimeCaller != null) { RuntimeCaller(e0, e1, e2, e3); }
        }

        private List<RawSubscriberInfo> GetRawInspectorSubscribers() {
            List<RawSubscriberInfo> result = new List<RawSubscriberInfo>();

            for (int i = 0; i < GetPersistentEventCount(); i++) {
                // A listener that is off or has lost its target is not copied.
                if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null) { continue; }
                object target = GetPersistentTarget(i);
                // The method must take exactly (T0, T1, T2, T3). A mismatch gives null, and
                // the listener is not copied.
                result.Add(new RawSubscriberInfo {Target = target, Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] { typeof( T0 ), typeof( T1 ), typeof( T2 ), typeof( T3 ) })});
            }
            return result;
        }

        private void CopySubscribers(List<RawSubscriberInfo> Subscribers) {
            // The event is found by name, so renaming RuntimeEvent breaks copying.
            EventInfo evt = GetType().GetEvent("RuntimeEvent");

            foreach ( RawSubscriberInfo SubscriberInfo in Subscribers ) {
                if (SubscriberInfo.Method != null) { evt.AddEventHandler(this, Delegate.CreateDelegate(evt.EventHandlerType, SubscriberInfo.Target, SubscriberInfo.Method)); }
            }
        }

        public EventProfile Setup(object Broadcaster) {
            // Only the first setup returns the raiser; repeat calls return null.
            if( isSetup ) { return null; }

            this.Broadcaster = Broadcaster;
            // This is a snapshot of the inspector list. Inspector edits after setup don't reach
            // RuntimeEvent.
            CopySubscribers(GetRawInspectorSubscribers());

            return new EventProfile(RaiseEvent);
        }
    }
}
