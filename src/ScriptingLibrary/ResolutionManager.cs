using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ScriptingLibrary;

namespace ScriptingLibrary
{
    /// <summary>
    /// A class that manages the resolution and other screen properties of the current display device for the application.
    /// The resolutions supported of this manager are abstracted to only accept those screen dimensions that are already supported by the device as well, and the aspect ratios revolve around a few that are commonly used.
    /// </summary>
    public class ResolutionManager : Singleton<ResolutionManager>
    {
        /// <summary> Handler for when a screen dimension change is detected by the manager. </summary>
        /// <param name="InfoNew"> The new information of the screen's dimensions. </param>
        /// <param name="InfoOld"> The information of the screen's dimensions during its previously detected state. </param>
        public delegate void ScreenChangeHandler(ScreenInfo InfoNew, ScreenInfo InfoOld);
        private ResolutionManager.ScreenChangeHandler ScreenChangeCaller;

        /// <summary> Event for when a screen dimension change is detected by the manager. </summary>
        public event ResolutionManager.ScreenChangeHandler ScreenChangeEvent
        {
            // Adding a handler that is already in the invocation list is ignored, so each handler
            // is called at most once per change; removal has no such check and removing an absent
            // handler leaves the list as is.
            add { if (ScreenChangeCaller == null || !ScreenChangeCaller.GetInvocationList().Contains(value)) { ScreenChangeCaller += value; } }
            remove { ScreenChangeCaller -= value; }
        }

        [Header("Resolution Settings")]
        public bool isAssigningOnAwake = false;
        public bool isWindowOnLostFocus = true;
        [SerializeField, ReadOnly] private int _ResolutionActive = 0;
        [Header("Resolutions Supported")]
        public List<ResolutionInfo> Resolutions = new List<ResolutionInfo>();

        /// <summary> The resolution index of resolutions that are supported by the current device. </summary>
        public int ResolutionIndex
        {
            get { return _ResolutionActive; }
            set
            {
                if (_ResolutionActive != value)
                {
                    _ResolutionActive = value;
                }
            }
        }
        /// <summary> The screen's current dimensions and ratio, both methods should result in the exact same return value throughout a run. </summary>
        public Resolution ResolutionActual
        {
            // In fullscreen the display's current mode is reported, otherwise the window's client
            // size; only width and height are set in the windowed case, so the refresh rate there
            // stays at its default.
            get { return Screen.fullScreen ? Screen.currentResolution : new Resolution { width = Screen.width, height = Screen.height }; }
        }

        [Header("Reverting Behavior")]
        public float RevertAutomaticTime = 10.0f;
        /// <summary> Whether or not the resolution change is awaiting confirmation in time for automatically reverting back to the previous resolution if not. [See SetResolution() and ApplyResolution()] </summary>
        public bool isAwaitingAutoRevert { get { return AutoRevertCoroutine != null; } }
        private Resolution? _ResolutionRevert = null;
        /// <summary> The last resolution preference before a change is applied with some required confirmation. [See SetResolution() and ApplyResolution()] </summary>
        public Resolution? ResolutionRevert { get { return _ResolutionRevert; } private set { _ResolutionRevert = value; } }
        private ScreenInfo ScreenInfoLast;
        private Coroutine AutoRevertCoroutine;

        // Use this for initialization
        internal override void Initialize()
        {
            if (Resolutions.Count > 0)
            {
                for (int I = 0; I < Resolutions.Count; I++)
                {
                    bool isExist = false;
                    foreach (Resolution Res in Screen.resolutions) { if (Resolutions[I].Equals(Res)) { isExist = true; break; } }
                    if (!isExist) { Resolutions.RemoveAt(I--); }
                }
            }
            else
            {
                foreach (Resolution Res in Screen.resolutions) { Resolutions.Add(new ResolutionInfo(Res)); }
            }
            // Sorting happens after filtering or filling, so ResolutionIndex always refers to the
            // sorted list.
            Resolutions.Sort((res1, res2) => res1.CompareTo(res2));

            // Passing the same value as new and old only syncs ResolutionIndex; the equality check
            // in the private SetResolution returns before any screen change or event.
            if (isAssigningOnAwake) { SetResolution(ResolutionActual, ResolutionActual); }
            else
            {
                int Idx = Resolutions.FindIndex(res => res.Equals(Screen.currentResolution));
                if (Idx >= 0) { ResolutionIndex = Idx; }
                else { ResolutionIndex = Resolutions.IndexOf(GetClosestSupportedResolution(Screen.currentResolution)); }
            }
        }

