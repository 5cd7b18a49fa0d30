using UnityEngine;

/// <summary>
/// Sets up the parameters for the camera motion blur.
/// </summary>
[System.Serializable]
public class MotionBlurInfo
{
    #region Constants
    /// <summary>
    /// Shader.Find looks the shader up by this name, so it must be included in the build to be
    /// found at runtime.
    /// </summary>
    public const string SHADER_DEFAULT = "Hidden/MotionBlur";
    #endregion

    #region Parameters
    [Header("Component Settings")]
    public Shader shader = null;
    public bool extraBlur = true;
    [Range(0, 128)]
    public int extraBlurSizeReduction = 4;

    /// <summary>
    /// blurMax is multiplied by the manager's 0.0-&gt;1.0 blur value, so a value of 1.0 applies the
    /// full cap, at most 0.92.
    /// </summary>
    [Header("Use Settings")]
    [Range(0f, 0.92f)]
    public float blurMax = 0.92f;
    #endregion

    #region Initialization
    /// <summary>Intializes the settings for the motion blur effect.</summary>
    public MotionBlurInfo() : this(null) { }
    /// <summary>Intializes the settings for the motion blur effect.</summary>
    /// <param name="shader">The shader to assign to the effect.</param>
    /// <param name="extraBlur">If VERY close object motion show be blurred.</param>
    /// <param name="extraBlurSizeReduction">Amount to blur VERY close objects.</param>
    /// <param name="blurMax">The maximum blur to apply.</param>
    public MotionBlurInfo(Shader shader, bool extraBlur=true, int extraBlurSizeReduction=4, float blurMax=0.92f)
    {
        // These defaults match the field initializers, so the parameterless constructor gives the
        // same values as a fresh inspector entry.
        this.shader = shader;
        this.extraBlur = extraBlur;
        this.extraBlurSizeReduction = extraBlurSizeReduction;
        this.blurMax = blurMax;
    }
    /// <summary>Assigns the default shader.</summary>
    public void AssignDefaultShader()
    {
        // Shader.Find returns null when no shader has that name, so the shader can still be null
        // afterwards.
        shader = Shader.Find(SHADER_DEFAULT);
    }
    #endregion
}
