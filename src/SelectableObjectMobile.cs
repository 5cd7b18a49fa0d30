/*
 * Selection flag that PlanetGUI, SFXGUI and SelectableModel switch off and on.
 */
using UnityEngine;


public class SelectableObjectMobile : MonoBehaviour 
{	
	public bool isSelectable = true;
}
