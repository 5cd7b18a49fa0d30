/*
 * Defines the comparator contract used by the validators and the exception thrown for an operator
 * a comparator cannot handle. Compare takes the possibly combined operator, and CompareNonFlag
 * handles one operator at a time. The exception keeps the operator and, when serialized, stores it
 * as its name string so it survives the round trip.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Runtime.Serialization;

public abstract class GenericComparator<T>
{
	/// <summary>
	/// ValueOther is the left operand and Value the right, so LessThan asks whether ValueOther &lt;
	/// Value.
	/// </summary>
	public abstract bool Compare(T ValueOther, CompareOperators Comparator, T Value);
	protected abstract bool CompareNonFlag(T ValueOther, CompareOperators Comparator, T Value);
}

[Serializable]
public class InvalidComparatorException : ArgumentException
{
	private CompareOperators _CompareOperator;

	protected InvalidComparatorException(SerializationInfo info, StreamingContext context) : base(info, context) 
	{
		//If an exception is ever serialized, build the enum back from the string stored in _Comparator
		if(info != null)
			_CompareOperator = (CompareOperators)Enum.Parse(typeof(CompareOperators), info.GetString("_Comparator"));
	}

	public InvalidComparatorException() : base() { }
	public InvalidComparatorException(string message) : base(message) { }
	public InvalidComparatorException(string message, System.Exception innerException) : base(message, innerException) { }
	public InvalidComparatorException(string message, string paramName, System.Exception innerException) : base(message, paramName, innerException) { }

	/// <summary>
	/// Uses the default ArgumentException message and only records the operator.
	/// </summary>
	public InvalidComparatorException(CompareOperators Comparator)
	{
		CompareOperator = Comparator;
	}
	public InvalidComparatorException(string message, CompareOperators Comparator) : base(message)
	{
		CompareOperator = Comparator;
	}
	public InvalidComparatorException(string message, System.Exception innerException, CompareOperators Comparator) : base(message, innerException) 
	{
		CompareOperator = Comparator;
	}
	public InvalidComparatorException(string message, string paramName, System.Exception innerException, CompareOperators Comparator) : base(message, paramName, innerException) 
	{
		CompareOperator = Comparator;
	}


	public CompareOperators 
		CompareOperator
	{ 
		get{ return _CompareOperator; }
		protected set{ _CompareOperator = value; }
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData (info, context);
		
		if(info != null)
			info.AddValue("_Comparator", _CompareOperator.ToString());
	}
}
