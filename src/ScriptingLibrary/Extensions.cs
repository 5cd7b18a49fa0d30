using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptingLibrary
{
    /// <summary>
    /// Extension methods shared by the library: enum flags, curve inversion, maths, lists and files.
    /// </summary>
    public static class Extensions
    {
        #region Enumerations
        /// <summary>
        /// True when every bit of Flag is set in Value.
        /// </summary>
        public static bool Contains<T>(this T Value, T Flag) where T : struct, Enum
        {
            return Value.HasFlag(Flag);
        }

        /// <summary>
        /// The single-bit members of the enum that are set in Value, in declaration order; 0 gives none.
        /// </summary>
        public static IEnumerable<T> GetFlags<T>(this T Value) where T : struct, Enum
        {
            return GetList<T>().Where(Flag => { long Bits = Convert.ToInt64(Flag); return Bits != 0 && (Bits & (Bits - 1)) == 0 && Value.HasFlag(Flag); });
        }

        /// <summary>
        /// Every value of the enum once, in order of value; aliases of one value count once.
        /// </summary>
        public static List<T> GetList<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct().ToList();
        }

        /// <summary>
        /// The text of the member's [Description], or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum Value)
        {
            var Attribute = (DescriptionAttribute)Value.GetType().GetField(Value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault();
            return Attribute == null ? Value.ToString() : Attribute.Description;
        }
        #endregion

        #region AnimationCurve
        /// <summary>
        /// The time of the last key, or 0 for a curve without keys.
        /// </summary>
        public static float GetEndTime(this AnimationCurve Curve)
        {
            return Curve.length == 0 ? 0 : Curve.keys[Curve.length - 1].time;
        }

        /// <summary>
        /// The earliest time between the first and last key whose value comes nearest to Value. Each
        /// iteration samples the search span in ten steps and narrows it to the two steps around the
        /// best sample, a fifth of the span.
        /// </summary>
        public static float ReverseEvaluate(this AnimationCurve Curve, float Value, int Iterations)
        {
            if (Curve.length == 0) { return 0; }
            float Start = Curve.keys[0].time, End = Curve.GetEndTime(), Best = Start;
            for (int I = 0; I < Iterations; I++)
            {
                float Step = (End - Start) / 10;
                for (int S = 0; S <= 10; S++)
                {
                    float SampleTime = Start + S * Step;
                    if (Mathf.Abs(Curve.Evaluate(SampleTime) - Value) < Mathf.Abs(Curve.Evaluate(Best) - Value)) { Best = SampleTime; }
                }
                Start = Math.Max(Start, Best - Step);
                End = Math.Min(End, Best + Step);
            }
            return Best;
        }

        public static float GetTimeFromValue(this AnimationCurve Curve, float Value, int Iterations)
        {
            return Curve.ReverseEvaluate(Value, Iterations);
        }

        /// <summary>
        /// Rescales the keys in place so both their times and their values span 0 to 1; the tangents
        /// keep the curve's shape.
        /// </summary>
        public static void Normalize(this AnimationCurve Curve)
        {
            Keyframe[] Keys = Curve.keys;
            if (Keys.Length == 0) { return; }
            float TimeStart = Keys[0].time, TimeSpan = Keys[Keys.Length - 1].time - TimeStart;
            float ValueMin = Keys.Min(Key => Key.value), ValueSpan = Keys.Max(Key => Key.value) - ValueMin;
            if (TimeSpan == 0) { TimeSpan = 1; }
            if (ValueSpan == 0) { ValueSpan = 1; }
            float Slope = TimeSpan / ValueSpan;
            for (int I = 0; I < Keys.Length; I++)
            {
                Keys[I] = new Keyframe((Keys[I].time - TimeStart) / TimeSpan, (Keys[I].value - ValueMin) / ValueSpan, Keys[I].inTangent * Slope, Keys[I].outTangent * Slope);
            }
            Curve.keys = Keys;
        }
        #endregion

        #region Maths, Lists and Files
        /// <summary>
        /// The remainder that takes the sign of Modulus, so -0.25f.Mod(1) is 0.75.
        /// </summary>
        public static float Mod(this float Value, float Modulus)
        {
            return ((Value % Modulus) + Modulus) % Modulus;
        }

        public static List<T> GetMatches<T>(this List<T> List, Predicate<T> Match)
        {
            return List.FindAll(Match);
        }

        private static readonly byte[] PNGSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        private static readonly byte[] JPGSignature = { 0xFF, 0xD8, 0xFF };

        /// <summary>
        /// True when the file starts as a PNG or a JPG does, the formats Texture2D.LoadImage reads.
        /// The stream is left at its start.
        /// </summary>
        public static bool IsImage(this FileStream Stream)
        {
            byte[] Header = new byte[PNGSignature.Length];
            Stream.Position = 0;
            Stream.ReadAtLeast(Header, Header.Length, false);
            Stream.Position = 0;
            return Header.SequenceEqual(PNGSignature) || Header.Take(JPGSignature.Length).SequenceEqual(JPGSignature);
        }
        #endregion

        #region Events
        /// <summary>
        /// True when the event already holds Action's method on Target among its inspector
        /// (persistent) listeners.
        /// </summary>
        public static bool isSubscribed(this UnityEvent<bool> Event, UnityEngine.Object Target, UnityAction<bool> Action)
        {
            for (int I = 0; I < Event.GetPersistentEventCount(); I++)
            {
                if (Event.GetPersistentTarget(I) == Target && Event.GetPersistentMethodName(I) == Action.Method.Name) { return true; }
            }
            return false;
        }
        #endregion
    }
}
