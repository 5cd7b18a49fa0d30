using UnityEngine;
using UnityEngine.UI;

namespace ScriptingLibrary {
	/// <summary>
	/// Displays the current FPS using uGUI components.
	/// </summary>
	public class DisplayFPSUI : DisplayFPS {
		[Header("uGUI Components")]
		public UIFadeGroup FPSText;

		internal override void ChangeInDisplaying() {
			FPSText.SetVisible(isDisplaying, false, null);
		} // ChangeInDisplaying

		internal override void ChangeInFPS(float OldFPS) {
			// The text updates only while shown. After showing again it keeps the old reading
			// until FPS next changes.
			if (isDisplaying) {
				FPSText.text.color = GetColor();
				FPSText.text.text = string.Format(FPSFormatting, FPS);
			} //if
		} // ChangeInFPS
	} // DisplayFPSUI
} // ScriptingLibrary