        private void Update()
        {
            CheckForChange();
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            if (isWindowOnLostFocus && !focusStatus) { SetFullscreen(false); }
        }

        /// <summary> Set a new resolution as the current screen's dimensions. </summary>
        /// <param name="NewRes"> Resolution to try to apply on the current screen. NOTE: If this resolution isn't supported, the closest supported match as defined by the manager will be used instead. </param>
        /// <param name="isRequiringApply"> If true, the change won't take place until a confirmation of intent to keep the change is followed by call to ApplyResolution() within a in-code defined number of seconds, OR the manager will automatically revert back to the last resolution in use by the manager. If false, the screen's resolution will immediately be applied. </param>
        /// <returns> A confirmation callback for applying the change. </returns>
        public Action<bool> SetResolution(Resolution NewRes, bool isRequiringApply = false)
        {
            // Any pending auto-revert is cancelled first, so only one revert timer runs and a new
            // request replaces the old one's target.
            if (AutoRevertCoroutine != null) { StopCoroutine(AutoRevertCoroutine); AutoRevertCoroutine = null; }
            if (isRequiringApply)
            {
                // The revert target is captured before the change is applied; capturing it
                // afterwards would store the new resolution.
                ResolutionRevert = ResolutionActual;
                AutoRevertCoroutine = StartCoroutine(DoAutoRevert(ResolutionRevert.Value));
            }
            SetResolution(NewRes, ResolutionActual);
            return ApplyResolution;
        }

        /// <summary> Confirm/Revert the change to the new screen resolution. </summary>
        /// <param name="isApplying"> True to confirm the resolution change, false to revert the resolution to the previous resolution. </param>
        public void ApplyResolution(bool isApplying)
        {
            if (AutoRevertCoroutine != null) { StopCoroutine(AutoRevertCoroutine); AutoRevertCoroutine = null; }
            // A null ResolutionRevert means nothing is pending (already confirmed or already
            // reverted), so a reject then does nothing; the ?? fallback is never reached inside
            // the null check.
            if (!isApplying) { if (ResolutionRevert != null) { SetResolution(ResolutionRevert ?? new Resolution(), ResolutionActual); } }
            // Cleared in both paths so a second ApplyResolution(false) cannot revert again.
            ResolutionRevert = null;
        }

        private void SetResolution(Resolution NewRes, Resolution OldRes)
        {
            int Idx = Resolutions.FindIndex(res => res.Equals(NewRes));
            if (Idx >= 0) { ResolutionIndex = Idx; }
            else
            {
                ResolutionInfo Info = GetClosestSupportedResolution(NewRes);
                ResolutionIndex = Resolutions.IndexOf(Info);
                NewRes = Info.GetResolution();
            }

            // Returning here skips both Screen.SetResolution and the change event, though
            // ResolutionIndex has already been updated.
            if (NewRes.Equals(OldRes)) { return; }
            ScreenInfo ScrOld = ScreenInfoLast;
            // ScreenInfoLast is updated before the event so CheckForChange on the next frame sees
            // no difference and does not raise a second event for the same change; in a window it
            // keeps only the size, as ResolutionActual does.
            ScreenInfoLast = new ScreenInfo(Screen.fullScreen ? NewRes : new Resolution { width = NewRes.width, height = NewRes.height }, Screen.fullScreen);
            Screen.SetResolution(NewRes.width, NewRes.height, Screen.fullScreen);
            if (ScreenChangeCaller != null)
            {
                ScreenInfo ScrNew = new ScreenInfo(NewRes, Screen.fullScreen);
                ScreenChangeCaller(ScrNew, ScrOld);
            }
        }

