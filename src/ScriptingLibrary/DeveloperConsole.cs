/*
 * Singleton holding console settings (toggle key, screen rect, active flag and a callback taking
 * two GUI styles) plus a static helper that puts spaces into enum-style names.
 */
using UnityEngine;

namespace ScriptingLibrary {
	public class DeveloperConsole : Singleton<DeveloperConsole> {
		public Keys ConsoleKey = new Keys(KeyCode.BackQuote);
		public Rect ConsoleLocation = new Rect(25f, 25f, 300f, 350f);
		bool _isConsoleActive;
		public bool isConsoleActive {
			get { return _isConsoleActive; }
			private set {
				if (_isConsoleActive != value) {
					_isConsoleActive = value;
				}
			}
		}
		public System.Action<GUIStyle, GUIStyle> MinigameConsole;

		internal override void Initialize() {
		} // Initialize

		#region Miscellaneous Utilities
		public static string AddSpacesToEnum(string EnumAsString, bool isPreservingAcronyms) {
			string FormattedString = string.Empty;
			FormattedString += EnumAsString[0];
			for (int i = 1; i < EnumAsString.Length; ++i) {
				if (char.IsUpper(EnumAsString[i])) {
					// A space goes before a capital that follows any non-space, non-capital
					// character. With acronyms preserved, a space also goes before the last
					// capital of a run when a lowercase letter follows: "HTTPServer" becomes "HTTP
					// Server", and without the flag it stays unchanged.
					if ((EnumAsString[i - 1] != ' ' && !char.IsUpper(EnumAsString[i - 1])) || (isPreservingAcronyms && char.IsUpper(EnumAsString[i - 1])
						&& i < EnumAsString.Length - 1 && !char.IsUpper(EnumAsString[i + 1]))) {
						FormattedString += ' ';
					}
				}
				FormattedString += EnumAsString[i];
			}
			return FormattedString;
		} // AddSpacesToEnum
		#endregion
	} // DeveloperConsole
}
