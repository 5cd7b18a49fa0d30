using UnityEngine;
using System;

namespace ScriptingLibrary
{
	/// <summary>
	/// Provides a way to control the color of the AnimationCurve on the inspector
	/// It takes floats or integers for RGB values, alpha is always 255
	/// Should be only used for AnimationCurve otherwise it will crash!!!
	///
	/// USAGE : [AnimationCurveColor(128, 128, 255)] or [AnimationCurveColor(.5f, .5f, 1f)]
	/// </summary>
	public class AnimationCurveColorAttribute : PropertyAttribute
	{
		public Color CurveColor = Color.green;

		public AnimationCurveColorAttribute(float r, float g, float b)
		{
			CurveColor = new Color(r, g, b, 1f);
		}

		public AnimationCurveColorAttribute(int r, int g, int b)
		{
			// Convert.ToByte throws for values outside 0 to 255.
			CurveColor = new Color32(Convert.ToByte(r), Convert.ToByte(g), Convert.ToByte(b), 255);
		}
	}

	/// <summary>
	/// This attribute allows to customize a field in the Inspector for labelling purpose.
	/// It takes a LabelTextOverride and LabelTooltipOverride for the label name and tooltip.
	/// You can also use isReadOnly as a safeguard. Style allows you to customize the appeareance of the label.
	///
	/// USAGE : [CustomLabel("Player", "Player's Name")]
	/// </summary>
	public class CustomLabelAttribute : PropertyAttribute
	{
		public const string DEBUG_SUFFIX = " <i><color=#dd0000ff>(debug)</color></i>";
		public const string READONLY_SUFFIX = " <i><color=#ffbb00ff>(readonly)</color></i>";
		public const string STATIC_SUFFIX = " <i><color=#00ffffff>(static)</color></i>";

		public string LabelTextOverride;// The label name
		public string LabelTooltipOverride;// The label tooltip

		public bool isRichText;
		public bool isReadOnly;// Other safeguard

		public EditorStylesEnum Style;

		/// <summary>
		/// Empty text and tooltip, with only the style chosen.
		/// </summary>
		public CustomLabelAttribute(EditorStylesEnum Style) : this(string.Empty, string.Empty, false, false, Style)
		{
		}

		public CustomLabelAttribute(string LabelTextOverride, string LabelTooltipOverride = "", bool isRichText = false, bool isReadOnly = false, EditorStylesEnum Style = EditorStylesEnum.Label)
		{
			this.LabelTextOverride = LabelTextOverride;
			this.LabelTooltipOverride = LabelTooltipOverride;
			this.isRichText = isRichText;
			this.isReadOnly = isReadOnly;
			this.Style = Style;
		}

		public static GUIStyle GetGUIStyle(EditorStylesEnum Style)
		{
			// The style argument is ignored; every style gives the plain label.
			return GUI.skin.label;
		}

		public GUIStyle GetGUIStyle()
		{
			GUIStyle GUIStyle = GetGUIStyle(Style);

			if (isRichText)
			{
				// Copied before enabling rich text so the shared skin style is left unchanged.
				GUIStyle = new GUIStyle(GUIStyle);
				GUIStyle.richText = true;
			}

			return GUIStyle;
		}
	}

	/// <summary>
	/// Flags [EnumFlags]
	/// </summary>
	public class EnumFlagsAttribute : PropertyAttribute
	{
		public EnumFlagsAttribute()
		{
		}
	}

	/// <summary>
	/// ReadOnly [ReadOnly]
	/// </summary>
	public class ReadOnlyAttribute : PropertyAttribute
	{
		public ReadOnlyAttribute()
		{
		}
	}
}
