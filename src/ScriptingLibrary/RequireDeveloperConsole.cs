/*
 * Contract for objects that draw their own developer console GUI with the given styles.
 */
using UnityEngine;

namespace ScriptingLibrary
{
	public interface RequireDeveloperConsole
	{
		void DeveloperConsoleGUI(GUIStyle LabelStyle, GUIStyle ToggleStyle);
	}
}
