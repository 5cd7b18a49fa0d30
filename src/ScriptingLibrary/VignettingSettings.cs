/*
 * Snapshots the vignette and chromatic aberration strengths of an image-effect component so they
 * can be written back scaled by a factor, with the two groups chosen separately.
 */
using UnityStandardAssets.ImageEffects;

namespace ScriptingLibrary {
	public partial class CameraManager {
		public class VignettingSettings {
			
			public VignettingSettings( VignetteAndChromaticAberration ToSet ) {
				// A null source leaves every stored value at 0, so later scaling writes zeros.
				if (ToSet == null)
					return;
				
				intensity = ToSet.intensity;
				blur = ToSet.blur;
				blurSpread = ToSet.blurSpread;
				chromaticAberration = ToSet.chromaticAberration;
				axialAberration = ToSet.axialAberration;
				luminanceDependency = ToSet.luminanceDependency;
				blurDistance = ToSet.blurDistance;
			}
			
			public void SetVignettingSettings(VignetteAndChromaticAberration ToSet, float Percent, bool isSettingVignette, bool isSettingCA ) {
				if (isSettingVignette) {
					// Percent is not clamped; 0.5 with a stored intensity of 0.4 writes 0.2.
					ToSet.intensity = Percent * intensity;
					ToSet.blur = Percent * blur;
					ToSet.blurSpread = Percent * blurSpread;
				}
				if (isSettingCA) {
					ToSet.chromaticAberration = Percent * chromaticAberration;
					ToSet.axialAberration = Percent * axialAberration;
					ToSet.luminanceDependency = Percent * luminanceDependency;
					ToSet.blurDistance = Percent * blurDistance;
				}
			}
			
			public float intensity;
			public float blur;
			public float blurSpread;
			public float chromaticAberration;
			public float axialAberration;
			public float luminanceDependency;
			public float blurDistance;
		}
	}
}
