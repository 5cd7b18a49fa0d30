using UnityEngine;


namespace ScriptingLibrary {
	/// <summary>
	/// Toolkit for OnGUI changes.
	/// </summary>
	public class GUITools {

		#region - Constructors and such -

		public GUITools() { }
		#endregion


		#region - methods.. -
		/// <summary>
		/// When ran from OnGUI, "corrects" the scale of any elements on the GUI.
		/// Optimal is to run immediately after "BeginGUI".  Results are only until
		/// EndGUI.
		/// </summary>
		/// <param name="screenWidth"></param>
		/// <param name="screenHeight"></param>
		public static void AutoResize(int screenWidth, int screenHeight) {
			// Scales the actual screen against the design size. A 1280x720 design on 1920x1080
			// scales by 1.5 on both axes, while a different aspect stretches unevenly. Float
			// division means a zero design size gives infinity rather than an exception.
			Vector2 ResizeRatio = new Vector2((float)Screen.width / (float)screenWidth, (float)Screen.height / (float)screenHeight);
			// Replaces GUI.matrix outright, so any matrix set earlier is discarded.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(ResizeRatio.x, ResizeRatio.y, 1));
		}

		/// <summary>
		/// Same as AutoResize, but uses the current Singletons screen width/height.
		/// </summary>
		public static void AutoResize() {
			AutoResize(Singleton<AspectRatioManager>.Instance.GUIScreenWidth, Singleton<AspectRatioManager>.Instance.GUIScreenHeight);
		}


		#endregion


	}
}
