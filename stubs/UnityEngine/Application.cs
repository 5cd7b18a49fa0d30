// Stand-in for Unity's Application (UnityEngine): paths, language, quitting and level loading by build index.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public class AsyncOperation : YieldInstruction
    {
        internal bool additive;
        internal int level;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static partial class Application
    {
        static string _persistentDataPath;
        internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        /// <summary>
        /// This stub fixes isPlaying at true. In Unity it is false in the editor outside play mode,
        /// so here edit-mode branches, such as ValuePlayerObject's HandlePercentEditorUpdate path,
        /// never run.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        internal static bool quitRequested;

        /// <summary>From the process's UI culture: its neutral culture's English name, without spaces and brackets.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != culture && !culture.Equals(CultureInfo.InvariantCulture)) { culture = culture.Parent; }
                string name = new string(culture.EnglishName.Where(char.IsLetter).ToArray());
                SystemLanguage language;
                return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        /// <summary>A folder kept between runs; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string name = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "UnityPlayer";
                    _persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name);
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            internal set { _persistentDataPath = value; }
        }

        public static void Quit()
        {
            Runtime.Broadcast("OnApplicationQuit");
            quitRequested = true;
        }

        public static AsyncOperation LoadLevelAsync(int index) { return Load(index, false); }

        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Load(index, true); }

        static AsyncOperation Load(int index, bool additive)
        {
            if (!levels.ContainsKey(index))
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var load = new AsyncOperation { level = index, additive = additive };
            loads.Add(load);
            return load;
        }

        /// <summary>Each frame a load reaches 0.9; it switches once its activation is allowed.</summary>
        internal static void AdvanceLoads()
        {
            foreach (var load in loads.ToArray())
            {
                // A load finishes in about a frame here, not over real loading time. Its first
                // AdvanceLoads jumps progress straight to 0.9, the value at which Unity also holds
                // a load whose activation is not allowed. The level switches on the next call
                // where allowSceneActivation is true.
                if (load.progress < 0.9f) { load.progress = 0.9f; continue; }
                if (!load.allowSceneActivation) { continue; }
                loads.Remove(load);
                if (!load.additive)
                {
                    foreach (var root in Runtime.roots.ToArray()) { if (!root.keptOnLoad) { Runtime.DestroyNow(root); } }
                }
                Runtime.BeginLoad();
                try { levels[load.level](); }
                finally { Runtime.EndLoad(); }
                load.progress = 1f;
                load.isDone = true;
                if (!load.additive) { Runtime.Broadcast("OnLevelWasLoaded", load.level); }
            }
        }
    }
}
