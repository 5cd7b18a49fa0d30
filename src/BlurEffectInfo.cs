using UnityEngine;

/// <summary>
/// Handles the data for an adjustable BlurEffectConeTap.
/// </summary>
[System.Serializable]
public class BlurEffectInfo
{
    #region Constants
    /// <summary>
    /// Shader.Find looks the shader up by this name, so it must be included in the build to be
    /// found at runtime.
    /// </summary>
    public const string SHADER_DEFAULT = "Hidden/BlurEffectConeTap";
    #endregion

    #region Parameters
    [Header("Component Settings")]
    public Shader shader = null;
    [Range(0, 10)]
    public int iterations = 3;
    [Range(0f, 7f)]
    public float qualityReduction = 1;

    [Header("Use Settings")]
    [Range(0f, 16)]
    public float blurMax = 1.5f;
    #endregion

    #region Initialization
    /// <summary>Intializes the settings for the blur effect.</summary>
    public BlurEffectInfo() : this(null) { }
    /// <summary>Intializes the settings for the blur effect.</summary>
    /// <param name="shader">The shader supplied to handle blurring.</param>
    /// <param name="iterations">The amount of times to run the blur effect.</param>
    /// <param name="qualityReduction">How much to downgrade the blur (in size of blur).</param>
    /// <param name="blurMax">The maximum size of blur to apply.</param>
    public BlurEffectInfo(Shader shader, int iterations=3, float qualityReduction=1f, float blurMax=1.5f)
    {
        // These defaults match the field initializers, so the parameterless constructor gives the
        // same values as a fresh inspector entry.
        this.shader = shader;
        this.iterations = iterations;
        this.qualityReduction = qualityReduction;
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
