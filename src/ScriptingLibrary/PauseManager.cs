/*
 * Eases Time.timeScale between 0 (paused), 1 (normal) and a fast-forward speed by running
 * coroutines that step along AnimationCurves in unscaled time. The isPaused and isFastForwarding
 * setters store the new flag and call SetPauseResume or SetFastForward, which stop any running
 * curve coroutine and start the one for the new state. Each coroutine starts from the curve time
 * that matches the current scale, so an interrupted transition carries on instead of jumping.
 * Update follows the fast-forward key, OnApplicationFocus pauses on focus loss, and each scene
 * load locks or unlocks the manager through ExclusionScenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptingLibrary
{
    public class PauseManager : Singleton<PauseManager>
    {
        /// <summary>
        /// When true, losing application focus sets isPaused and regaining focus clears it.
        /// </summary>
        public bool isPausingOnLostFocus = true;

        /// <summary>
        /// Curve time is unscaled seconds and the value is the time scale: pausing goes from 1 to 0
        /// over 0.5 s, resuming from 0 to 1.
        /// </summary>
        public AnimationCurve PauseCurve = AnimationCurve.EaseInOut(0, 1, 0.5f, 0);
        public AnimationCurve ResumeCurve = AnimationCurve.EaseInOut(0, 0, 0.5f, 1);

        /// <summary>
        /// Read each frame through isHeld while isUsingFastForwardKey is true.
        /// </summary>
        public Keys FastForwardKey = new Keys(KeyCode.Backslash, KeyCode.R);
        [SerializeField]
        private bool _isUsingFastForwardKey = true;
        /// <summary>
        /// Ramps from 0 to 1 by 0.2 s and on to 3 by 0.6 s; the last key's value is the target read
        /// by FastForwardSpeed.
        /// </summary>
        public AnimationCurve FastForwardCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1f), new Keyframe(0.6f, 3));
        /// <summary>
        /// Index of the key whose time DoFastForward starts from when the scale is exactly 1. It
        /// must be a valid index into FastForwardCurve.keys; with the default curve it is key 1
        /// (time 0.2, value 1), so the ramp carries on from normal speed.
        /// </summary>
        public int FastForwardCurvePlayIndex = 1;
        /// <summary>
        /// Falls from 3 through 1 at 0.4 s to 0 at 0.6 s; DoPause runs it down to 0, while DoResume
        /// stops once it is no longer above 1.
        /// </summary>
        public AnimationCurve FastForwardReleaseCurve = new AnimationCurve(new Keyframe(0, 3), new Keyframe(0.4f, 1f), new Keyframe(0.6f, 0));
        /// <summary>
        /// When true, a pause change made while fast-forwarding only records the flag, and
        /// fast-forward starts even while paused. When false, fast-forward changes made while
        /// paused only record the flag.
        /// </summary>
        public bool isFastForwardOverridingPause = true;
        public const int REVERSE_EVALUATE_ACCURACY = 6;

        /// <summary>
        /// On each scene load the manager is locked if the new scene equals any entry here and
        /// unlocked otherwise.
        /// </summary>
        public List<SceneManager.SceneInfo> ExclusionScenes = new List<SceneManager.SceneInfo>();

        private bool _isPaused;
        private bool _isFastForwarding;
        private bool _isLocked;

        private bool isFastForwardKeyPressed;
        /// <summary>
        /// Filled by the first read of FastForwardSpeed and not recomputed if FastForwardCurve is
        /// edited afterward.
        /// </summary>
        private float? _FastForwardSpeed;

        /// <summary>
        /// Kept so a state change can stop a running transition before starting the next one; each
        /// coroutine clears its own handle when it finishes.
        /// </summary>
        private Coroutine DoPauseCoroutine;
        private Coroutine DoFastForwardCoroutine;

        public bool isPaused
        {
            get { return _isPaused; }
            // A repeated value or a locked manager leaves everything as is; the field is written
            // before SetPauseResume, which reads it.
            set
            {
                if (_isPaused != value && !isLocked)
                {
                    _isPaused = value;
                    SetPauseResume();
                }
            }
        }
        public bool isFastForwarding
        {
            get { return _isFastForwarding; }
            set
            {
                // The field is written before SetFastForward, which picks its coroutine from it.
                if (_isFastForwarding != value && !isLocked)
                {
                    _isFastForwarding = value;
                    SetFastForward();
                }
            }
        }
        public bool isLocked
        {
            get { return _isLocked; }
            set
            {
                if (_isLocked != value)
                {
                    // Locking first clears both states, so time eases back to 1 before later
                    // changes are ignored. Both are cleared before _isLocked is written, since
                    // their setters do nothing once it is set.
                    if (value)
                    {
                        isFastForwarding = false;
                        isPaused = false;
                    }

                    _isLocked = value;
                }
            }
        }

        public bool isUsingFastForwardKey
        {
            get { return _isUsingFastForwardKey; }
            set
            {
                // isFastForwardKeyPressed is only refreshed while key use is on, so it holds the
                // last polled state. If the key was held, turning key use off ends fast-forward
                // and turning it back on restarts it.
                if (_isUsingFastForwardKey != value)
                {
                    _isUsingFastForwardKey = value;
                    if (isFastForwardKeyPressed)
                        isFastForwarding = value;
                }
            }
        }

        public float FastForwardSpeed
        {
            // Evaluates the curve at its last key time, which gives 3 (the value at 0.6 s) with
            // the default curve.
            get { return _FastForwardSpeed ?? (_FastForwardSpeed = FastForwardCurve.Evaluate(FastForwardCurve.GetEndTime())).Value; }
        }

        internal override void Initialize()
        {
            // Subscribing here lets ExclusionScenes lock the manager on scene loads.
            Singleton<SceneManager>.Instance.OnSceneLoad += Instance_OnSceneLoad;
        }

        void Update()
        {
            // Fast-forward starts on the first frame the key is held and ends on the first frame
            // it is not. While key use is off, isFastForwarding is left to other callers.
            if (isUsingFastForwardKey)
            {
                isFastForwardKeyPressed = FastForwardKey.isHeld;

                if (isFastForwardKeyPressed && !isFastForwarding)
                    isFastForwarding = true;
                else if (!isFastForwardKeyPressed && isFastForwarding)
                    isFastForwarding = false;
            }
        }

        void OnDisable()
        {
            // Unsubscribes only when a SceneManager is set up.
            if (Singleton<SceneManager>.isSetup)
                Singleton<SceneManager>.Instance.OnSceneLoad -= Instance_OnSceneLoad;
        }

        void OnApplicationFocus(bool focusStatus)
        {
            if (isPausingOnLostFocus)
                isPaused = !focusStatus;
        }

        void SetPauseResume()
        {
            // The stored pause flag is applied later, because ending fast-forward makes
            // SetFastForward run DoPause or DoResume from isPaused.
            if (isFastForwardOverridingPause && isFastForwarding) return;

            // Only reached while fast-forwarding when overriding is off, so a pause change cancels
            // fast-forward through the field and not the setter. The ramp-down still happens
            // because DoPause and DoResume also test Time.timeScale > 1.
            _isFastForwarding = false;
            if (DoPauseCoroutine != null) StopCoroutine(DoPauseCoroutine);
            if (DoFastForwardCoroutine != null) StopCoroutine(DoFastForwardCoroutine);
            DoPauseCoroutine = StartCoroutine(isPaused ? DoPause() : DoResume());
        }

        void SetFastForward()
        {
            if (!isFastForwardOverridingPause && isPaused) return;

            if (DoPauseCoroutine != null) StopCoroutine(DoPauseCoroutine);
            if (DoFastForwardCoroutine != null) StopCoroutine(DoFastForwardCoroutine);
            // Ending fast-forward hands back to DoPause or DoResume, which ease down from the
            // current scale along the release curve.
            if (isFastForwarding)
                DoFastForwardCoroutine = StartCoroutine(DoFastForward());
            else
                DoPauseCoroutine = StartCoroutine(isPaused ? DoPause() : DoResume());
        }

        void Instance_OnSceneLoad(SceneManager.SceneInfoExtended CurrentScene, SceneManager.SceneInfoExtended PastScene, bool isLoadingAdditively)
        {
            // Leaving an excluded scene for one not listed sets isLocked back to false.
            isLocked = ExclusionScenes.Exists(exsc => exsc.Equals(CurrentScene));
        }

        /// <summary>
        /// Above 1 or while fast-forwarding the release curve is used, otherwise PauseCurve. Scale
        /// exactly at the curve's start value begins at time 0; any other scale is
        /// reverse-evaluated, so a resume stopped at 0.5 continues PauseCurve from about 0.25 s.
        /// The loop only ends once the curve yields 0 or less.
        /// </summary>
        IEnumerator DoPause()
        {
            float timeFromScale;

            if (isFastForwarding || Time.timeScale > 1)
            {
                timeFromScale = (Mathf.Approximately(Time.timeScale, FastForwardSpeed)
                    ? 0
                    : FastForwardReleaseCurve.ReverseEvaluate(Time.timeScale, REVERSE_EVALUATE_ACCURACY));

                while (Time.timeScale > 0)
                {
                    // Unscaled delta keeps the curve advancing as the scale nears 0, where scaled
                    // delta would stall.
                    Time.timeScale = FastForwardReleaseCurve.Evaluate(timeFromScale += Time.unscaledDeltaTime);
                    yield return null;
                }
            }
            else
            {
                timeFromScale = (Mathf.Approximately(Time.timeScale, 1f)
                    ? 0
                    : PauseCurve.ReverseEvaluate(Time.timeScale, REVERSE_EVALUATE_ACCURACY));

                while (Time.timeScale > 0)
                {
                    Time.timeScale = PauseCurve.Evaluate(timeFromScale += Time.unscaledDeltaTime);
                    yield return null;
                }
            }

            DoPauseCoroutine = null;
        }

        IEnumerator DoResume()
        {
            float timeFromScale;

            // From fast-forward the release curve runs only while the scale is above 1, which with
            // the default curve takes about 0.4 s from 3.
            if (isFastForwarding || Time.timeScale > 1)
            {
                timeFromScale = (Mathf.Approximately(Time.timeScale, FastForwardSpeed)
                    ? 0
                    : FastForwardReleaseCurve.ReverseEvaluate(Time.timeScale, REVERSE_EVALUATE_ACCURACY));

                while (Time.timeScale > 1)
                {
                    Time.timeScale = FastForwardReleaseCurve.Evaluate(timeFromScale += Time.unscaledDeltaTime);
                    yield return null;
                }
            }
            else
            {
                // From a pause or a partial pause, ResumeCurve climbs back to 1.
                timeFromScale = (Mathf.Approximately(Time.timeScale, 0f)
                    ? 0
                    : ResumeCurve.ReverseEvaluate(Time.timeScale, REVERSE_EVALUATE_ACCURACY));

                while (Time.timeScale < 1)
                {
                    Time.timeScale = ResumeCurve.Evaluate(timeFromScale += Time.unscaledDeltaTime);
                    yield return null;
                }
            }

            // Snaps to exactly 1, since the last curve step usually lands a little past 1.
            Time.timeScale = 1f;
            DoPauseCoroutine = null;
        }

        IEnumerator DoFastForward()
        {
            // From 0 the curve starts at time 0; from exactly 1 it starts at the
            // FastForwardCurvePlayIndex key, skipping the ramp below 1; any other scale, such as
            // 0.5 left by an interrupted resume, is reverse-evaluated.
            float timeFromScale = (Mathf.Approximately(Time.timeScale, 0f)
                    ? 0
                    : (Mathf.Approximately(Time.timeScale, 1f)
                        ? FastForwardCurve.keys[FastForwardCurvePlayIndex].time
                        : FastForwardCurve.ReverseEvaluate(Time.timeScale, REVERSE_EVALUATE_ACCURACY)));

            // After the loop the scale stays at FastForwardSpeed until a pause, resume or release
            // coroutine changes it.
            while (Time.timeScale < FastForwardSpeed)
            {
                Time.timeScale = FastForwardCurve.Evaluate(timeFromScale += Time.unscaledDeltaTime);
                yield return null;
            }

            DoFastForwardCoroutine = null;
        }
    }
}
