/*
 * Declares enums for localization term types, spreadsheet update modes, JSON binary tags and
 * translation flags.
 */
using UnityEngine;
using System;
using I2.Loc.SimpleJSON;

namespace I2.Loc
{
	public enum eTermType			{ Text, Font, Texture, AudioClip, GameObject, Sprite, Material, Object}
	public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms };
}

namespace I2.Loc.SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}
}

namespace I2.Loc
{
	/// <summary>
	/// Stored as a byte; AutoTranslated_All is 255, with every bit set, so it includes both other
	/// values.
	/// </summary>
	public enum TranslationFlag : byte{
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 2,
		AutoTranslated_All = 255
	};
}
