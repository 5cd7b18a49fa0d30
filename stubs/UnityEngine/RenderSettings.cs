// Stand-in for Unity's RenderSettings, FogMode, Light and SystemInfo (UnityEngine): scene lighting values held for the scripts; nothing is lit.
namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Color ambientLight { get; set; }
        public static float haloStrength { get; set; }
        public static float flareStrength { get; set; }
        public static float flareFadeSpeed { get; set; }

        static RenderSettings() { Reset(); }

        /// <summary>A new scene's settings.</summary>
        internal static void Reset()
        {
            skybox = null;
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogMode = FogMode.ExponentialSquared;
            fogDensity = 0.01f;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
            haloStrength = 0.5f;
            flareStrength = 1f;
            flareFadeSpeed = 3f;
        }
    }

    public class Light : Behaviour { }

    public static class SystemInfo
    {
        /// <summary>There is no GPU here; the stand-in reports shader model 5.0 (DirectX 11) unless the host sets another level.</summary>
        public static int graphicsShaderLevel { get; internal set; } = 50;
    }
}
