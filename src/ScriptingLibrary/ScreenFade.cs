using UnityEngine;
using System;
using System.Collections;

namespace ScriptingLibrary
{
    /// <summary>
    /// The manager for handling the fading in and out of the entire window.
    /// </summary>
    public abstract class ScreenFadeManager : Singleton<ScreenFadeManager>
    {
        /// <summary>
        /// The method called to execute a fade in action and call the FadeComplete when done.
        /// </summary>
        /// <param name="FadeComplete">Callback to call after the fade is finished.</param>
        /// <param name="FadeTimeOverride">Optional override of the Fade In Time. Leave null to use the default from this instance.</param>
        public abstract void FadeIn(Action FadeComplete, float? FadeTimeOverride = null);

        /// <summary>
        /// The method called to execute a fade out action and call the FadeComplete when done.
        /// </summary>
        /// <param name="FadeComplete">Callback to call after the fade is finished.</param>
        /// <param name="FadeTimeOverride">Optional override of the Fade Out Time. Leave null to use the default from this instance.</param>
        public abstract void FadeOut(Action FadeComplete, float? FadeTimeOverride = null);
    }
    
    /// <summary>
    /// This manager handles the fading using the Unity GUI system.
    /// Useful since it will render after the MenuUIManager.
    /// </summary>
    public class ScreenFadeManagerGUI : ScreenFadeManager
    {
        /// <summary>
        /// The default time for the screen fade-in.
        /// </summary>
        public const float FADE_IN_TIME_DEFAULT = 0.5f;

        /// <summary>
        /// The default time for the screen fade-out.
        /// </summary>
        public const float FADE_OUT_TIME_DEFAULT = 0.75f;

        /// <summary>
        /// The time it takes for the fade transition to complete. Default of 0.5.
        /// </summary>
        public float FadeInTime = FADE_IN_TIME_DEFAULT;
        /// <summary>
        /// The time it takes for the fade transition to complete. Default of 0.75 
        /// </summary>
        public float FadeOutTime = FADE_OUT_TIME_DEFAULT;

        /// <summary>
        /// The texture to use for the fade.
        /// </summary>
        public Texture2D FadeTexture;

        /// <summary>
        /// How deep to render this control at GUI level. Default is -500.
        /// </summary>
        public int GUIDepth = -500;

        /// <summary>
        /// Is this using the unscaled time system?
        /// </summary>
        public bool isUsingUnscaledTime = true;

        /// <summary>
        /// Set when DoFade reaches its end value; OnGUI consumes it, runs the callback and clears
        /// it, so the callback fires on the next GUI pass, not inside the coroutine.
        /// </summary>
        private bool isComplete;
        private float _FadeAlpha;

        private bool isFadingIn;
        private Action OnComplete;

        /// <summary>
        /// Always kept in 0..1, so overshooting by a large frame delta still stops at exactly full
        /// or none.
        /// </summary>
        private float FadeAlpha
        {
            get { return _FadeAlpha; }
            set { _FadeAlpha = Mathf.Clamp01(value); }
        }

        internal override void Initialize()
        {
            // Disable this since we will only need it when activiting a fade.
            enabled = false;
        }

        private void OnGUI()
        {
            if (FadeTexture != null)
            {
                GUI.depth = GUIDepth;

                GUI.color = new Color(1f, 1f, 1f, FadeAlpha);
                // With fade-in leaving alpha at 1, the texture stays drawn over the whole screen
                // until a fade-out runs.
                GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), FadeTexture);
            }

