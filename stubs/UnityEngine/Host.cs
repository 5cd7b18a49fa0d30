// The host's side of the Unity stand-in (not Unity API): builds scenes, steps frames, sets input and resets the engine.
using System;
using System.Linq;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Builds objects as a scene load does: Awake and OnEnable run once every object and field is in place.</summary>
        public static void LoadScene(Action build)
        {
            Runtime.BeginLoad();
            try { build(); }
            finally { Runtime.EndLoad(); }
        }

        /// <summary>Registers a scene of the build under its index, for Application.LoadLevelAsync.</summary>
        public static void RegisterScene(int index, Action build) { Application.levels[index] = build; }

        /// <summary>Registers an asset for Resources.Load; it is built outside the scene on its first load.</summary>
        public static void RegisterResource(string path, Func<Object> build) { Resources.assets[path] = build; }

        public static void SetLayerName(int layer, string name) { LayerMask.names[layer] = name; }

        /// <summary>Sets the shader level that SystemInfo reports, as another graphics card would.</summary>
        public static void SetShaderLevel(int level) { SystemInfo.graphicsShaderLevel = level; }

        /// <summary>Runs one frame of the given length in seconds (unscaled).</summary>
        public static void Step(float seconds = 1f / 60f) { Runtime.Frame(seconds); }

        /// <summary>Runs frames of frameSeconds until that many seconds have passed.</summary>
        public static void Run(float seconds, float frameSeconds = 1f / 60f)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / frameSeconds));
            for (int i = 0; i < frames; i++) { Step(frameSeconds); }
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) { Input.held.Add(key); }
            else { Input.held.Remove(key); }
        }

        public static void SetMouseButton(int button, bool held) { SetKey(KeyCode.Mouse0 + button, held); }

        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches.Clear();
            Input.touches.AddRange(touches);
        }

        /// <summary>Sends OnApplicationFocus to every live script.</summary>
        public static void SetFocus(bool focused) { Runtime.Broadcast("OnApplicationFocus", focused); }

        public static bool quitRequested { get { return Application.quitRequested; } }

        /// <summary>Destroys every object and clears the clocks, input, layers, scenes, assets and pending work; saved data moves to the given folder.</summary>
        public static void Reset(string persistentDataPath)
        {
            Runtime.Reset();
            Time.Reset();
            Input.Reset();
            LayerMask.Reset();
            Physics.Reset();
            Resources.Reset();
            Runtime.ResetRendering();
            Application.levels.Clear();
            Application.loads.Clear();
            Application.quitRequested = false;
            Application.persistentDataPath = persistentDataPath;
        }
    }
}
