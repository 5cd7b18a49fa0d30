// Stand-in for Unity's Screen and Resolution, and Application.CaptureScreenshot (UnityEngine): the window's size and mode, held; screenshots are blank.
using System.IO;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        static readonly Resolution desktop = Mode(1920, 1080);

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }

        /// <summary>The full-screen modes of the display the stand-in plays: common sizes up to the desktop's.</summary>
        public static Resolution[] resolutions
        {
            get { return new[] { Mode(640, 480), Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1280, 1024), Mode(1366, 768), Mode(1600, 900), desktop }; }
        }

        /// <summary>In full screen the screen's own mode; in a window the desktop's.</summary>
        public static Resolution currentResolution { get { return fullScreen ? Mode(width, height) : desktop; } }

        static Resolution Mode(int width, int height) { return new Resolution { width = width, height = height }; }

        static Screen() { Reset(); }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        /// <summary>A 1280x720 window, as a new player starts.</summary>
        internal static void Reset() { SetResolution(1280, 720, false); }
    }

    public static partial class Application
    {
        /// <summary>Writes a PNG of the screen's size times superSize; the renderer is not rebuilt, so its pixels are blank.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = superSize > 1 ? superSize : 1;
            File.WriteAllBytes(filename, Texture2D.Png(Screen.width * scale, Screen.height * scale));
        }
    }
}
