/*
 * Bit flags for time units from milliseconds to years, combinable in one value.
 */
using System;

namespace ScriptingLibrary
{
	[Flags]
	public enum TimeUnits
	{
		Milliseconds = 1,
		Seconds = 2,
		Minutes = 4,
		Hours = 8,
		Days = 16,
		Weeks = 32,
		Months = 64,
		Years = 128
	}
}
