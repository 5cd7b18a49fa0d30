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

    /// <summary>
    /// Inspector handlers reach callers only as copies on RuntimeEvent; RaiseEvent never invokes
    /// the UnityEvent list itself.
    /// </summary>
    [Serializable]
    public class EventPairWrapper : UnityEvent {
        public delegate void EventProfile();
        private object Broadcaster;

        private EventProfile RuntimeCaller;

        public event EventProfile RuntimeEvent {
            add {
                // Duplicates, meaning the same target and method, are refused only when single
                // subscription is on. This applies to inspector copies too.
                if (RuntimeCaller == null || !isSingleSubscription || !RuntimeCaller.GetInvocationList().Contains(value)) { RuntimeCaller += value; }
            }

            remove { RuntimeCaller -= value; }
        }

        [SerializeField] private bool _isSingleSubscription = true;

        public bool isSingleSubscription { get { return _isSingleSubscription; } }

        public bool isSetup { get { return Broadcaster != null; } }

        protected virtual void RaiseEvent() {
            if (RuntimeCaller != null) { RuntimeCaller(); }
        }

        private List<RawSubscriberInfo> GetRawInspectorSubscribers() {
            List<RawSubscriberInfo> result = new List<RawSubscriberInfo>();

            for (int i = 0; i < GetPersistentEventCount(); i++) {
                // A listener that is off or has lost its target is not copied.
                if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null) { continue; }
                object target = GetPersistentTarget(i);
                // Only parameterless methods match. Otherwise the method is null and the
                // listener is not copied.
                result.Add(new RawSubscriberInfo {Target = target, Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] {})});
            }
            return result;
        }

        private void CopySubscribers(List<RawSubscriberInfo> Subscribers) {
            // The event is looked up by name, so renaming RuntimeEvent breaks copying.
            EventInfo evt = GetType().GetEvent("RuntimeEvent");

            foreach ( RawSubscriberInfo SubscriberInfo in Subscribers ) {
                if (SubscriberInfo.Method != null) { evt.AddEventHandler(this, Delegate.CreateDelegate(evt.EventHandlerType, SubscriberInfo.Target, SubscriberInfo.Method)); }
            }
        }

        public EventProfile Setup(object Broadcaster) {
            // Only the first setup returns the raiser; later calls get null.
            if( isSetup ) { return null; }

            // A null Broadcaster leaves isSetup false.
            this.Broadcaster = Broadcaster;
            CopySubscribers(GetRawInspectorSubscribers());

            return new EventProfile(RaiseEvent);
        }
    }
}
