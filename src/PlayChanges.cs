/*
 * Flags saying, for each play direction, whether to set a setting to true or to false.
 */
using System;

[Flags]
public enum PlayChanges
{
	ForwardTrue = 1,
	ForwardFalse = 2,
	BackwardTrue = 4,
	BackwardFalse = 8
}
