/*
 * Turns a PlayChanges mask into an optional bool for one play direction.
 */
using UnityEngine;
using System.Linq;

using ScriptingLibrary;

public static class PlayExtensions
{
	public static bool? ToNullableBool(this PlayChanges PlayChange, bool PlayDirection)
	{
		if(PlayDirection)
		{
			// ForwardTrue is tested first, so a mask holding both forward flags yields true.
			if(PlayChange.Contains(PlayChanges.ForwardTrue))
				return true;
			else if(PlayChange.Contains(PlayChanges.ForwardFalse))
				return false;
		}
		else
		{
			if(PlayChange.Contains(PlayChanges.BackwardTrue))
				return true;
			else if(PlayChange.Contains(PlayChanges.BackwardFalse))
				return false;
		}

		// With no flag for this direction, null means the setting is left alone.
		return null;
	}
}
