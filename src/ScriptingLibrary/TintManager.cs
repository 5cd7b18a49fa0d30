using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ScriptingLibrary
{
    /// <summary>
    /// This class handles the global tint management for the game. You can control which color
    /// gets sent in based on the used animation curve or gradient.
    /// </summary>
    [ExecuteInEditMode]
    public class TintManager : Singleton<TintManager>
    {
        /// <summary>
        /// The default time for a tint transition.
        /// </summary>
        public const float TRANSITION_TIME_DEFAULT = 1f;

        /// <summary>
        /// A delegate function for when the Global Tint changes.
        /// </summary>
        /// <param name="GlobalTint">New Global Tint.</param>
        public delegate void GlobalTintHandler(Color GlobalTint);
        /// <summary>
        /// This event is called everytime a new color is evaluated by the TintManager.
        /// </summary>
        public event GlobalTintHandler GlobalTintEvent
        {
            add
            {
                // Adding a handler that is already subscribed does nothing, so each handler is
                // called at most once per change.
                if (GlobalTintCaller == null || !GlobalTintCaller.GetInvocationList().Contains(value))
                {
                    GlobalTintCaller += value;
                }
            }
            remove { GlobalTintCaller -= value; }
        }
        private GlobalTintHandler GlobalTintCaller;

        /// <summary>
        /// A delegate function for when just the Global Tint Palette of colors is changed.
        /// </summary>
        /// <param name="GlobalTintPalette">New Global Tint Palette.</param>
        public delegate void GlobalTintPaletteHandler(List<Color> GlobalTintPalette);
        /// <summary>
        /// This event is called only when a new color is set-up for the TintManager and tells you what the new color is.
        /// </summary>
        public event GlobalTintPaletteHandler GlobalTintPaletteEvent
        {
            add
            {
                if (GlobalTintPaletteCaller == null || !GlobalTintPaletteCaller.GetInvocationList().Contains(value))
                {
                    GlobalTintPaletteCaller += value;
                }
            }
            remove { GlobalTintPaletteCaller -= value; }
        }
        private GlobalTintPaletteHandler GlobalTintPaletteCaller;

        /// <summary>
        /// A delegate function for when the Tint Determination Type is changed.
        /// </summary>
        /// <param name="TintDeterminationType">New Tint Determination Type.</param>
        public delegate void GlobalTintDeterminationHandler(TintDeterminationTypes TintDeterminationType);
        /// <summary>
        /// Whenever a new type is assigned for evaluating the Global Tint. (I also send a command to transition the tint if its currently being evaulated).
        /// </summary>
        public event GlobalTintDeterminationHandler GlobalTintDeterminationEvent
        {
            add
            {
                if (GlobalTintDeterminationCaller == null || !GlobalTintDeterminationCaller.GetInvocationList().Contains(value))
                {
                    GlobalTintDeterminationCaller += value;
                }
            }
            remove { GlobalTintDeterminationCaller -= value; }
        }
        private GlobalTintDeterminationHandler GlobalTintDeterminationCaller;

        [SerializeField()]
        private Color _GlobalTint = Color.white;
        /// <summary>
        /// The global tint reference that can be used from any other script. This value is evaluated via options in the inspector.
        /// </summary>
        public Color GlobalTint
        {
            get { return _GlobalTint; }
            private set
            {
                // Listeners are told only on a real change, not on every evaluation.
                if (_GlobalTint != value)
                {
                    _GlobalTint = value;
                    
                    if (GlobalTintCaller != null) { GlobalTintCaller(value); }
                }
            }
        }

        [SerializeField()]
        [Space(15.0f)]
        private TintDeterminationTypes _TintDeterminationType = TintDeterminationTypes.AnimationCurve;
        /// <summary>
        /// How is the tint determined during the update?
        /// </summary>
        public TintDeterminationTypes TintDeterminationType
        {
            get { return _TintDeterminationType; }
            set
            {
                if (_TintDeterminationType != value)
                {
                    _TintDeterminationType = value;

                    if (GlobalTintDeterminationCaller != null) { GlobalTintDeterminationCaller(value); }
                    // Changing the source blends to the new colour instead of jumping to it.
                    if (Application.isPlaying) { TransitionTint(); }
                }
            }
        }

        [SerializeField()]
        private List<Color> GlobalTintPalette = new List<Color>();

        [SerializeField()]
        private PaletteWeighted GlobalTintPaletteWeighted;

        [SerializeField()]
        private AnimationCurve _GlobalTintCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 1.0f), new Keyframe(1.0f, 0.0f));
        /// <summary>
        /// The Animation Curve used to determine the Global Tint based in the Tint Evaluation Value.
        /// </summary>
        public AnimationCurve GlobalTintCurve
        {
            get { return _GlobalTintCurve; }
            set
            {
                if (_GlobalTintCurve != value)
                {
                    _GlobalTintCurve = value;

                    if (Application.isPlaying) {
                        // The curve result is used as a lerp factor between the first two palette
                        // colours, so its values must stay in 0..1.
                        _GlobalTintCurve.Normalize();

                        if (TintDeterminationType == TintDeterminationTypes.AnimationCurve)
                        {
                            TransitionTint();
                        }
                    }
                }
            }
        }

        [SerializeField()]
        private Gradient _GlobalTintGradient;
        /// <summary>
        /// The Gradient used to determine the Global Tint based on the Tint Evaluation Value.
        /// </summary>
        public Gradient GlobalTintGradient
        {
            get { return _GlobalTintGradient; }
            private set
            {
                if (_GlobalTintGradient != value)
                {
                    _GlobalTintGradient = value;
                }
            }
        }

        [Space(15.0f)]
        [Range(0.0f, 1.0f)]
        [SerializeField()]
        private float _TintEvaluationValue = 0.0f;
        /// <summary>
        /// The current value that the GlobalTint is generated from when using the GlobalTintGradient or the GlobalTintCurve. 0 = Beginning and 1 = End. This also loops back around as a game goes on.
        /// </summary>
        public float TintEvaluationValue
        {
            get { return _TintEvaluationValue; }
            private set
            {
                // The compare runs before the clamp, so setting an out-of-range value equal to the
                // stored one is skipped and that value is never clamped.
                if (_TintEvaluationValue != value)
                {
                    _TintEvaluationValue = Mathf.Clamp01(value);
                }
            }
        }

        [SerializeField()]
        private float _TintDeterminationTime = 2.0f;
        /// <summary>
        /// How many seconds to do a whole CYCLE of Tint Evaluation.  Lower the number, the faster the cycle. Will not be less then 0.1 seconds.
        /// </summary>
        public float TintDeterminationTime
        {
            get { return _TintDeterminationTime; }
            set
            {
                if (_TintDeterminationTime != value)
                {
                    // The lower bound keeps IncreaseEvaluationValue from dividing by zero or going
                    // backwards.
                    _TintDeterminationTime = Mathf.Clamp(value, 0.1f, float.PositiveInfinity);
                }
            }
        }

        [SerializeField()]
        private bool _isAutoEvaluating = true;
        /// <summary>
        /// Automatically generate a TintEvaluationValue based on TintDeterminationTime.
        /// </summary>
        public bool isAutoEvaluating
        {
            get { return _isAutoEvaluating; }
            set
            {
                if (_isAutoEvaluating != value)
                {
                    _isAutoEvaluating = value;

                    if (Application.isPlaying) {
                        if (value)
                        {
                            if (EvaluationCoroutine == null)
                            {
                                EvaluationCoroutine = StartCoroutine(DoAutoEvaluation());
                            }
                        }
                        else if (EvaluationCoroutine != null && EvaluationCoroutineReason == EvaluationCoroutineReasons.AutoEvaluation)
                        {
                            StopCoroutine(EvaluationCoroutine);
                            EvaluationCoroutine = null;
                        }
                    }
                }
            }
        }

        [Range(0f, 5f)]
        [SerializeField()]
        private float _TransitionTime = TRANSITION_TIME_DEFAULT;
        /// <summary>
        /// The time it takes to smoothly transition between changes in the gradient. Set to 0 to disable. Default is 1. Will not be negative number.
        /// </summary>
        public float TransitionTime
        {
            get { return _TransitionTime; }
            set { _TransitionTime = Mathf.Clamp(value, 0f, float.PositiveInfinity); }
        }
        /// <summary>
        /// Is Tint Transition Enabled? (TransitionTime > 0).
        /// </summary>
        public bool isTransitioning
        {
            get { return !Mathf.Approximately(_TransitionTime, 0f); }
            // Turning it on always resets the time to 1, dropping any custom length.
            set { _TransitionTime = (value ? TRANSITION_TIME_DEFAULT : 0f); }
        }
        
        /// <summary>
        /// Allow implementation to use unscaled time scale?
        /// </summary>
        public bool isUsingUnscaledTime = false;

        internal override void Initialize()
        {
            // The serialized value skips the setter, so the minimum is enforced here too.
            _TintDeterminationTime = Mathf.Clamp(_TintDeterminationTime, 0.1f, float.PositiveInfinity);

            if (isAutoEvaluating) { EvaluationCoroutine = StartCoroutine(DoAutoEvaluation()); }
        }

        /// <summary>
        /// Sets and applies a new Gradient to evaulate the global tint.
        /// </summary>
        /// <param name="NewGradient">The new Gradient to evalulate from.</param>
        /// <param name="isReplacingPalette">Replace the old palette of colors with the ones in this gradient? First matches seen Alpha is ignored.</param>
        /// <param name="isReplacingAlpha">Replace the old alpha values with the alpha overrides from the gradient? Neither setting left on false means the Tints and GradientColor remain unchanged.</param>
        public void SetGlobalTintGradient(Gradient NewGradient, bool isReplacingPalette = true, bool isReplacingAlpha = true)
        {
            if (isReplacingPalette)
            {
                // Colours are taken in key order, so palette index i matches colour key i.
                GradientColorKey[] Keys = NewGradient.colorKeys;
                List<Color> NewColors = new List<Color>();
                
                // Add the colors in.
                foreach (GradientColorKey Key in Keys)
                {
                    NewColors.Add(Key.color);
                }

                if (isReplacingAlpha)
                {
                    // Now apply the alpha setting.
                    for (int i = 0; i < Keys.Length; i++)
                    {
                        // Each colour key's alpha comes from the alpha key at the same time, or is
                        // interpolated between the nearest alpha keys on each side. Example:
                        // alphas 0 at t0 and 1 at t1, colour key at 0.25 gives alpha 0.25.
                        float TargetTime = Keys[i].time;
                        
                        GradientAlphaKey? Previous = null;
                        GradientAlphaKey? Next = null;
                        bool isAssigned = false;

                        foreach (GradientAlphaKey AlphaCheck in NewGradient.alphaKeys)
                        {
                            if (Mathf.Approximately(AlphaCheck.time,TargetTime))
                            {
                                NewColors[i] = AdjustAlpha(NewColors[i], AlphaCheck.alpha);
                                isAssigned = true;
                                break;
                            }

                            // Assumes alpha keys are sorted by time, which is how Unity stores
                            // them.
                            if (AlphaCheck.time < TargetTime)
                            {
                                Previous = AlphaCheck;
                            }
                            else
                            {
                                Next = AlphaCheck;
                                break;
                            }
                        }

                        // Already assigned and moving on.
                        if (isAssigned) { continue; }

                        if (Previous == null)
                        {
                            NewColors[i] = AdjustAlpha(NewColors[i], Next.Value.alpha);
                        }
                        else if (Next == null)
                        {
                            NewColors[i] = AdjustAlpha(NewColors[i], Previous.Value.alpha);
                        }
                        else
                        {
                            NewColors[i] = AdjustAlpha(NewColors[i], Mathf.Lerp(Previous.Value.alpha, Next.Value.alpha, (TargetTime - Previous.Value.time) / (Next.Value.time - Previous.Value.time)));
                        }
                    }
                }

                GlobalTintGradient = NewGradient;
                this.GlobalTintPalette = NewColors;
                
                if (GlobalTintPaletteCaller != null) { GlobalTintPaletteCaller(GetGlobalTintPalette()); }

                if (Application.isPlaying) { TransitionTint(); }
            }
            else
            {
                // Without a new palette, the existing palette colours are pushed into the new
                // gradient, so its own colours are overwritten.
                AssignGradientColor(NewGradient, GlobalTintPalette);

                if (isReplacingAlpha)
                {
                    AssignGradientAlpha(NewGradient, GlobalTintPalette);
                }

                GlobalTintGradient = NewGradient;

                if (Application.isPlaying && TintDeterminationType == TintDeterminationTypes.Gradient) { TransitionTint(); }
            }
        }

        public List<Color> GetGlobalTintPalette()
        {
            // A copy, so callers cannot change the palette without going through
            // SetGlobalTintPalette.
            return new List<Color>(GlobalTintPalette);
        }

        /// <summary>
        /// Replaces the GlobalTintPalette.
        /// </summary>
        /// <param name="Tints">The new global tint palette to assign to this manager.</param>
        /// <param name="isReplacingGradientAlpha">Replace the old gradient alpha values with the alphas found in the new tint palette.</param>
        public void SetGlobalTintPalette(List<Color> Tints, bool isReplacingGradientAlpha = false)
        {
            GlobalTintPalette = new List<Color>(Tints);

            // Requires a gradient to be set already and Tints to hold at least one colour.
            AssignGradientColor(GlobalTintGradient, GlobalTintPalette);
            if (isReplacingGradientAlpha) { AssignGradientAlpha(GlobalTintGradient, GlobalTintPalette); }

            if (GlobalTintPaletteCaller != null) { GlobalTintPaletteCaller(GetGlobalTintPalette()); }

            if (Application.isPlaying) { TransitionTint(); }
        }

        /// <summary>
        /// The transition and auto-evaluation share one coroutine slot, and starting a new one
        /// always stops the old one first.
        /// </summary>
        private void TransitionTint()
        {
            if (!Application.isPlaying) { return; }

            if (EvaluationCoroutine != null)
            {
                StopCoroutine(EvaluationCoroutine);
                EvaluationCoroutine = null;
            }

            if (isTransitioning)
            {
                EvaluationCoroutine = StartCoroutine(DoTintTransition());
            }
            else if (isAutoEvaluating)
            {
                EvaluationCoroutine = StartCoroutine(DoAutoEvaluation());
            }
        }

        private Coroutine EvaluationCoroutine;

        private enum EvaluationCoroutineReasons
        { AutoEvaluation, Transition }
        private EvaluationCoroutineReasons EvaluationCoroutineReason;

        private IEnumerator DoAutoEvaluation()
        {
            EvaluationCoroutineReason = EvaluationCoroutineReasons.AutoEvaluation;

            while (isAutoEvaluating)
            {
                GlobalTint = EvaluateTint(IncreaseEvaluationValue());
                yield return null;
            }

            EvaluationCoroutine = null;
        }

        private IEnumerator DoTintTransition()
        {
            EvaluationCoroutineReason = EvaluationCoroutineReasons.Transition;

            // The target is fixed at the start, so changes made during the blend are picked up
            // only when the next transition starts.
            Color tintGoal = EvaluateTint(TintEvaluationValue);
            // Effectively tests only isTransitioning; when that is off, the tint jumps straight to
            // the goal.
            if (isTransitioning || !GlobalTint.Equals(tintGoal))
            {
                float timeCurrent = 0.0f;
                float timeStop = TransitionTime;

                Color tintStart = GlobalTint;
                while (true)
                {
                    timeCurrent += isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                    // A zero TransitionTime makes the first step exceed timeStop, so no Lerp
                    // divides by zero.
                    if (timeCurrent > timeStop)
                    {
                        break;
                    }
                    else
                    {
                        GlobalTint = Color.Lerp(tintStart, tintGoal, timeCurrent / timeStop);
                    }

                    yield return null;
                }
            }

            GlobalTint = tintGoal; // Set it one more time for prosperity.
            
            // Hands the shared slot back to auto-evaluation so the cycle resumes from the current
            // value.
            if (isAutoEvaluating) { EvaluationCoroutine = StartCoroutine(DoAutoEvaluation()); }
            else { EvaluationCoroutine = null; }
        }

        private float LastFrameCalled;
        private float IncreaseEvaluationValue()
        {
            // Guards against a second advance in the same frame, for example when two evaluations
            // run in one frame, which would double the speed.
            if (LastFrameCalled == Time.unscaledTime)
            {
                return TintEvaluationValue;
            }

            LastFrameCalled = Time.unscaledTime;

            // Wraps past 1 back to the start. With a 2 s cycle at 60 fps, each frame adds about
            // 0.0083, and 0.995 wraps to about 0.003.
            var Result = (TintEvaluationValue + (isUsingUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / TintDeterminationTime).Mod(1.0f);
            TintEvaluationValue = Result;

            return Result;
        }

        private Color EvaluateTint(float EvaluationValue)
        {
            if (TintDeterminationType == TintDeterminationTypes.AnimationCurve)
            {
                // Needs at least two palette colours; the curve value picks a point between them.
                return Color.Lerp(GlobalTintPalette[0], GlobalTintPalette[1], GlobalTintCurve.Evaluate(EvaluationValue));
            }
            else
            {
                return GlobalTintGradient.Evaluate(EvaluationValue);
            }
        }

        /// <summary>
        /// Maintain the same RGB but change the alpha.
        /// </summary>
        private Color AdjustAlpha(Color ColorToAlter, float Alpha)
        {
            return new Color(ColorToAlter.r, ColorToAlter.g, ColorToAlter.b, Alpha);
        }

        private void AssignGradientColor(Gradient ToAlter, List<Color> AssignFrom)
        {
            GradientColorKey[] NewKeys = new GradientColorKey[ToAlter.colorKeys.Length];
            ToAlter.colorKeys.CopyTo(NewKeys, 0);

            for (int i = 0; i < NewKeys.Length; i++)
            {
                if (i < AssignFrom.Count)
                {
                    NewKeys[i].color = AssignFrom[i];
                }
                else
                {
                    // Keys past the end of the palette reuse the first colour; an empty palette
                    // throws here.
                    NewKeys[i].color = AssignFrom[0];
                }
            }

            ToAlter.colorKeys = NewKeys;
        }

        private void AssignGradientAlpha(Gradient ToAlter, List<Color> AssignFrom)
        {
            // Creates one alpha key per colour key at the same times, replacing whatever alpha
            // layout the gradient had.
            GradientAlphaKey[] NewKeys = new GradientAlphaKey[ToAlter.colorKeys.Length];
            for (int i = 0; i < NewKeys.Length; i++)
            {
                NewKeys[i].time = ToAlter.colorKeys[i].time;
            }

            for (int i = 0; i < NewKeys.Length; i++)
            {
                if (i < AssignFrom.Count)
                {
                    NewKeys[i].alpha = AssignFrom[i].a;
                }
                else
                {
                    NewKeys[i].alpha = AssignFrom[0].a;
                }
            }

            ToAlter.alphaKeys = NewKeys;
        }

        /// <summary>
        /// How to determine the Tint being captured? Via a Gradient or a Palette and Curve?
        /// </summary>
        public enum TintDeterminationTypes
        {
            AnimationCurve, Gradient
        }
    }
}
