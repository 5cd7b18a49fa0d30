/*
 * Sets this object's local position and scale from per-aspect-ratio presets. OnEnable applies the
 * preset for the current ratio and subscribes ChangeScale to the manager's ratio-change event;
 * OnDisable unsubscribes. Position and scale each go through the same fallback chain, and a null
 * result leaves that property unchanged.
 */
using UnityEngine;

namespace ScriptingLibrary {
	public class TransformByAspectRatio : MonoBehaviour {


		#region - Private vars and helper classes -
		/// <summary>
		/// In both fields, a zero vector means the value is not set.
		/// </summary>
		[System.Serializable]
		public class TransformByAspect {
			public Vector3 LocalPosition;
			public Vector3 LocalScale;
		}
		#endregion


		public TransformByAspect Aspect16by9;
		public TransformByAspect Aspect16by10;
		public TransformByAspect Aspect4by3;
		public TransformByAspect Aspect5by4;



		private void OnEnable() {
			// ChangeScale ignores its old-ratio argument, so Aspect16by9 only fills that
			// parameter.
			ChangeScale(Singleton<AspectRatioManager>.Instance.GetAspectRatio(), AspectRatioManager.AspectRatios.Aspect16by9);
			Singleton<AspectRatioManager>.Instance.AspectRatioChangeEvent += ChangeScale;
		}

		private void OnDisable() {
			// When isSetup is false, no unsubscription is attempted.
			if(Singleton<AspectRatioManager>.isSetup) {
				Singleton<AspectRatioManager>.Instance.AspectRatioChangeEvent -= ChangeScale;
			}
		}

		/// <summary>
		/// Position and scale resolve separately, so the position can come from 4:3 while the scale
		/// comes from 16:9.
		/// </summary>
		private void ChangeScale(AspectRatioManager.AspectRatios AspectRatioNew, AspectRatioManager.AspectRatios AspectRatioOld) {
			Vector3? NewPosition = GetPosition(AspectRatioNew);
			Vector3? NewScale = GetScale(AspectRatioNew);

			// Null means no ratio in the chain had a nonzero value, so the transform keeps its
			// current value.
			if(NewPosition != null) {
				transform.localPosition = (Vector3)NewPosition;
			}
			
			if(NewScale != null) {
				transform.localScale = (Vector3)NewScale;
			}
		}


		/// <summary>
		/// Same fallback chain as GetScale. Because zero means unset, a position of exactly (0,0,0)
		/// can never be applied.
		/// </summary>
		private Vector3? GetPosition(AspectRatioManager.AspectRatios AspectRatio) {
			if(AspectRatio == AspectRatioManager.AspectRatios.Aspect5by4) {
				return (Aspect5by4.LocalPosition != Vector3.zero ? Aspect5by4.LocalPosition : GetPosition(AspectRatioManager.AspectRatios.Aspect4by3));
			} else if(AspectRatio == AspectRatioManager.AspectRatios.Aspect4by3) {
				return (Aspect4by3.LocalPosition != Vector3.zero ? Aspect4by3.LocalPosition : GetPosition(AspectRatioManager.AspectRatios.Aspect16by10));
			} else if(AspectRatio == AspectRatioManager.AspectRatios.Aspect16by10) {
				return (Aspect16by10.LocalPosition != Vector3.zero ? Aspect16by10.LocalPosition : GetPosition(AspectRatioManager.AspectRatios.Aspect16by9));
			} else {
				// End of the chain: a zero 16:9 value gives null rather than zero.
				return (Aspect16by9.LocalPosition != Vector3.zero ? Aspect16by9.LocalPosition : (Vector3?)null);
			}
		}

		/// <summary>
		/// Takes the first nonzero LocalScale along 5:4, 4:3, 16:10, 16:9, and any ratio outside
		/// the first three starts at 16:9. Example: asking for 4:3 when 4:3 is zero and 16:10 is
		/// (2,2,2) returns (2,2,2); if all are zero it returns null.
		/// </summary>
		private Vector3? GetScale(AspectRatioManager.AspectRatios AspectRatio) {
			if(AspectRatio == AspectRatioManager.AspectRatios.Aspect5by4) {
				return (Aspect5by4.LocalScale != Vector3.zero ? Aspect5by4.LocalScale : GetScale(AspectRatioManager.AspectRatios.Aspect4by3));
			} else if(AspectRatio == AspectRatioManager.AspectRatios.Aspect4by3) {
				return (Aspect4by3.LocalScale != Vector3.zero ? Aspect4by3.LocalScale : GetScale(AspectRatioManager.AspectRatios.Aspect16by10));
			} else if(AspectRatio == AspectRatioManager.AspectRatios.Aspect16by10) {
				return (Aspect16by10.LocalScale != Vector3.zero ? Aspect16by10.LocalScale : GetScale(AspectRatioManager.AspectRatios.Aspect16by9));
			} else {
				return (Aspect16by9.LocalScale != Vector3.zero ? Aspect16by9.LocalScale : (Vector3?)null);
			}
		}
	}
}
