using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


namespace ScriptingLibrary {
	/// <summary>
	/// Requires the Text object to display version
	/// </summary>
	[RequireComponent(typeof(UnityEngine.UI.Text))]
	public class UIBuildVersion : UIBase {
		private UnityEngine.UI.Text _VersionText;
		public UnityEngine.UI.Text VersionText {
			get {
				if(_VersionText == null) {
					_VersionText = GetComponent<UnityEngine.UI.Text>();
				}

				return _VersionText;
			}
		}

		/// <summary>
		/// Scenes on which the build version is shown.
		/// </summary>
		public List<SceneManager.SceneInfo> ForcedOn = new List<SceneManager.SceneInfo>();

		public bool isDisplayingUpdateText = true;
		#region - Local Objects -
		private string VersionString;
		private string UpdateStatusString;
		#endregion


		/// <summary>
		/// Subscribes each time the component is enabled, then runs both handlers once so the text
		/// reflects the current state.
		/// </summary>
		private void OnEnable() {
			Singleton<SceneManager>.Instance.OnSceneTransition += SceneChange;
			// Only NextScene is read, so null is passed for the current scene.
			SceneChange(Singleton<SceneManager>.Instance.SceneInfoCurrent, null, false);

			// The flag is checked only here. Setting it later adds no subscription before the next
			// enable, but it does change what SetText prints.
			if(isDisplayingUpdateText) {
				Singleton<BuildManager>.Instance.UpdateStatusEvent += ChangeInUpdateStatus;
				ChangeInUpdateStatus(Singleton<BuildManager>.Instance.UpdateStatus);
			}
			SetVersion();
		}

		/// <summary>
		/// Detaches the handlers that OnEnable attaches, so a disabled version text is not updated.
		/// </summary>
		private void OnDisable() {
			if(Singleton<SceneManager>.isSetup) {
				Singleton<SceneManager>.Instance.OnSceneTransition -= SceneChange;
			}
			if(Singleton<BuildManager>.isSetup) {
				Singleton<BuildManager>.Instance.UpdateStatusEvent -= ChangeInUpdateStatus;
			}
		}


		private void SceneChange(SceneManager.SceneInfoExtended NextScene, SceneManager.SceneInfoExtended CurrentScene, bool isLoadingAdditively) {
			// Visible only on scenes listed in ForcedOn.
			fadeGroup.SetVisible(ForcedOn.Contains(NextScene), false);
		}

		private void ChangeInUpdateStatus(BuildManager.UpdateStates UpdateStatus) {
			UpdateStatusString = "Update Status: " + UpdateStatus.GetDescription();
			SetText();
		}

		public void SetVersion() {
			VersionString = "v  ()";
			SetText();
		}

		public void SetText() {
			// The update line comes first, then the version. A null update string concatenates as
			// empty.
			VersionText.text = (isDisplayingUpdateText ? UpdateStatusString + System.Environment.NewLine : string.Empty) + VersionString;
		}
	}
}
