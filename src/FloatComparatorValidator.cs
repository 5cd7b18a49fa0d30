/*
 * Serializable float validator holding an expected value and operator, delegating the test to a
 * FloatComparator.
 */
using UnityEngine;
using ScriptingLibrary;

[System.Serializable]
public class FloatComparatorValidator : ComparatorValidator<float>
{
	[SerializeField] private float _Value;
	[SerializeField] private CompareOperators _CompareOperator;
	/// <summary>
	/// Created lazily by the Comparator getter on first use and reused after that.
	/// </summary>
	private FloatComparator _Comparator;

	public FloatComparatorValidator(float Value, CompareOperators CompareOperator)
	{
		this.Value = Value;
		this.CompareOperator = CompareOperator;
	}

	public override float Value 
	{
		get{ return _Value; }
		protected set{ _Value = value; }
	}
	public override CompareOperators CompareOperator
	{
		get{ return _CompareOperator; }
		protected set{ _CompareOperator = value; }
	}
	
	protected override GenericComparator<float> Comparator
	{
		get
		{
			if(_Comparator == null)
				_Comparator = new FloatComparator();
			return _Comparator;
		}
	}
}
