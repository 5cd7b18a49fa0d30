/*
 * Lets code that is not a MonoBehaviour start and stop coroutines through the singleton's
 * MonoBehaviour. It also supplies a wait that ignores time scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ScriptingLibrary
{
public class CoroutineManager : Singleton<CoroutineManager>
{
	#region Singleton Overrides
		// Initial setup
		internal override void Initialize(){ }
	#endregion
	
	#region General Methods
		public static Coroutine StartCoroutine(IEnumerator CoroutineTemplate) { return ((MonoBehaviour)Instance).StartCoroutine(CoroutineTemplate); }
		public static void StopCoroutine(Coroutine CoroutineInstance) { ((MonoBehaviour)Instance).StopCoroutine(CoroutineInstance); }
		/// <summary>
		/// Checks once per frame against unscaled time, so the wait still ends while Time.timeScale
		/// is 0. For example, 2 seconds requested at time 10 finishes on the first frame at or
		/// after 12.
		/// </summary>
		public static IEnumerator WaitForUnscaledSeconds(float WaitTime)
		{
			float endTime = Time.unscaledTime + WaitTime;
			while (Time.unscaledTime < endTime) { yield return null; }
		}
	#endregion
}
}
