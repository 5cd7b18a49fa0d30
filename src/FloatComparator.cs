/*
 * Compares floats under a possibly combined CompareOperators value, passing if the test for any
 * single flag passes.
 */
using UnityEngine;
using System.Collections.Generic;

using ScriptingLibrary;

public class FloatComparator : GenericComparator<float>
{
	public static System.Collections.ObjectModel.ReadOnlyCollection<CompareOperators>
		ComparatorsValid = new System.Collections.ObjectModel.ReadOnlyCollection<CompareOperators>(new List<CompareOperators>(new CompareOperators[]{CompareOperators.LessThan, CompareOperators.Equal, CompareOperators.GreaterThan}));

	public override bool Compare(float ValueOther, CompareOperators Comparator, float Value)
	{
		// OR semantics: for LessThan | Equal with 2 against 2, LessThan fails but Equal passes, so
		// the result is true.
		foreach(CompareOperators Flag in Comparator.GetFlags())
		{
			if(CompareNonFlag(ValueOther, Flag, Value))
				return true;
		}

		return false;
	}
	
	protected override bool CompareNonFlag(float ValueOther, CompareOperators Comparator, float Value)
	{
		switch(Comparator)
		{
			case(CompareOperators.LessThan): return ValueOther < Value;
			// Equality uses Mathf.Approximately, so tiny float rounding differences still count as
			// equal.
			case(CompareOperators.Equal): return Mathf.Approximately(Value, ValueOther);
			case(CompareOperators.GreaterThan): return ValueOther > Value;
			// Any value other than the three single operators throws, carrying the offending
			// operator.
			default: throw new InvalidComparatorException("Comparator \"" + Comparator.ToString() + "\" is not valid for Type \"float\".", Comparator);
		}
	}
}
