/*
 * Validator over a PressStates mask chosen with EnumFlags in the Inspector.
 */
using UnityEngine;

using ScriptingLibrary;

[System.Serializable]
public class PressValidator : GenericValidator<PressStates>
{
	[SerializeField][EnumFlags] private PressStates _Value;	

	public PressValidator(){}
	public PressValidator(PressStates PressState)
	{
		Value = PressState;
	}

	public override PressStates Value 
	{ 
		get { return _Value; }
		protected set{ _Value = value; } 
	}

	/// <summary>
	/// Passes when the library's Contains extension reports the given state within the stored mask.
	/// </summary>
	public override bool Validate(PressStates ValueOther)
	{
		return Value.Contains(ValueOther);
	}
}
