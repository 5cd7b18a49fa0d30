// Stand-in for Unity's UnityEvent family (UnityEngine.Events): persistent (inspector) listeners called by method name, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>When a persistent listener is called: never (Off), or at run time.</summary>
    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        readonly List<Delegate> runtime = new List<Delegate>();

        public int GetPersistentEventCount() { return persistent.Count; }

        public Object GetPersistentTarget(int index) { return persistent[index].Key; }

        public string GetPersistentMethodName(int index) { return persistent[index].Value; }

        /// <summary>The listener's call state: the host adds each as the inspector does, RuntimeOnly.</summary>
        public UnityEventCallState GetPersistentListenerState(int index) { return UnityEventCallState.RuntimeOnly; }

        /// <summary>The instance method of that name taking exactly those argument types, on the object's class or a base class; null if none.</summary>
        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
        {
            for (var t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                var method = t.GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, argumentTypes, null);
                if (method != null) { return method; }
            }
            return null;
        }

        internal void AddCall(Delegate call) { runtime.Add(call); }

        /// <summary>Calls the persistent listeners of live targets; returns the runtime listeners to call next, as they were before any of these calls.</summary>
        internal Delegate[] InvokePersistent(Type[] types, params object[] args)
        {
            var calls = runtime.ToArray();
            foreach (var listener in persistent.ToArray())
            {
                if (listener.Key == null) { continue; }
                var method = GetValidMethodInfo(listener.Key, listener.Value, types);
                if (method != null) { method.Invoke(listener.Key, BindingFlags.DoNotWrapExceptions, null, args, null); }
            }
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase { }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in InvokePersistent(new[] { typeof(T0) }, arg0)) { call(arg0); } }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in InvokePersistent(new[] { typeof(T0), typeof(T1) }, arg0, arg1)) { call(arg0, arg1); } }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase { }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase { }
}
