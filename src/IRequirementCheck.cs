/*
 * Contract for a requirement tied to a SelectableObject, reporting its validity and whether it is
 * set up.
 */
using UnityEngine;
using System;

public interface IRequirementCheck<T>
{
	bool isValid{ get; }

	bool isSetup{ get; }
	bool isDefaultController { get; }
	
	void Setup(SelectableObject Controller, Action CheckValid);
}