            if (isComplete)
            {
                if (OnComplete != null) { OnComplete(); }

                OnComplete = null;
                isComplete = false;

                // After a fade-in the component stays enabled so the full-alpha texture keeps
                // covering the screen; only a finished fade-out turns drawing off.
                if (isFadingIn == false) { enabled = false; }
            }
        }

        public override void FadeIn(Action FadeComplete, float? FadeTimeOverride = null)
        {
            // A second call before the first finishes replaces the pending callback, and both
            // coroutines then move FadeAlpha each frame.
            OnComplete = FadeComplete;
            enabled = true;
            
            StartCoroutine(DoFade(FadeTimeOverride.HasValue ? FadeTimeOverride.Value : FadeInTime, true));
        }

        public override void FadeOut(Action FadeComplete, float? FadeTimeOverride = null)
        {
            OnComplete = FadeComplete;
            enabled = true;

            StartCoroutine(DoFade(FadeTimeOverride.HasValue ? FadeTimeOverride.Value : FadeOutTime, false));
        }

        /// <summary>
        /// Alpha moves by delta/FadeTime per frame, so FadeTime 0.5 at 60 fps adds about 0.033 a
        /// frame and takes about 30 frames. A FadeTime of 0 gives an infinite step, which the clamp
        /// turns into an instant finish.
        /// </summary>
        private IEnumerator DoFade(float FadeTime, bool isFadingIn)
        {
            this.isFadingIn = isFadingIn;
            isComplete = false;

            Func<float, bool> testComplete = delegate (float val)
            {
                // Approximately keeps float drift from leaving the loop one frame short of the end
                // value.
                return (isFadingIn ? val > 1.0f || Mathf.Approximately(val, 1.0f) : val <= 0.0f || Mathf.Approximately(val, 0.0f));
            };

            while (!testComplete(FadeAlpha))
            {
                // The yield comes before the step, so at least one frame passes even when the fade
                // is already at its target.
                yield return null;

                if (isFadingIn) { FadeAlpha += (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * (1.0f / FadeTime); }
                else { FadeAlpha -= (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * (1.0f / FadeTime); }
            }

            // Snaps to the exact end value so the completion test and later fades start from a
            // known alpha.
            FadeAlpha = (isFadingIn ? 1.0f : 0.0f);

            isComplete = true;
        }
    }

    /// <summary>
    /// To handle the fade using the UI system instead of the GUI system.
    /// </summary>
    public class ScreenFadeManagerUI : ScreenFadeManager
    {
        /// <summary>
        /// The Fader instance that handles the screen fading.
        /// </summary>
        public UIFadeGroup Fader;

        /// <summary>
        /// Holds the Fader's own time while an override is active; the completion callback puts it
        /// back and clears it.
        /// </summary>
        private float? FadeTimeOriginal;

        internal override void Initialize()
        {            
        }

        public override void FadeIn(Action FadeComplete, float? FadeTimeOverride = null)
        {
            if (FadeTimeOverride != null)
            {
                // A second overridden fade before the first completes would record the override as
                // the original.
                FadeTimeOriginal = Fader.FadeInTime;
                Fader.FadeInTime = FadeTimeOverride.Value;
            }

            // The callback's success flag is ignored; FadeComplete runs whatever it reports.
            Fader.SetVisible(true, false, delegate (bool success)
            {
                if (FadeTimeOriginal != null)
                {
                    Fader.FadeInTime = FadeTimeOriginal.Value;
                    FadeTimeOriginal = null;
                }

                if (FadeComplete != null)
                {
                    FadeComplete();
                    FadeComplete = null;
                }
            });
        }
        public override void FadeOut(Action FadeComplete, float? FadeTimeOverride = null)
        {
            if (FadeTimeOverride != null)
            {
                FadeTimeOriginal = Fader.FadeOutTime;
                Fader.FadeOutTime = FadeTimeOverride.Value;
            }

            Fader.SetVisible(false, false, delegate (bool success)
            {
                if (FadeTimeOriginal != null)
                {
                    Fader.FadeOutTime = FadeTimeOriginal.Value;
                    FadeTimeOriginal = null;
                }

                if (FadeComplete != null)
                {
                    FadeComplete();
                    FadeComplete = null;
                }
            });
        }
    }
}
