/*
 * Hover-selection handler that Unity's event system can reach, exposing select and deselect times,
 * elapsed time and progress.
 */
using UnityEngine.EventSystems;

namespace ScriptingLibrary
{
	public interface IHoverSelection : IEventSystemHandler
	{
		void OnHoverSelection(HoverSelectionEventData EventData);

		float HoverSelectionTime{ get; }
		float HoverDeselectionTime{ get; }

		float HoverSelectionTimeCurrent{ get; }
		float HoverSelectionPercent{ get; }
	}
}
