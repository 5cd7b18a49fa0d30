/*
 * Turns this object to face Target whenever the base class runs Task. The target's x and y are
 * taken only when the Y and X flags are reported respectively, and its z is always taken.
 */
using UnityEngine;
using System;

namespace ScriptingLibrary
{
	public class FaceObject : TaskByTime
	{
		[Flags]
		public enum Axes { X = 1, Y = 2, Z = 4 };

		public GameObject Target = null;

		[Header("Facing Settings")]
		[EnumFlags]
		public Axes RotatesOn = Axes.Y | Axes.Z;

		protected override void Task()
		{
			if (Target == null) return;

			// The axes cross over: the Y flag controls the x coordinate and the X flag controls y.
			// With Z reported, the up vector is the target's own up; otherwise it is world up.
			transform.LookAt(new Vector3
			(
				RotatesOn.Contains(Axes.Y) ? Target.transform.position.x : transform.position.x,
				RotatesOn.Contains(Axes.X) ? Target.transform.position.y : transform.position.y,
				Target.transform.position.z
			), RotatesOn.Contains(Axes.Z) ? Target.transform.up : Vector3.up);
		}
	}
}
