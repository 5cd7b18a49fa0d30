/*
 * Flags for press phases, combinable so one value covers several phases.
 */
using System;

[Flags]
public enum PressStates
{
	NoInput = 1,
	Press = 2,
	Hold = 4,
	Release = 8
}
