/*
 * Static helpers that turn hardware figures into display strings: the GPU shader level and a byte
 * count with a size suffix.
 */
using UnityEngine;
using ScriptingLibrary;

namespace ScriptingLibrary {
	public class DisplayManager {

		#region - Constructor n' Stuff -
		public DisplayManager() { }
		#endregion


		#region - Methods -
		/// <summary>
		/// Return string of graphic shader level (DX11.0)
		/// </summary>
		/// <returns></returns>
		public static string GetShaderLevel() {
			int ShaderLevel;
			string ReturnedString;

			ShaderLevel = SystemInfo.graphicsShaderLevel;
			// Any value other than the five listed, such as 35, comes back as "Unknown (Shader
			// capability of 35)".
			switch(ShaderLevel) {
				case 50:
					ReturnedString = "DX11.0";
					break;
				case 41:
					ReturnedString = "DX10.1";
					break;
				case 40:
					ReturnedString = "DX10.0";
					break;
				case 30:
					ReturnedString = "Shader Model 3.0";
					break;
				case 20:
					ReturnedString = "Shader Model 2.x";
					break;
				default:
					ReturnedString = "Unknown (Shader capability of " + ShaderLevel + ")";
					break;
			}


			return ReturnedString;

		}


		/// <summary>
		/// Return a byte amount formatted with a size suffix.
		/// </summary>
		/// <param name="Bytes"></param>
		/// <returns></returns>
		public static string GetBytesFormatted(int Bytes) {
			float BytesFormatted;


			// Each branch divides by 1024 once more. For example, 5,242,880 becomes 5120 KB, then
			// 5 MB, printed as "5.00 MB". KB values are printed with no decimals, and negative
			// input falls into this first branch.
			if(Bytes < 1024) {
				return Bytes.ToString() + " B";
			} else if((BytesFormatted = (Bytes / 1024f)) < 1024) {
				return BytesFormatted.ToString("F0") + " KB";
			} else if((BytesFormatted /= 1024f) < 1024) {
				return BytesFormatted.ToString("F2") + " MB";
			}

			// The largest int, 2,147,483,647, prints as "2.00 GB".
			return (BytesFormatted /= 1024).ToString("F2") + " GB";

		}
		#endregion
	}
}