        private IEnumerator DoAutoRevert(Resolution OldRes)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0, e.g. in a
            // paused settings menu; with RevertAutomaticTime 10 set at t=3.5, the revert fires on
            // the first frame at or after t=13.5.
            float revertTime = Time.unscaledTime + RevertAutomaticTime;
            while (Time.unscaledTime < revertTime) { yield return null; }

            // Both fields are cleared before reverting so isAwaitingAutoRevert reads false and a
            // later ApplyResolution does nothing.
            ResolutionRevert = null;
            AutoRevertCoroutine = null;
            SetResolution(OldRes, ResolutionActual);
        }

        /// <summary> Control exclusive fullscreen mode on/off. </summary>
        /// <param name="isEnabled"> Enable/Disable exclusive fullscreen mode. </param>
        public void SetFullscreen(bool isEnabled)
        {
            if (Screen.fullScreen == isEnabled) { return; }
            Screen.fullScreen = isEnabled;
        }

        /// <summary>
        /// Find the closest resolution that is supported by the user's device and the app's configuration in regards to some preferred resolution.
        /// [See ResolutionManager.Resolutions for more details about how closeness is determined there.]
        /// </summary>
        /// <param name="ToMatch">
        /// The preferred resolution that hasn't already been found closest or supported by the app configuration.
        /// </param>
        /// <returns>
        /// A supportable resolution that should be as close to the preferred resolution.
        /// </returns>
        public ResolutionInfo GetClosestSupportedResolution(Resolution ToMatch)
        {
            AspectRatioManager.AspectRatios Aspect = Singleton<AspectRatioManager>.Instance.GetAspectRatio(ToMatch);
            // Candidates share the requested aspect ratio; if none do, every supported resolution
            // is considered.
            List<ResolutionInfo> ResList = Resolutions.GetMatches(res => Singleton<AspectRatioManager>.Instance.GetAspectRatio(res.GetResolution()) == Aspect) as List<ResolutionInfo>;
            if (ResList.Count == 0) { ResList = new List<ResolutionInfo>(Resolutions); }

            ResolutionInfo Result = null;
            // Only width is compared. Ties keep the first, which after sorting is the earliest in
            // the list; a gap of 99999 or more is never chosen.
            float LowestGap = 99999f;
            for (int I = 0; I < ResList.Count; I++)
            {
                float CurrentGap = Mathf.Abs(ResList[I].Width - ToMatch.width);
                if (CurrentGap < LowestGap) { Result = ResList[I]; LowestGap = CurrentGap; }
            }
            return Result;
        }

        private void CheckForChange()
        {
            ScreenInfo ScrNew = new ScreenInfo(ResolutionActual, Screen.fullScreen);
            // Polled every frame, so changes made outside this manager (window dragging, OS mode
            // switches) still raise the event.
            if (ScrNew.Equals(ScreenInfoLast)) { return; }
            ScreenInfo ScrOld = ScreenInfoLast;
            ScreenInfoLast = ScrNew;
            if (ScreenChangeCaller != null) { ScreenChangeCaller(ScrNew, ScrOld); }
        }
    }

    /// <summary> Data structure for storing a screen's size and window mode setting. </summary>
    public struct ScreenInfo : IEquatable<ScreenInfo>
    {
        public Resolution Dimensions;
        public bool isFullscreen;
        public ScreenInfo(Resolution Dimensions, bool isFullscreen) { this.Dimensions = Dimensions; this.isFullscreen = isFullscreen; }
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (obj is ScreenInfo) { return Equals((ScreenInfo)obj); }
            return false;
        }
        public bool Equals(ScreenInfo Other)
        {
            return Dimensions.Equals(Other.Dimensions) && isFullscreen == Other.isFullscreen;
        }
        public override int GetHashCode()
        {
            return new Pair<Resolution, bool>(Dimensions, isFullscreen).GetHashCode();
        }
        public static bool operator ==(ScreenInfo Scr1, ScreenInfo Scr2)
        {
            // Both structs are boxed separately, so ReferenceEquals is always false here and
            // equality always falls through to Equals.
            if (ReferenceEquals(Scr1, Scr2)) { return true; }
            return Scr1.Equals(Scr2);
        }
        public static bool operator !=(ScreenInfo Scr1, ScreenInfo Scr2)
        {
            return !(Scr1 == Scr2);
        }
    }
}
