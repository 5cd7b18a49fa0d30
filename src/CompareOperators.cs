/*
 * Bit flags so operators combine: LessThan | Equal (3) means less-or-equal.
 */
using System;

[Flags]
public enum CompareOperators
{
	LessThan = 1,
	Equal = 2,
	GreaterThan = 4
}
