/*
 * Contract for objects that can be switched on with Activate and off with Deactivate.
 */
using UnityEngine;

namespace ScriptingLibrary
{
	public interface IActivate
	{
		void Activate();
		void Deactivate();
	}
}
