/*
 * Lets an Inspector-configured UnityEvent be fired with a fixed sender object, in versions for
 * zero to three extra arguments. A Setup call stores the sender and reads the persistent
 * (Inspector-wired) listeners. Each listener whose method matches the EventProfile signature is
 * turned into a delegate and added through RuntimeEvent. Setup returns the class's RaiseEvent as a
 * delegate, and calling that delegate is how the event is fired. Code can also subscribe to
 * RuntimeEvent directly, and the single-subscription flag controls whether the same handler can be
 * added more than once.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Linq;

namespace ScriptingLibrary.Events
{
	/// <summary>
	/// Variant with the sender as the only argument, so persistent methods must take exactly one
	/// object parameter.
	/// </summary>
	[Serializable]
	public class EventPairBroadcasterWrapper : UnityEvent<object>
	{
		/// <summary>
		/// Defaults to true. When true, the RuntimeEvent add accessor ignores a handler that is
		/// already in the invocation list.
		/// </summary>
		[SerializeField]
		private bool _isSingleSubscription = true;

		/// <summary>
		/// Sent as the sender on every raise; being non-null is also what makes isSetup true.
		/// </summary>
		private object Broadcaster;
		private EventProfile RuntimeCaller;

		public event EventProfile RuntimeEvent
		{
			add
			{
				// Delegate equality compares target and method. With the flag on, adding the same
				// instance method twice leaves one entry; with it off there are two, and the
				// method runs twice per raise.
				if (RuntimeCaller == null
					|| !isSingleSubscription
					|| !RuntimeCaller.GetInvocationList().Contains(value))
				{
					RuntimeCaller += value;
				}
			}
			remove
			{
				// Removing a handler that was never added leaves RuntimeCaller unchanged.
				RuntimeCaller -= value;
			}
		}

		public delegate void EventProfile(object sender);

		public bool isSingleSubscription
		{
			get { return _isSingleSubscription; }
		}

		public bool isSetup
		{
			get { return Broadcaster != null; }
		}

		protected virtual void RaiseEvent()
		{
			// Reading the field into a local means the null check and the call use the same
			// delegate, even if the field is reassigned in between.
			var RuntimeCaller = this.RuntimeCaller;
			if (RuntimeCaller != null)
			{
				// Only handlers in RuntimeCaller run here; the base UnityEvent's Invoke is not
				// called, so listeners added with AddListener are not reached.
				RuntimeCaller(Broadcaster);
			}
		}

		private List<RawSubscriberInfo> GetRawInspectorSubscribers()
		{
			var temp = new List<RawSubscriberInfo>();
			object target;
			for (int i = 0; i < GetPersistentEventCount(); i++)
			{
				// A listener that is off or has lost its target is not copied.
				if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null)
				{
					continue;
				}
				target = GetPersistentTarget(i);
				// GetValidMethodInfo looks up the named method taking these argument types and
				// returns null when none fits; null entries stay in the list until CopySubscribers
				// drops them.
				temp.Add(new RawSubscriberInfo()
				{
					Target = target,
					Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] { typeof(object) })
				});
			}
			return temp;
		}

		private void CopySubscribers(List<RawSubscriberInfo> Subscribers)
		{
			// Subscribing through the reflected event runs the add accessor, so copied listeners
			// get the same duplicate check as direct subscribers.
			var e = GetType().GetEvent("RuntimeEvent");
			foreach (var rawSubscriber in Subscribers)
			{
				// Only a method that matches EventProfile exactly is copied.
				if (rawSubscriber.Method != null)
				{
					// CreateDelegate binds the method to its listener target as an EventProfile.
					e.AddEventHandler(this, Delegate.CreateDelegate(e.EventHandlerType, rawSubscriber.Target, rawSubscriber.Method));
				}
			}
		}

		/// <summary>
		/// Call once before raising: a second call returns null and copies nothing. Because isSetup
		/// tests the stored sender, passing null leaves isSetup false, and a later call copies the
		/// listeners again.
		/// </summary>
		public Action Setup(object Broadcaster)
		{
			if (isSetup)
			{
				return null;
			}

			this.Broadcaster = Broadcaster;
			CopySubscribers(GetRawInspectorSubscribers());
			return RaiseEvent;
		}
	}

	/// <summary>
	/// Version with one payload, so persistent methods must take (object, T); abstract, so a
	/// concrete subclass fixes T.
	/// </summary>
	public abstract class EventPairBroadcasterWrapper<T> : UnityEvent<object, T>
	{
		[SerializeField]
		private bool _isSingleSubscription = true;

		private object Broadcaster;
		private EventProfile RuntimeCaller;

		public event EventProfile RuntimeEvent
		{
			add
			{
				if (RuntimeCaller == null
					|| !isSingleSubscription
					|| !RuntimeCaller.GetInvocationList().Contains(value))
				{
					RuntimeCaller += value;
				}
			}
			remove
			{
				RuntimeCaller -= value;
			}
		}

		public delegate void EventProfile(object sender, T e);

		public bool isSingleSubscription
		{
			get { return _isSingleSubscription; }
		}

		public bool isSetup
		{
			get { return Broadcaster != null; }
		}

		/// <summary>
		/// The payload is passed to each handler unchanged, after the stored sender.
		/// </summary>
		protected virtual void RaiseEvent(T e)
		{
			var RuntimeCaller = this.RuntimeCaller;
			if (RuntimeCaller != null)
			{
				RuntimeCaller(Broadcaster, e);
			}
		}

		private List<RawSubscriberInfo> GetRawInspectorSubscribers()
		{
			var temp = new List<RawSubscriberInfo>();
			object target;
			for (int i = 0; i < GetPersistentEventCount(); i++)
			{
				// A listener that is off or has lost its target is not copied.
				if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null)
				{
					continue;
				}
				target = GetPersistentTarget(i);
				// Matching requires the two parameter types (object, T) in that order.
				temp.Add(new RawSubscriberInfo()
				{
					Target = target,
					Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] { typeof(object), typeof(T) })
				});
			}
			return temp;
		}

		private void CopySubscribers(List<RawSubscriberInfo> Subscribers)
		{
			var e = GetType().GetEvent("RuntimeEvent");
			foreach (var rawSubscriber in Subscribers)
			{
				if (rawSubscriber.Method != null)
				{
					e.AddEventHandler(this, Delegate.CreateDelegate(e.EventHandlerType, rawSubscriber.Target, rawSubscriber.Method));
				}
			}
		}

		/// <summary>
		/// The returned Action&lt;T&gt; is the only public way to fire this event; same once-only
		/// contract as the non-generic Setup.
		/// </summary>
		public Action<T> Setup(object Broadcaster)
		{
			if (isSetup)
			{
				return null;
			}

			this.Broadcaster = Broadcaster;
			CopySubscribers(GetRawInspectorSubscribers());
			return RaiseEvent;
		}
	}

	/// <summary>
	/// Version with two payloads; persistent methods must take (object, T0, T1).
	/// </summary>
	public abstract class EventPairBroadcasterWrapper<T0, T1> : UnityEvent<object, T0, T1>
	{
		[SerializeField]
		private bool _isSingleSubscription = true;

		private object Broadcaster;
		private EventProfile RuntimeCaller;

		public event EventProfile RuntimeEvent
		{
			add
			{
				if (RuntimeCaller == null
					|| !isSingleSubscription
					|| !RuntimeCaller.GetInvocationList().Contains(value))
				{
					RuntimeCaller += value;
				}
			}
			remove
			{
				RuntimeCaller -= value;
			}
		}

		public delegate void EventProfile(object sender, T0 e0, T1 e1);

		public bool isSingleSubscription
		{
			get { return _isSingleSubscription; }
		}

		public bool isSetup
		{
			get { return Broadcaster != null; }
		}

		protected virtual void RaiseEvent(T0 e0, T1 e1)
		{
			var RuntimeCaller = this.RuntimeCaller;
			if (RuntimeCaller != null)
			{
				RuntimeCaller(Broadcaster, e0, e1);
			}
		}

		private List<RawSubscriberInfo> GetRawInspectorSubscribers()
		{
			var temp = new List<RawSubscriberInfo>();
			object target;
			for (int i = 0; i < GetPersistentEventCount(); i++)
			{
				// A listener that is off or has lost its target is not copied.
				if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null)
				{
					continue;
				}
				target = GetPersistentTarget(i);
				// A persistent method with fewer or reordered parameters gets a null Method and is
				// skipped when copying.
				temp.Add(new RawSubscriberInfo()
				{
					Target = target,
					Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] { typeof(object), typeof(T0), typeof(T1) })
				});
			}
			return temp;
		}

		private void CopySubscribers(List<RawSubscriberInfo> Subscribers)
		{
			var e = GetType().GetEvent("RuntimeEvent");
			foreach (var rawSubscriber in Subscribers)
			{
				if (rawSubscriber.Method != null)
				{
					e.AddEventHandler(this, Delegate.CreateDelegate(e.EventHandlerType, rawSubscriber.Target, rawSubscriber.Method));
				}
			}
		}

		/// <summary>
		/// Returns null if already set up, otherwise copies the listeners and hands back RaiseEvent
		/// as Action&lt;T0, T1&gt;.
		/// </summary>
		public Action<T0, T1> Setup(object Broadcaster)
		{
			if (isSetup)
			{
				return null;
			}

			this.Broadcaster = Broadcaster;
			CopySubscribers(GetRawInspectorSubscribers());
			return RaiseEvent;
		}
	}

	/// <summary>
	/// Version with three payloads; persistent methods must take (object, T0, T1, T2).
	/// </summary>
	public abstract class EventPairBroadcasterWrapper<T0, T1, T2> : UnityEvent<object, T0, T1, T2>
	{
		[SerializeField]
		private bool _isSingleSubscription = true;

		private object Broadcaster;
		private EventProfile RuntimeCaller;

		public event EventProfile RuntimeEvent
		{
			add
			{
				if (RuntimeCaller == null
					|| !isSingleSubscription
					|| !RuntimeCaller.GetInvocationList().Contains(value))
				{
					RuntimeCaller += value;
				}
			}
			remove
			{
				RuntimeCaller -= value;
			}
		}

		public delegate void EventProfile(object sender, T0 e0, T1 e1, T2 e2);

		public bool isSingleSubscription
		{
			get { return _isSingleSubscription; }
		}

		public bool isSetup
		{
			get { return Broadcaster != null; }
		}

		protected virtual void RaiseEvent(T0 e0, T1 e1, T2 e2)
		{
			var RuntimeCaller = this.RuntimeCaller;
			if (RuntimeCaller != null)
			{
				RuntimeCaller(Broadcaster, e0, e1, e2);
			}
		}

		private List<RawSubscriberInfo> GetRawInspectorSubscribers()
		{
			var temp = new List<RawSubscriberInfo>();
			object target;
			for (int i = 0; i < GetPersistentEventCount(); i++)
			{
				// A listener that is off or has lost its target is not copied.
				if (GetPersistentListenerState(i) == UnityEventCallState.Off || GetPersistentTarget(i) == null)
				{
					continue;
				}
				target = GetPersistentTarget(i);
				// The lookup types are (object, T0, T1, T2), matching EventProfile, so
				// CreateDelegate receives a compatible method.
				temp.Add(new RawSubscriberInfo()
				{
					Target = target,
					Method = GetValidMethodInfo(target, GetPersistentMethodName(i), new Type[] { typeof(object), typeof(T0), typeof(T1), typeof(T2) })
				});
			}
			return temp;
		}

		private void CopySubscribers(List<RawSubscriberInfo> Subscribers)
		{
			var e = GetType().GetEvent("RuntimeEvent");
			foreach (var rawSubscriber in Subscribers)
			{
				if (rawSubscriber.Method != null)
				{
					e.AddEventHandler(this, Delegate.CreateDelegate(e.EventHandlerType, rawSubscriber.Target, rawSubscriber.Method));
				}
			}
		}

		/// <summary>
		/// Same contract as the other Setup methods: the first call with a non-null sender copies
		/// listeners and returns the raiser, and later calls return null.
		/// </summary>
		public Action<T0, T1, T2> Setup(object Broadcaster)
		{
			if (isSetup)
			{
				return null;
			}

			this.Broadcaster = Broadcaster;
			CopySubscribers(GetRawInspectorSubscribers());
			return RaiseEvent;
		}
	}
}
