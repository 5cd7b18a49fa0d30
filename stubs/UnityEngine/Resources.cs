// Stand-in for Unity's Resources (UnityEngine): loads the assets the host registered by path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> assets = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The asset at that path, built once outside the scene; null when none is registered.</summary>
        public static Object Load(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset) && asset != null) { return asset; }
            Func<Object> build;
            if (!assets.TryGetValue(path, out build)) { return null; }
            return loaded[path] = Runtime.BuildAsset(build);
        }

        internal static void Reset()
        {
            assets.Clear();
            loaded.Clear();
        }
    }
}
