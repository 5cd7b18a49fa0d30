/*
 * Keeps rolling, timestamped samples of position, a second position, openness and depth, and
 * reports each one as an average over the last CollectionPeriod seconds of unscaled time. The
 * internal setters append a sample stamped with Time.unscaledTime. Each averaged getter first
 * drops expired samples from the front, then averages the rest, returning zero when none remain.
 * Pruning happens only when a getter is read, so a list grows until it is read. The caller fields
 * behind the events are internal, so other code in the assembly can invoke them, and the event
 * accessors ignore duplicate subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

namespace ScriptingLibrary {
    public class PositionInfo {
        #region Class Variables
        /// <summary>
        /// These lists only ever have samples appended, which keeps them in time order; the
        /// front-only pruning in the getters relies on that.
        /// </summary>
        List<DataAtTime<Vector3>> Positions = new List<DataAtTime<Vector3>>();
        List<DataAtTime<float>> OpennessData = new List<DataAtTime<float>>();
        List<DataAtTime<int>> DepthData = new List<DataAtTime<int>>();

        List<DataAtTime<Vector3>> PositionsTrue = new List<DataAtTime<Vector3>>();

        internal PositionHandler PositionCaller;
        internal PositionHandler PositionTrueCaller;
        internal DepthHandler DepthCaller;
        internal OpennessHandler OpennessCaller;
        internal OrientationHandler OrientationCaller;
        #endregion

        #region Class Variables
        /// <summary>
        /// Window length in seconds, 0.15 by default and replaced by the constructor's argument.
        /// </summary>
        public float CollectionPeriod = .15f;
        internal Quaternion Orientation;
        #endregion

        #region Class Events
        public event PositionHandler PositionBroadcast {
            add { if (PositionCaller == null || !PositionCaller.GetInvocationList().Contains(value)) { this.PositionCaller += value; } }
            remove { this.PositionCaller -= value; }
        }

        public event PositionHandler PositionTrueBroadcast {
            add { if (PositionTrueCaller == null || !PositionTrueCaller.GetInvocationList().Contains(value)) { this.PositionTrueCaller += value; } }
            remove { this.PositionTrueCaller -= value; }
        }

        public event DepthHandler DepthBroadcast {
            add { if (DepthCaller == null || !DepthCaller.GetInvocationList().Contains(value)) { this.DepthCaller += value; } }
            remove { this.DepthCaller -= value; }
        }

        public event OpennessHandler OpennessBroadcast {
            add { if (OpennessCaller == null || !OpennessCaller.GetInvocationList().Contains(value)) { this.OpennessCaller += value; } }
            remove { this.OpennessCaller -= value; }
        }

        public event OrientationHandler OrientationBroadcast {
            add { if (OrientationCaller == null || !OrientationCaller.GetInvocationList().Contains(value)) { this.OrientationCaller += value; } }
            remove { this.OrientationCaller -= value; }
        }
        #endregion

        #region Class Properties
        /// <summary>
        /// These properties are write-only, and each assignment appends a sample, so two
        /// assignments in one frame add two samples with equal timestamps, both weighted in the
        /// average.
        /// </summary>
        internal Vector3 CurrentPosition { set { Positions.Add(new DataAtTime<Vector3>(value)); } }
        internal Vector3 CurrentPositionTrue { set { PositionsTrue.Add(new DataAtTime<Vector3>(value)); } }
        internal float CurrentOpenness { set { OpennessData.Add(new DataAtTime<float>(value)); } }
        internal int CurrentDepth { set { DepthData.Add(new DataAtTime<int>(value)); } }

        public Vector3 AveragedPosition {
            get {
                // Example: read at time 10.0 with the default period, samples stamped before 9.85
                // are removed.
                float timeEdge = Time.unscaledTime - CollectionPeriod;
                for (int i = 0; i < Positions.Count; i++) {
                    if (Positions[i].TimeValue < timeEdge) { Positions.RemoveAt(i--); }
                    else { break; }
                }
                // With no samples left this returns zero rather than dividing by a count of zero.
                if (Positions.Count == 0) { return Vector3.zero; }

                Vector3 avgPosition = Vector3.zero;
                foreach (DataAtTime<Vector3> dat in Positions) { avgPosition += dat.Data; }
                // Divides component by component, so samples at 0,0,0 and 2,4,6 average to 1,2,3.
                return new Vector3(avgPosition.x / Positions.Count, avgPosition.y / Positions.Count, avgPosition.z / Positions.Count);
            }
        }

        /// <summary>
        /// Same windowed average as AveragedPosition, but computed over the PositionsTrue samples.
        /// </summary>
        public Vector3 AveragedPositionTrue {
            get {
                float timeEdge = Time.unscaledTime - CollectionPeriod;
                for (int i = 0; i < PositionsTrue.Count; i++) {
                    if (PositionsTrue[i].TimeValue < timeEdge) { PositionsTrue.RemoveAt(i--); }
                    else { break; }
                }
                if (PositionsTrue.Count == 0) { return Vector3.zero; }

                Vector3 avgPositionTrue = Vector3.zero;
                foreach (DataAtTime<Vector3> dat in PositionsTrue) { avgPositionTrue += dat.Data; }
                return new Vector3(avgPositionTrue.x / PositionsTrue.Count, avgPositionTrue.y / PositionsTrue.Count, avgPositionTrue.z / PositionsTrue.Count);
            }
        }

        /// <summary>
        /// Mean openness over the window; 0.2 and 0.6 give 0.4, and an empty window gives 0.
        /// </summary>
        public float AveragedOpenness {
            get {
                float timeEdge = Time.unscaledTime - CollectionPeriod;
                for (int i = 0; i < OpennessData.Count; i++) {
                    if (OpennessData[i].TimeValue < timeEdge) { OpennessData.RemoveAt(i--); }
                    else { break; }
                }
                if (OpennessData.Count == 0) { return 0; }

                float avgOpenPercent = 0;
                foreach (DataAtTime<float> dat in OpennessData) { avgOpenPercent += dat.Data; }
                return avgOpenPercent / OpennessData.Count;
            }
        }

        /// <summary>
        /// Depths are summed as int, so the sum must stay within int range for the average to hold.
        /// </summary>
        public int AveragedDepth {
            get {
                float timeEdge = Time.unscaledTime - CollectionPeriod;
                for (int i = 0; i < DepthData.Count; i++) {
                    if (DepthData[i].TimeValue < timeEdge) { DepthData.RemoveAt(i--); }
                    else { break; }
                }
                if (DepthData.Count == 0) { return 0; }

                int avgDepth = 0;
                foreach (DataAtTime<int> dat in DepthData) { avgDepth += dat.Data; }
                // Integer division truncates, for example depths 1000, 1001 and 1001 average to
                // 1000.
                return avgDepth / DepthData.Count;
            }
        }
        #endregion

        #region Constructors
        public PositionInfo(float CollectionPeriod) { this.CollectionPeriod = CollectionPeriod; }
        #endregion

        #region Nested Structures
        [StructLayout(LayoutKind.Sequential, Size = 1)]
        private struct DataAtTime<T> {
            public DataAtTime(T Data) {
                this.Data = Data;
                this.TimeValue = Time.unscaledTime;
            }

            public T Data { get; private set; }
            public float TimeValue { get; private set; }
        }
        #endregion

        #region Nested Delegates
        public delegate void PositionHandler(Vector3 Position);

        public delegate void DepthHandler(int Depth);

        public delegate void OpennessHandler(float Openness);

        public delegate void OrientationHandler(Quaternion Orientation);
        #endregion
    }
}
