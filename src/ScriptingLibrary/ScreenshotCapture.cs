/*
 * Holds a screenshot key and an integer size multiplier.
 */
using UnityEngine;
using ScriptingLibrary;

namespace ScriptingLibrary {
	public class ScreenshotCapture : MonoBehaviour {
		public KeyCode ScreenshotKey = KeyCode.P;
		public int SizeMultiplier = 1;
	} // ScreenshotCapture
} // ScriptingLibrary
