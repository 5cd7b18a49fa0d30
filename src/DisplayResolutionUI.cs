using UnityEngine;
using UnityEngine.UI;
using System;
using ScriptingLibrary;

[RequireComponent(typeof(UIFadeGroup))]
[RequireComponent(typeof(Text))]
public class DisplayResolutionUI : UIBase {
	/// <summary>
	/// Is this script handling the fade group's visibility? Toggling this on or off calls SetVisible on the group.
	/// </summary>
	public bool isVisible {
		get { return _isVisible; }
		set {
			if (_isVisible != value) {
				_isVisible = value;
				fadeGroup.SetVisible(value, false, null);
			} // if
		} // set
	} // isVisible
	bool _isVisible = false;

	[Header("Display Options")]
	public bool isDisplayingDesktop = true;
	public bool isDisplayingWindow = true;
	[Header("Input")]
	public Keys ToggleKey = new Keys(KeyCode.F1);
	[Header("Display")]
	public string TextFormatter = "{0} {1} x {2}";
	public string DesktopDisplay = "Desktop";
	public string WindowDisplay = "Window";

	void Awake() {
		// Copies the fade group's starting state without calling SetVisible, so the first key
		// press flips the real state.
		_isVisible = fadeGroup.isStartingVisible;
	} // Awake

	// Update is called once per frame
	void Update () {
		if (ToggleKey.isPressed) {
			isVisible = !isVisible;
		} // if

		// Runs every frame, even while hidden, so the text is current when it appears.
		SetText();
	} // Update

	void SetText() {
		// Gives up to two lines, e.g. "Desktop 1920 x 1080" and "Window 1280 x 720". The newline
		// goes in only when both are enabled.
		text.text = (isDisplayingDesktop ? string.Format(TextFormatter, DesktopDisplay, Screen.currentResolution.width,
			Screen.currentResolution.height) + (isDisplayingWindow ? Environment.NewLine : string.Empty) : string.Empty) +
			(isDisplayingWindow ? string.Format(TextFormatter, WindowDisplay, Screen.width, Screen.height) : string.Empty);
	} // SetText
} // DisplayResolutionUI
