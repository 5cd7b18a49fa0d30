/*
 * Awake gets an invoker from the wrapper's Setup, subscribes PrivateTest to the runtime event,
 * then fires the event once with a null texture and a random value from 0 to 10.
 */
using UnityEngine;
using ScriptingLibrary;

namespace ScriptingLibrary.Events {
	public class EventPairSample : MonoBehaviour {
		[System.Serializable]
		public class SampleEventWrapper : EventPairBroadcasterWrapper<Texture2D, float> { }

		public SampleEventWrapper SampleEvent;
		System.Action<Texture2D, float> SampleEventCaller;

		void Awake() {
			SampleEventCaller = SampleEvent.Setup(this);
			SampleEvent.RuntimeEvent += PrivateTest;
			SampleEventCaller.Invoke(null, Random.Range(0f, 10f));
		} // Awake

		/// <summary>
		/// The caller is cast to this type and compared with this instance, so a caller of any
		/// other type casts to null and logs No.
		/// </summary>
		public void PublicTest(object Caller, Texture2D Tex, float Val) {
			Debug.LogWarning("Public test success @" + Time.time.ToString("f2") + System.Environment.NewLine +
				"Did this script raise the event? " + (Caller as EventPairSample == this ? "Yes" : "No"));
		} // PublicTest

		void PrivateTest(object Caller, Texture2D Tex, float Val) {
			Debug.LogWarning("Private test success @" + Time.time.ToString("f2"));
		} // PrivateTest
	} // EventPairSample
} // ScriptingLibrary.Events
