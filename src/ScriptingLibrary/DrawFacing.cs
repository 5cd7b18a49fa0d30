/*
 * Holds inspector settings for drawing an object's facing rays: which local directions to show,
 * their alpha when unselected and selected, the ray length, and whether to draw arrowheads.
 */
using System;
using UnityEngine;

namespace ScriptingLibrary
{
    public class DrawFacing : GizmoBase
    {
        /// <summary>
        /// Each value is its own bit, so directions combine; the default Right | Up | Forward is 7.
        /// </summary>
        [Flags]
        public enum Directions
        {
            Right = 1,
            Up = 2,
            Forward = 4,
            Left = 8,
            Down = 16,
            Back = 32
        }

        private const float RayLengthMinimum = .1f;

        [Header("Display Settings")]
        [EnumFlags]
        public Directions DisplayDirections = Directions.Right | Directions.Up | Directions.Forward;

        [Range(0, 1)]
        public float Alpha = 0.15f;
        [Range(0, 1)]
        public float AlphaSelected = 0.6f;
        public float RayLength = 0.55f;
        public bool isDrawingArrow = true;
    }
}
