using UnityEngine;
using System.Linq;

namespace ScriptingLibrary
{
/// <summary>
/// Trigger zone that forces its collider into trigger mode and raises enter, exit and
/// condition-filtered events.
/// </summary>
public class OnTriggerAwake : MonoBehaviour
{
	#region Fields
		private const float GIZMO_SELECTED_ALPHA = 0.35f;
		private BoxCollider _BoundingBox;
	#endregion

	#region Delegates and Events
		public delegate void OnTriggerHandler();

		public event OnTriggerHandler OnTriggerEvent
		{
			add
			{
				// Adding a handler that is already subscribed is ignored, so each handler runs at
				// most once per event.
				if (OnTriggerCaller == null || !OnTriggerCaller.GetInvocationList().Contains(value)) { OnTriggerCaller += value; }
			}
			remove { OnTriggerCaller -= value; }
		}
		/// <summary>
		/// Public field as well as event, so outside code can replace or clear the list directly,
		/// bypassing the duplicate check.
		/// </summary>
		public OnTriggerHandler OnTriggerCaller;
		
		public event OnTriggerHandler OnTriggerEnterEvent
		{
			add
			{
				if (OnTriggerEnterCaller == null || !OnTriggerEnterCaller.GetInvocationList().Contains(value)) { OnTriggerEnterCaller += value; }
			}
			remove { OnTriggerEnterCaller -= value; }
		}
		public OnTriggerHandler OnTriggerEnterCaller;
		
		public event OnTriggerHandler OnTriggerExitEvent
		{
			add
			{
				if (OnTriggerExitCaller == null || !OnTriggerExitCaller.GetInvocationList().Contains(value)) { OnTriggerExitCaller += value; }
			}
			remove { OnTriggerExitCaller -= value; }
		}
		public OnTriggerHandler OnTriggerExitCaller;
	#endregion

	#region Properties
		/// <summary>
		/// Looked up lazily and cached; stays null if the object has no BoxCollider.
		/// </summary>
		public BoxCollider BoundingBox { get { if (_BoundingBox == null) { _BoundingBox = gameObject.GetComponent<BoxCollider>(); } return _BoundingBox; } }
		
		public enum TriggerConditions { OnEnter, OnExit }
		
		public TriggerConditions TriggerCondition;
		public Color GizmoColor = new Color (0.69f, 0.4f, 0.92f, 1f);
		public GameObject Visualizer;
	#endregion
	
	#region Main Methods
		void Awake()
		{
			// Assure collider is setup correctly
			{ GetComponent<Collider>().isTrigger = true; }
			
			// Requires the SceneManager singleton to exist by Awake.
			SetupForScene(Singleton<SceneManager>.Instance.SceneCurrent);
		}
		
		void OnTriggerEnter()
		{
			// Call methods for OnEnter call even if not the proper condition
			{ if (OnTriggerEnterCaller != null) { OnTriggerEnterCaller(); } }
			
			// Ignore if this object is not set to react on enter
			{ if (TriggerCondition == TriggerConditions.OnExit) { return; } }
			
			// Call methods for trigger
			{ if (OnTriggerCaller != null) { OnTriggerCaller(); } }

		}

		void OnTriggerExit()
		{
			// Call methods for OnExit call even if not the proper condition
			{ if (OnTriggerExitCaller != null) { OnTriggerExitCaller(); } }
			
			// Ignore if this object is not set to react on exit
			{ if (TriggerCondition == TriggerConditions.OnEnter) { return; } }
			
			// Call methods for trigger
			{ if (OnTriggerCaller != null) { OnTriggerCaller(); }}

		}
	#endregion
	
	#region Support Methods
		public void SetupForScene(SceneManager.Scenes ActiveScene)
		{

		}
	#endregion
}
}
