/*
 * Sorts the active resolution, read from ResolutionManager.Instance.ResolutionActual, into one of
 * four aspect-ratio buckets and maps each bucket to a fixed GUI reference width and height.
 * Initialize records the starting bucket, and Update then compares the current bucket against it
 * every frame. When the bucket differs, subscribers to AspectRatioChangeEvent receive the new and
 * old values.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ScriptingLibrary
{
    public class AspectRatioManager : Singleton<AspectRatioManager>
    {
        public static int SCREEN_WIDTH_16_BY_9 = 1920;
        public static int SCREEN_HEIGHT_16_BY_9 = 1080;

        public static int SCREEN_WIDTH_16_BY_10 = 1920;
        public static int SCREEN_HEIGHT_16_BY_10 = 1200;

        public static int SCREEN_WIDTH_4_BY_3 = 1600;
        public static int SCREEN_HEIGHT_4_BY_3 = 1200;

        public static int SCREEN_WIDTH_5_BY_4 = 1280;
        public static int SCREEN_HEIGHT_5_BY_4 = 1024;

        /// <summary>
        /// The bucket is recomputed on every read, and 5:4 is the fallback case; for example
        /// 1366x768 gives 1.778, which maps to 16:9 and returns 1920.
        /// </summary>
        public int GUIScreenWidth
        {
            get
            {
                var Aspect = GetAspectRatio();
                switch (Aspect)
                {
                    case AspectRatios.Aspect16by9: return SCREEN_WIDTH_16_BY_9;
                    case AspectRatios.Aspect16by10: return SCREEN_WIDTH_16_BY_10;
                    case AspectRatios.Aspect4by3: return SCREEN_WIDTH_4_BY_3;
                    default: return SCREEN_WIDTH_5_BY_4;
                }
            }
        }
        public int GUIScreenHeight
        {
            get
            {
                var Aspect = GetAspectRatio();
                switch (Aspect)
                {
                    case AspectRatios.Aspect16by9: return SCREEN_HEIGHT_16_BY_9;
                    case AspectRatios.Aspect16by10: return SCREEN_HEIGHT_16_BY_10;
                    case AspectRatios.Aspect4by3: return SCREEN_HEIGHT_4_BY_3;
                    default: return SCREEN_HEIGHT_5_BY_4;
                }
            }
        }

        /// <summary>
        /// Called when the Aspect Ratio changes. Is not called at start.
        /// </summary>
        /// <param name="AspectRatioNew">New Aspect Ratio.</param>
        /// <param name="AspectRatioOld">Old Aspect Ratio.</param>
        public delegate void AspectRatioChangeHandler(AspectRatios AspectRatioNew, AspectRatios AspectRatioOld);
        /// <summary>
        /// Returns what the new aspect ratio is and what the old one was.
        /// </summary>
        public event AspectRatioChangeHandler AspectRatioChangeEvent
        {
            add
            {
                // A handler that is already subscribed is not added again, so subscribing twice
                // still gives one call per change.
                if (AspectRatioChangeCaller == null || !AspectRatioChangeCaller.GetInvocationList().Contains(value))
                {
                    AspectRatioChangeCaller += value;
                }
            }
            remove { AspectRatioChangeCaller -= value; }
        }
        private AspectRatioChangeHandler AspectRatioChangeCaller;

        internal override void Initialize()
        {
            // Seeding the last value here means the first Update compares against the starting
            // ratio, so no event fires at startup.
            AspectRatioLast = GetAspectRatio();
        }

        private AspectRatios AspectRatioLast;
        private void Update()
        {
            CheckForChange();
        }

        public AspectRatios GetAspectRatio()
        {
            return GetAspectRatio(ResolutionManager.Instance.ResolutionActual);
        }
        public AspectRatios GetAspectRatio(Resolution ToTest)
        {
            // A zero height logs an error and reports 16:9 instead of dividing by zero.
            if (ToTest.height == 0)
            {
                Debug.LogError("Invalid Resolution passed: Can't have a height value of 0, results in divide by 0 error.");
                return AspectRatios.Aspect16by9;
            }

            return GetAspectRatio((float)ToTest.width / (float)ToTest.height);
        }
        private AspectRatios GetAspectRatio(float Aspect)
        {
            // Thresholds are tested from widest down and the first match wins: 16/9=1.778 gives
            // 16:9, 16/10=1.6 gives 16:10, 4/3=1.333 gives 4:3, and 5/4=1.25 or any portrait ratio
            // falls through to 5:4.
            if (Aspect >= 1.7) { return AspectRatios.Aspect16by9; }
            else if (Aspect >= 1.59) { return AspectRatios.Aspect16by10; }
            else if (Aspect >= 1.3) { return AspectRatios.Aspect4by3; }
            else { return AspectRatios.Aspect5by4; }
        }

        private void CheckForChange()
        {
            var AspectRatioNew = GetAspectRatio();
            if (AspectRatioNew == AspectRatioLast) { return; }

            var AspectRatioOld = AspectRatioLast;
            AspectRatioLast = AspectRatioNew; // Prevent loops from happening should we use calculations that change screen resolution.

            // Handlers run after AspectRatioLast already holds the new value, so reading the ratio
            // inside a handler sees the new bucket.
            if (AspectRatioChangeCaller != null) { AspectRatioChangeCaller(AspectRatioNew, AspectRatioOld); }
        }

        public enum AspectRatios
        {
            Aspect16by9, Aspect16by10, Aspect4by3, Aspect5by4
        }
    }
}
