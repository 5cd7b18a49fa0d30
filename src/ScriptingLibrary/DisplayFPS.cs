using UnityEngine;
using UnityEngine.UI;

namespace ScriptingLibrary {
	/// <summary>
	/// Displays the current FPS with a settable key.
	/// </summary>
	public class DisplayFPS : Singleton<DisplayFPS> {
		#region Data Members
		[Header("FPS State Display")]
		[SerializeField]
		bool _isDisplaying = false;

		[Header("FPS Behavior Settings")]
		[Range(0.1f, 2f)]
		public float CollectionTime = 0.5f;
		[ReadOnly]
		[SerializeField]
		float _FPS = 0f;
		/// <summary>
		/// May hold a fractional frame carried over from the previous window.
		/// </summary>
		float RecordedFrames = 0f;
		float TimeRemaining = 0f;

		[Header("FPS Input Settings")]
		public bool isUsingKey = true;
		public Keys DisplayKey = new Keys(KeyCode.F, KeyCode.F1);
		
		[Header("FPS Display Settings")]
		public Gradient FPSGradient = GetGradientRainbow();
		[Range(30f, 200f)]
		public float FPSGradientMaxFPS = 60f;
		public string FPSFormatting = "<b><size=13>{0:0}</size></b> <size=10>FPS</size>";
		#endregion

		#region Accessors
		/// <summary>
		/// Are we currently displaying? Switching this changes state and calls ChangeInDisplaying.
		/// </summary>
		public bool isDisplaying {
			get { return _isDisplaying; }
			// The hook runs only on a real change. Assigning the same value does nothing.
			set {
				if (_isDisplaying != value) {
					_isDisplaying = value;
					ChangeInDisplaying();
				} //if different
			} //set
		} // isDisplaying

		/// <summary>
		/// The current FPS. This is read only.
		/// </summary>
		public float FPS {
			get { return _FPS; }
			private set {
				// ChangeInFPS fires only when a new window gives a different value.
				if (_FPS != value) {
					float OldFPS = _FPS;
					_FPS = value;
					ChangeInFPS(OldFPS);
				} //if
			} //set
		} // FPS
		#endregion

		#region Static Gradients
		static Gradient GetGradientGreen() {
			return new Gradient() {
				colorKeys = new GradientColorKey[] {
					new GradientColorKey(Color.green, 0f),
					new GradientColorKey(Color.green, 1f),
				},
			};
		} // GetGradientGreen

		/// <summary>
		/// Runs from red at 0 through green at the middle to cyan at FPSGradientMaxFPS.
		/// </summary>
		static Gradient GetGradientRainbow() {
			return new Gradient() {
				colorKeys = new GradientColorKey[] {
					new GradientColorKey(Color.red, 0f),
					new GradientColorKey(new Color(1f, 0.36f, 0f, 0f), 0.25f),
					new GradientColorKey(Color.yellow, 0.33f),
					new GradientColorKey(Color.green, 0.5f),
					new GradientColorKey(Color.green, 0.75f),
					new GradientColorKey(Color.cyan, 1f),
				},
			};
		} // GetGradientRainbow
		#endregion

		/// <summary>
		/// Initialize the behavior of this class. 
		/// </summary>
		internal override void Initialize() {
			TimeRemaining = CollectionTime;
		} // Initialize

		// Update is called once per frame
		void Update () {
			if (isUsingKey && DisplayKey.isPressed) {
				isDisplaying = !isDisplaying;
			} //if

			// Unscaled time keeps the count right while Time.timeScale is changed or zero.
			TimeRemaining -= Time.unscaledDeltaTime;
			if (TimeRemaining <= 0d) {
				// The frame that crosses the window end is split. Example: CollectionTime 0.5 and
				// a 0.02s frame that overshoots by 0.01. Half a frame counts toward this window.
				// The other half and 0.49s carry into the next.
				float TotalOverTime = Mathf.Abs(TimeRemaining);
				float CurrentFrameTime = TotalOverTime / Time.unscaledDeltaTime;
				RecordedFrames += 1 - CurrentFrameTime;
				FPS = RecordedFrames / CollectionTime;
				// Starting the next window short by the overshoot keeps windows back to back, so
				// no time is lost or counted twice.
				TimeRemaining = CollectionTime - TotalOverTime;
				RecordedFrames = CurrentFrameTime;
			} else {
				RecordedFrames++;
			} //if-else
		} // Update

		/// <summary>
		/// Get the color for the current FPS using the gradient.
		/// </summary>
		/// <returns>The calculated color.</returns>
		public Color GetColor() {
			return GetColor(FPS);
		} // GetColor

		/// <summary>
		/// Get the color for the specified FPS from the gradient.
		/// </summary>
		/// <param name="FPS">FPS to evaluate.</param>
		/// <returns>The calculated color.</returns>
		public Color GetColor(float FPS) {
			// Clamping makes any FPS at or above FPSGradientMaxFPS take the end colour. With a max
			// of 60, 30 FPS reads the gradient at 0.5.
			return FPSGradient.Evaluate(Mathf.Clamp01(FPS / FPSGradientMaxFPS));
		} // GetColor

		/// <summary>
		/// Called when isDisplaying value has changed. Does nothing by default.
		/// </summary>
		internal virtual void ChangeInDisplaying() { }

		/// <summary>
		/// Called when FPS has changed.
		/// </summary>
		/// <param name="OldFPS">Self explanitory.</param>
		internal virtual void ChangeInFPS(float OldFPS) { }
	} // DisplayFPS
}
