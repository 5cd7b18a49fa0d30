/*
 * Plays a screen border's entrance and exit by pairing width and height rect-percent animators
 * with a fade group, with the enter and exit styles each choosing fading, rect animation or both.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ScriptingLibrary
{
	[ExecuteInEditMode]
	public class UIScreenBorder : UIBase
	{
		public enum BorderStyles { Fade, AnimateRect, Both };

		[Range(0,1)][SerializeField]	private float _Percent;
									public UIRectPercent WidthRectPercent;
									public UIRectPercent HeightRectPercent;

									public BorderStyles EnterStyle;
									public BorderStyles ExitStyle;

									public bool isDebugging;

		#region Getters/Setters


			/// <summary>
			/// Clamps before storing, so 1.4 becomes 1, and pushes that one value to both rects.
			/// </summary>
			public float Percent{
				get{return _Percent;}
				set{
					_Percent = Mathf.Clamp01(value);
					WidthRectPercent.Percent = _Percent;
					HeightRectPercent.Percent = _Percent;
				}
			}
		

		#endregion

		/// <summary>
		/// Hides the group instantly but leaves the object active.
		/// </summary>
		public void ResetState (){
			WidthRectPercent.ResetState();
			HeightRectPercent.ResetState();
			fadeGroup.SetVisibleInstant(false);
		}

		/// <summary>
		/// Without rect animation the rects snap to full size; without Fade the group shows at
		/// once.
		/// </summary>
		public void BorderEnter(){
			if(EnterStyle == BorderStyles.AnimateRect || EnterStyle == BorderStyles.Both){
				WidthRectPercent.AnimateRect(true);
				HeightRectPercent.AnimateRect(true);
			} else {
				WidthRectPercent.Percent = 1;
				HeightRectPercent.Percent = 1;
			}

			if(EnterStyle == BorderStyles.Fade || EnterStyle == BorderStyles.Both){
				fadeGroup.SetVisible(true);
			} else {
				fadeGroup.SetVisibleInstant(true);
			}
		}
		/// <summary>
		/// Fade alone leaves the rect percents unchanged.
		/// </summary>
		public void BorderExit(){
			if(ExitStyle == BorderStyles.AnimateRect){
				// A rect animation that finishes hides the group instantly and deactivates the
				// object, since no fade runs for this style; one that is stopped hides nothing.
				WidthRectPercent.AnimateRect(false, success => { if (success) fadeGroup.SetVisibleInstant(false, true); });
				HeightRectPercent.AnimateRect(false, success => { if (success) fadeGroup.SetVisibleInstant(false, true); });
			} else if(ExitStyle == BorderStyles.Both){
				WidthRectPercent.AnimateRect(false);
				HeightRectPercent.AnimateRect(false);
			}

			// For Both, the rects shrink while the group fades; neither path deactivates the
			// object.
			if(ExitStyle == BorderStyles.Fade || ExitStyle == BorderStyles.Both){
				fadeGroup.SetVisible(false);
			}
		}


	}
}
