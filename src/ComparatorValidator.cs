/*
 * Validates by comparing the given value against the stored Value with CompareOperator; with
 * LessThan and Value 5, an input of 3 passes.
 */
using UnityEngine;

public abstract class ComparatorValidator<T> : GenericValidator<T> 
{
	public abstract CompareOperators CompareOperator{ get; protected set; }
	protected abstract GenericComparator<T> Comparator{ get; }

	public override bool Validate (T ValueOther)
	{
		return Comparator.Compare(ValueOther,CompareOperator, this.Value);
	}
}
