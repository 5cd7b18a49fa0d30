/*
 * Months uses calendar numbers 1 to 12; MonthsFlaggable gives each month its own bit so months can
 * combine, e.g. January | March = 5.
 */
using System;

namespace ScriptingLibrary
{
	public enum Months
	{
		January = 1,
		February = 2,
		March = 3,
		April = 4,
		May = 5,
		June = 6,
		July = 7,
		August = 8,
		September = 9,
		October = 10,
		November = 11,
		December =12
	}

	[Flags]
	public enum MonthsFlaggable
	{
		January = 1,
		February = 2,
		March = 4,
		April = 8,
		May = 16,
		June = 32,
		July = 64,
		August = 128,
		September = 256,
		October = 512,
		November = 1024,
		December = 2048
	}
}
