/*
 * Holds a serializable list of tint and weight pairs. Entries created through AddWeightedTint or
 * SetupWeightedTint receive BalanceWeight as their WeightMethod callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ScriptingLibrary
{
[Serializable]
public class PaletteWeighted
{
    #region Fields and Properties
    public List<WeightedTint> Palette = new List<WeightedTint>();
    #endregion

    #region Constructors
    public PaletteWeighted() { }

    public PaletteWeighted(List<WeightedTint> Palette)
    {
        // Copies the list itself, but the WeightedTint objects stay shared with the caller's list.
        this.Palette = new List<WeightedTint>(Palette);
    }
    #endregion

    #region Methods
    protected void BalanceWeight(WeightedTint Caller, float DesiredWeight)
    {
	}

    /// <summary>
    /// Rounds to two decimals with midpoints away from zero, so 0.125 becomes 0.13 and -0.125
    /// becomes -0.13.
    /// </summary>
    public static float Round(float ToRound) { return (float)Math.Round(ToRound, 2, MidpointRounding.AwayFromZero); }

    /// <summary>
    /// Converts the decimal to float before rounding.
    /// </summary>
    public static float Round(decimal ToRound) { return Round((float)ToRound); }

    public void SetupWeightedTint(WeightedTint Element, Color Tint, float Weight)
    {
        // A null element is ignored without error.
        if (Element == null) { return; }
        Element.Tint = Tint;
        Element.Weight = Weight;
        Element.WeightMethod = BalanceWeight;   
    }

    public void AddWeightedTint(Color Tint, float Weight) { Palette.Add(new WeightedTint(Tint, Weight, BalanceWeight)); }
    #endregion

    [Serializable]
    public class WeightedTint
    {
        public Color Tint;
        public float Weight;
        internal System.Action<WeightedTint, float> WeightMethod;

        /// <summary>
        /// Internal, so entries can only be built from this assembly, such as through
        /// AddWeightedTint.
        /// </summary>
        internal WeightedTint(Color Tint, float Weight, Action<WeightedTint, float> WeightMethod)
        {
            this.Tint = Tint;
            this.Weight = Weight;
            this.WeightMethod = WeightMethod;
        }
    }
}
}
