/*
 * While displaying, draws the inherited FPS value as an immediate-mode GUI label, colored by the
 * gradient and right-aligned, so DisplayRect.x counts inward from the aspect manager's GUI width.
 */
using UnityEngine;

namespace ScriptingLibrary {
	/// <summary>
	/// Displays the current FPS on the GUI.
	/// </summary>
	public class DisplayFPSOnGUI : DisplayFPS {
		[Header("GUI Display Settings")]
		public Rect DisplayRect = new Rect(0f, 0f, 45f, 20f);
		
		void OnGUI () {
			if (!isDisplaying) { return; }
			GUITools.AutoResize();
			GUI.color = FPSGradient.Evaluate(Mathf.Clamp01(FPS / FPSGradientMaxFPS));
			GUI.Label(new Rect(Singleton<AspectRatioManager>.Instance.GUIScreenWidth - DisplayRect.x - DisplayRect.width,
				DisplayRect.y, DisplayRect.width, DisplayRect.height),
				string.Format(FPSFormatting, FPS));
		} // OnGUI
	} // DisplayFPSOnGUI
} // ScriptingLibrary
