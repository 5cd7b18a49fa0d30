/*
 * Pairs a target object with the reflected method to call on it.
 */
using UnityEngine;
using System.Reflection;

namespace ScriptingLibrary
{
	namespace Events
	{
		internal struct RawSubscriberInfo
		{
			internal object Target;
			internal MethodInfo Method;
		}
	}
}
