/*
 * Validator that passes only when the given bool equals the serialized expected value, e.g. an
 * expected true rejects false.
 */
using UnityEngine;

using ScriptingLibrary;



[System.Serializable]
public class BoolValidator : GenericValidator<bool> 
{
	[SerializeField] private bool _Value;
	public override bool Value 
	{ 
		get{ return _Value; } 
		protected set{ _Value = value; }
	}

	public BoolValidator() { }

	public BoolValidator(bool Value)
	{
		this.Value = Value;
	}

	public override bool Validate (bool ValueOther)
	{
		return (ValueOther == Value);
	}
}
