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
    public abstract class EventPairWrapper<T0, T1, T2> : UnityEvent<T0, T1, T2> {
        public delegate void EventProfile(T0 e0, T1 e1, T2 e2);
        private object Broadcaster;

        private EventProfile RuntimeCaller;

        public event EventProfile RuntimeEvent {
            add {
                // Duplicates are refused only when single subscription is on. A null RuntimeCaller
                // always accepts the handler.
                if (RuntimeCaller == null || !isSingleSubscription || !RuntimeCaller.GetInvocationList().Contains(value)) { RuntimeCaller += value; }
            }

            remove { RuntimeCaller -= value; }
        }

        [SerializeField] private bool _isSingleSubscription = true;

        public bool isSingleSubscription { get { return _isSingleSubscription; } }

        public bool isSetup { get { return Broadcaster != null; } }

        /// <summary>
        /// Setup's returned raiser binds to this virtual method, so overrides run on every raise.
        /// Only RuntimeEvent is invoked here.
        /// </summary>
        protected virtual void RaiseEvent(T0 e0, T1 e1, T2 e2) {
            if (RuntimeCaller != null) { RuntimeCaller(e0, e1, e2); }
        }

        private List<RawSubscriberInfo> GetRawInspectorSubscribers() {
            List<RawSubscriberInfo> result = new List<RawSubscriberInfo>();

            for (int i = 0; i < GetPersistentEventCount(); i++) {
                // A listener that is off or has lost its target is not copied.
                if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null) { continue; }
                object target = GetPersistentTarget(i);
                // Handlers must take exactly (T0, T1, T2). Otherwise the method is null and
                // the listener is not copied.
                result.Add(new RawSubscriberInfo {Target = target, Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] { typeof( T0 ), typeof( T1 ), typeof( T2 ) })});
            }
            return result;
        }

        private void CopySubscribers(List<RawSubscriberInfo> Subscribers) {
            // Reflection by name: renaming RuntimeEvent breaks copying.
            EventInfo evt = GetType().GetEvent("RuntimeEvent");

            foreach ( RawSubscriberInfo SubscriberInfo in Subscribers ) {
                if (SubscriberInfo.Method != null) { evt.AddEventHandler(this, Delegate.CreateDelegate(evt.EventHandlerType, SubscriberInfo.Target, SubscriberInfo.Method)); }
            }
        }

        public EventProfile Setup(object Broadcaster) {
            // Only the first call returns the raiser; later calls get null.
            if( isSetup ) { return null; }

            // Passing null keeps isSetup false, so the next call copies again.
            this.Broadcaster = Broadcaster;
            CopySubscribers(GetRawInspectorSubscribers());

            return new EventProfile(RaiseEvent);
        }
    }
}
