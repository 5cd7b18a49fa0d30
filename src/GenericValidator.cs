/*
 * Base validator: a stored expected Value that only subclasses can set, plus a Validate test
 * against another value.
 */
using ScriptingLibrary;

public abstract class GenericValidator<T> 
{
	public abstract T Value{ get; protected set; }

	public abstract bool Validate(T ValueOther);
}
