/*
 * Enumerates editor GUI styles; member names mirror the properties of Unity's EditorStyles with a
 * capitalized first letter. Values are implicit and count up from 0 for BoldLabel, so inserting or
 * reordering members shifts any stored values.
 */
namespace ScriptingLibrary
{
	public enum EditorStylesEnum
	{
		BoldLabel,
		CenteredGreyMiniLabel, 
		ColorField, 
		Foldout,
		FoldoutPreDrop,
		HelpBox,
		InspectorDefaultMargins,
		InspectorFullWidthMargins,
		Label,
		LargeLabel,
		LayerMaskField,
		MiniBoldLabel,
		MiniButton,
		MiniButtonLeft,
		MiniButtonMid,
		MiniButtonRight,
		MiniLabel,
		MiniTextField,
		NumberField,
		ObjectField,
		ObjectFieldMiniThumb,
		ObjectFieldThumb,
		Popup,
		RadioButton,
		TextArea,
		TextField,
		Toggle,
		ToggleGroup,
		Toolbar,
		ToolbarButton,
		ToolbarDropDown,
		ToolbarPopup,
		ToolbarTextField,
		WhiteBoldLabel,
		WhiteLabel,
		WhiteLargeLabel,
		WhiteMiniLabel,
		WordWrappedLabel,
		WordWrappedMiniLabel
	}
}
