/*
 * Inspector-assignable MonoBehaviour list, exposed to code as IPlayController references.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IPlayControllerList
{
	[SerializeField] private List<MonoBehaviour>
		PlayControllers;

	private List<IPlayController>
		_IPlayControllers;

	public List<IPlayController> 
		IPlayControllers
	{
		get
		{
			// Converted once and cached; entries that do not implement IPlayController become
			// null, and later edits to PlayControllers are not reflected.
			if(_IPlayControllers == null)
				_IPlayControllers = PlayControllers.ConvertAll<IPlayController>(pc => pc as IPlayController);

			return _IPlayControllers;
		}
	}
}
