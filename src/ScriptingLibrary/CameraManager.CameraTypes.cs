/*
 * Declares the categories of camera the camera manager distinguishes, as a nested enum.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace ScriptingLibrary {
	public partial class CameraManager : Singleton<CameraManager> {
		public enum CameraTypes {
			EndStage,
			Main,
			Cursor,
			GUI
		} // CameraTypes
	} // CameraManager
} // ScriptingLibrary
