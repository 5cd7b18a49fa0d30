// Stand-in for Unity's Standard Assets image effects (VignetteAndChromaticAberration) and the adjustable blur effects: the effects are not rebuilt; they hold their values.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity;
        public float blur;
        public float blurSpread;
        public float chromaticAberration;
        public float axialAberration;
        public float luminanceDependency;
        public float blurDistance;
    }
}

public class BlurEffectAdjustable : MonoBehaviour
{
    public Shader shader;
    public int iterations;
    public float qualityReduction;
    public float blurSpread;
}

public class MotionBlurAdjustable : MonoBehaviour
{
    public Shader shader;
    public bool extraBlur;
    public int extraBlurSizeReduction;
    public float blurAmount;
}
