/*
 * Turns a stream of hand positions into swipe stage reports. UpdatePosition appends timestamped
 * samples, and each sample takes its speed and direction from the one before it. UpdateSwipes
 * drops samples older than 1.5 seconds and picks the next stage from whether any remaining sample
 * beats the speed threshold. It then hands the stage, the latest position and the speed-scaled
 * direction to the caller's callback. Stop clears the samples and reports End if a swipe was under
 * way. Every report depends on the stage that the previous call stored in SwipeStage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptingLibrary {
    public class HandSwipeInfo {
        #region Class Constants
        public const float SwipeTimeRequirement = 0.3f;
        public const float SwipeSpeedRequirement = 0.5f;
        public const float SwipeInactiveTime = 1.5f;
        #endregion

        #region Class Variables
        /// <summary>
        /// Stage reported by the last UpdateSwipes call; it drives the next transition and is reset
        /// to None only by Stop.
        /// </summary>
        SwipeStages SwipeStage;
        float SwipeHandStartTime;
        float HandLastRecognized;
        List<SwipeInfo> SwipeInfoRecent = new List<SwipeInfo>();
        #endregion

        #region Class Methods

        /// <summary>
        /// Each sample's speed and direction come from the previous sample, so the first sample
        /// after a Stop, like a second one in the same frame, has zero speed and no direction.
        /// </summary>
        public void UpdatePosition(Vector3 Position) { SwipeInfoRecent.Add(new SwipeInfo(Position, SwipeInfoRecent.Count > 0 ? SwipeInfoRecent[SwipeInfoRecent.Count - 1] : null)); }

        /// <summary>
        /// Example trace: the first fast sample moves None to PreStart and records the start time;
        /// calls stay PreStart until 0.3 seconds have passed, then give Start, then Continue; once
        /// no retained sample exceeds 0.5 the stage becomes InadequateContinue, and a fast sample
        /// afterwards returns it to Continue.
        /// </summary>
        public void UpdateSwipes(System.Action<SwipeStages, Vector2, Vector2> HandlesSwipes) {
            float edge = Time.time - SwipeInactiveTime;
            for (int i = 0; i < SwipeInfoRecent.Count; i++) {
                // Samples are appended in time order, so pruning can stop at the first one still
                // inside the window; RemoveAt(i--) keeps the index on the element that slid down.
                if (SwipeInfoRecent[i].RecordedTime < edge) { SwipeInfoRecent.RemoveAt(i--); }
                else { break; }
            }

            // When every sample has expired, Stop is called, which reports End and resets the
            // stage.
            if (SwipeInfoRecent.Count == 0) { Stop(HandlesSwipes); }
            else {
                bool trackedAboveSpeed = SwipeInfoRecent.Exists(delegate(SwipeInfo si) { return si.Speed > SwipeSpeedRequirement; });
                float speed = SwipeInfoRecent[SwipeInfoRecent.Count - 1].Speed;

                SwipeStages stage = trackedAboveSpeed ?
                            (SwipeStage == SwipeStages.None ? SwipeStages.PreStart : SwipeStage == SwipeStages.PreStart ? (Time.time - SwipeHandStartTime >= SwipeTimeRequirement ? SwipeStages.Start : SwipeStages.PreStart) : SwipeStages.Continue) :
                            (SwipeStage == SwipeStages.None ? SwipeStages.None : SwipeStages.InadequateContinue);

                Vector2 position = SwipeInfoRecent[SwipeInfoRecent.Count - 1].Position;
                // The latest sample has no direction when it had no earlier-frame predecessor, so
                // a zero vector is sent in that case.
                Vector2 direction = (SwipeInfoRecent[SwipeInfoRecent.Count - 1].Direction ?? Vector2.zero) * speed;

                HandlesSwipes(stage, position, direction);

                // SwipeStage still holds the previous stage here, so the start time is recorded
                // only on the None to PreStart step, after the callback has run.
                if (trackedAboveSpeed && SwipeStage == SwipeStages.None) { SwipeHandStartTime = Time.time; }
                SwipeStage = stage;
            }
        }

        public void Stop(System.Action<SwipeStages, Vector2, Vector2> HandlesSwipes) {
            SwipeInfoRecent.Clear();
            // End is sent only if a swipe stage was active; otherwise the callback receives None,
            // with zero vectors in both cases.
            HandlesSwipes(SwipeStage == SwipeStages.None ? SwipeStages.None : SwipeStages.End, new Vector2(), new Vector2());
            SwipeStage = SwipeStages.None;
        }
        #endregion

        #region Nested Classes/Enumerations
        protected class SwipeInfo {
            internal Vector2 Position;
            internal float RecordedTime;
            internal float Speed;
            internal Vector2? Direction;

            /// <summary>
            /// The Vector3 from UpdatePosition converts implicitly to Vector2 here, so z is dropped
            /// and speed is measured in the x-y plane.
            /// </summary>
            public SwipeInfo(Vector2 Position, SwipeInfo LastInfo) {
                this.Position = Position;
                this.RecordedTime = Time.time;

                // Two samples in the same frame share Time.time, so no speed is measured between
                // them.
                if (LastInfo != null && RecordedTime > LastInfo.RecordedTime) {
                    // Example: moving 0.1 units between frames 0.05 seconds apart gives a speed of
                    // 2, well above the 0.5 requirement.
                    this.Speed = Vector2.Distance(Position, LastInfo.Position) / (RecordedTime - LastInfo.RecordedTime);
                    this.Direction = (LastInfo.Position - Position).normalized;
                }
            }
        }

        public enum SwipeStages { None, PreStart, Start, Continue, InadequateContinue, End }
        #endregion
    }
}
