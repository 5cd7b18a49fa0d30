// Stand-in for the I2 Localization plug-in (I2.Loc): the languages of the scene's language source, which the host fills, and the current one.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>The scene's source of languages; it keeps the language chosen from them.</summary>
    public class LanguageSource : MonoBehaviour
    {
        public List<string> Languages = new List<string>();
        internal string current;
    }

    public static class LocalizationManager
    {
        static LanguageSource Source { get { return Object.FindObjectOfType<LanguageSource>(); } }

        public static bool HasLanguage(string name)
        {
            var source = Source;
            return source != null && source.Languages.Contains(name);
        }

        /// <summary>The chosen language, at first the source's first one; only a language of the source can be chosen.</summary>
        public static string CurrentLanguage
        {
            get
            {
                var source = Source;
                if (source == null) { return ""; }
                return source.current ?? (source.Languages.Count > 0 ? source.Languages[0] : "");
            }
            set
            {
                if (!HasLanguage(value) || value == CurrentLanguage) { return; }
                Source.current = value;
                System.Console.WriteLine("Language: " + value);
            }
        }
    }
}
