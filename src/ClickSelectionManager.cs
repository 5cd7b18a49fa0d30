/*
 * Turns the primary touch and the head's gaze into selection state every frame. Update first
 * reduces the touch to a PressStates value and fires press events on each change. It then raycasts
 * along DeviceView.Gaze and picks the nearest SelectableObject that accepts hover and, while the
 * press is down, the nearest one that accepts press. Assigning HoveredCurrent and PressedCurrent
 * notifies the old and new objects and raises the hover and press events. The Cardboard head and
 * eyes are found on first use and also serve the Query helpers for eye, angle, distance and
 * frustum checks.
 */
using ScriptingLibrary;
using CommonDelegates = ScriptingLibrary.CommonDelegates;

using System.Linq;

using UnityEngine;

public class ClickSelectionManager
	:	Singleton<ClickSelectionManager>
{
	#region Members

		#region Callers
			
			private OnPressChangeHandler OnPressChangeCaller;
			private CommonDelegates.VoidHandler OnPressCaller;
			private CommonDelegates.VoidHandler OnReleaseCaller;
			private OnSelectableHandler	OnHoveredObjectCaller,
										OnPressedObjectCaller;

		#endregion

		#region Device

			[Header("Cardboard Components")]
			[SerializeField]	private CardboardHead _DeviceView;
			[SerializeField]	private System.Collections.Generic.List<CardboardEye> _DeviceEyes = new System.Collections.Generic.List<CardboardEye>();

		#endregion

		#region Selectable Manager
			
			private SelectableHitInfo	_HoveredCurrent,
										_PressedCurrent;

		#endregion

	#endregion
	#region Properties

		#region Events

			/// <summary>
			/// Each event's add accessor skips a handler already in its invocation list, so
			/// subscribing the same method twice still calls it once; remove works as usual.
			/// </summary>
			public event OnPressChangeHandler	OnPressChangeEvent
			{
				add
				{
					if	(	OnPressChangeCaller == null
						||	!OnPressChangeCaller.GetInvocationList().Contains(value)
						)
					{
						OnPressChangeCaller += value;
					}
				}
				remove
				{
					OnPressChangeCaller -= value;
				}
			}
			public event CommonDelegates.VoidHandler	OnPressEvent
			{
				add
				{
					if	(	OnPressCaller == null
						||	!OnPressCaller.GetInvocationList().Contains(value)
						)
					{
						OnPressCaller += value;
					}
				}
				remove
				{
					OnPressCaller -= value;
				}
			}
			public event CommonDelegates.VoidHandler	OnReleaseEvent
			{
				add
				{
					if	(	OnReleaseCaller == null
						||	!OnReleaseCaller.GetInvocationList().Contains(value)
						)
					{
						OnReleaseCaller += value;
					}
				}
				remove
				{
					OnReleaseCaller -= value;
				}
			}


			public event OnSelectableHandler	OnHoveredObjectEvent
			{
				add
				{
					if	(	OnHoveredObjectCaller == null
						||	!OnHoveredObjectCaller.GetInvocationList().Contains(value)
						)
					{
						OnHoveredObjectCaller += value;
					}
				}
				remove
				{
					OnHoveredObjectCaller -= value;
				}
			}
			public event OnSelectableHandler	OnPressedObjectEvent
			{
				add
				{
					if	(	OnPressedObjectCaller == null
						||	!OnPressedObjectCaller.GetInvocationList().Contains(value)
						)
					{
						OnPressedObjectCaller += value;
					}
				}
				remove
				{
					OnPressedObjectCaller -= value;
				}
			}
			
		#endregion

		#region Device

			/// <summary>
			/// When no head is assigned in the inspector, the first read calls Cardboard.Create and
			/// takes the head and eyes from Cardboard.Controller.
			/// </summary>
			public CardboardHead	DeviceView
			{
				get
				{
					if (_DeviceView == null)				
					{
						Cardboard.Create();
						_DeviceView = Cardboard.Controller.Head;
						SetupDeviceEyes();
					}
					return _DeviceView;
				}
			}
			/// <summary>
			/// An empty list triggers SetupDeviceEyes, so the eyes are rebuilt on each read until
			/// at least one non-null eye exists.
			/// </summary>
			public System.Collections.Generic.List<CardboardEye>	DeviceEyes
			{
				get
				{
					if (_DeviceEyes.Count == 0)
					{
						SetupDeviceEyes();
					}
					return _DeviceEyes;
				}
				private set
				{
					_DeviceEyes = value;
				}
			}
		
		#endregion
		#region Touch

			[SerializeField]	[ReadOnly]	private PressStates _PressState = PressStates.NoInput;
				public PressStates PressState
				{
					get
					{
						return _PressState;
					}
					// Events fire only on an actual change: first OnPressChangeEvent with the new
					// state, then OnPressEvent for Press or OnReleaseEvent for Release. Hold and
					// NoInput raise only the change event.
					private set
					{
						if (_PressState != value)
						{
							_PressState = value;
							
							if (OnPressChangeCaller != null)
							{
								OnPressChangeCaller(value);
							}
							switch (value)
							{
								case PressStates.Press:
									if (OnPressCaller != null)
									{
										OnPressCaller();
									}
									break;
								case PressStates.Release:
									if (OnReleaseCaller != null)
									{
										OnReleaseCaller();
									}
									break;
							}
						}
					}
				}

			/// <summary>
			/// Frame number of the last BroadcastTouchChange run; further calls in the same frame
			/// return early, so the press state advances at most once per frame.
			/// </summary>
			private int LastCalculation = 1;

		#endregion
		#region Raycast

			public SelectableHitInfo	HoveredCurrent
			{
				get
				{
					return _HoveredCurrent;
				}
				// Runs every frame from BroadcastGaze. The old object gets ReceiveHover(false)
				// only when the hovered object changed or is gone, while the current object gets
				// ReceiveHover(true) on each assignment. OnHoveredObjectEvent fires every time,
				// with null when nothing is hovered.
				private set
				{
					SelectableHitInfo	PreviousHovered = _HoveredCurrent;
					_HoveredCurrent = value;

					if (PreviousHovered != null && PreviousHovered.Selected != null)
					{
						if (value == null || PreviousHovered.Selected != value.Selected)
						{
							PreviousHovered.Selected.ReceiveHover(false, value);
						}
					}
					if (value != null && value.Selected != null)
					{
						value.Selected.ReceiveHover(true, value);
					}
								
					if (OnHoveredObjectCaller != null)
					{
						OnHoveredObjectCaller(value);
					}
				}
			}
			public SelectableHitInfo	PressedCurrent
			{
				get
				{
					return _PressedCurrent;
				}
				// Same pattern as HoveredCurrent: an object losing the press gets Release, and the
				// current one gets the current PressState each frame, Press on the first frame and
				// Hold after that.
				private set
				{
					SelectableHitInfo	PreviousPressed = _PressedCurrent;
					_PressedCurrent = value;

					if (PreviousPressed != null && PreviousPressed.Selected != null)
					{
						if (value == null || PreviousPressed.Selected != value.Selected)
						{
							PreviousPressed.Selected.ReceivePress(PressStates.Release, value);
						}
					}
					if (value != null && value.Selected != null)
					{
						value.Selected.ReceivePress(PressState, value);
					}
								
					if (OnPressedObjectCaller != null)
					{
						OnPressedObjectCaller(value);
					}
				}
			}

		#endregion

	#endregion
	#region Functions

		#region Initialization

			/// <summary>
			/// Creates Cardboard at startup; DeviceView calls Create again if the head is still
			/// unassigned later.
			/// </summary>
			internal override void Initialize()
			{
				Cardboard.Create();
			}
		
		#endregion

		#region Broadcasting

			#region Update

				/// <summary>
				/// Touch is processed before gaze so that BroadcastGaze sees this frame's press
				/// state.
				/// </summary>
				private void Update()
				{
					BroadcastTouchChange();
					BroadcastGaze(PressState);
				}

			#endregion

		#endregion

		#region Query

			/// <summary>
			/// Returns the eye whose camera is the one given, or null when no device eye uses it.
			/// </summary>
			public Cardboard.Eye?	QueryEye (Camera ToCheck)
			{
				foreach (CardboardEye Eye in DeviceEyes)
				{
					if (Eye.cam == ToCheck)
					{
						return Eye.eye;
					}
				}
				return null;
			}

			/// <summary>
			/// Angle in degrees, from 0 to 180, between the head's forward direction and the
			/// direction to the object; 0 means the head looks straight at it.
			/// </summary>
			public float	QueryAngleOffset (Transform CheckObject)
			{
				return Vector3.Angle(CheckObject.position - DeviceView.transform.position, DeviceView.transform.forward);
			}

			public float	QueryDistance (Transform CheckObject)
			{
				return Vector3.Distance(CheckObject.position, DeviceView.transform.position);
			}

			/// <summary>
			/// True when the box touches the view frustum of any eye; false when there are no eyes.
			/// </summary>
			public bool	QueryInBounds(Bounds BoundingBox)
			{
				foreach (CardboardEye CheckEye in DeviceEyes)
				{
					Plane[]	ViewPlanes = GeometryUtility.CalculateFrustumPlanes(CheckEye.cam);
					
					if (GeometryUtility.TestPlanesAABB(ViewPlanes, BoundingBox))
					{
						return true;
					}
				}
				return false;
			}

		#endregion

	#endregion
	#region Method Callouts
	
		#region Signature Classes

			/// <summary>
			/// Pairs a raycast hit with the SelectableObject found on the hit transform.
			/// </summary>
			public class	SelectableHitInfo
			{
				public RaycastHit	Hit;
				public SelectableObject	Selected;

				public SelectableHitInfo(RaycastHit Hit, SelectableObject Selected)
				{
					this.Hit = Hit;
					this.Selected = Selected;
				}
			}

		#endregion
		#region Signature Delegates

			public delegate void OnPressChangeHandler(PressStates PressState);
			public delegate void OnSelectableHandler(SelectableHitInfo Selectable);
		
		#endregion
	
		#region Push

			/// <summary>
			/// Example sequence: a touch begins and gives Press, a held or moving finger gives
			/// Hold, lifting it gives Release, and the next frame with no touch gives NoInput. A
			/// touch seen while in NoInput also counts as Press. With no touch, Press or Hold goes
			/// to Release first, so leaving a press always passes through Release.
			/// </summary>
			public void	BroadcastTouchChange()
			{
				if (Time.frameCount == LastCalculation)
				{
					return;
				}
				LastCalculation = Time.frameCount;

				if (Input.touchCount == 0)
				{
					if (PressState == PressStates.NoInput)
					{
						return;
					}
					else if (PressState == PressStates.Release)
					{
						PressState = PressStates.NoInput;
					}	
					else
					{
						PressState = PressStates.Release;
					}
					return;
				}

				Touch	CurrentTouch = Input.GetTouch(0);	// We only care about the primary touch						
				if	(	CurrentTouch.phase == TouchPhase.Began
					||	PressState == PressStates.NoInput
					)
				{
					PressState = PressStates.Press;
				}
				else if	(	CurrentTouch.phase == TouchPhase.Moved
						||	CurrentTouch.phase == TouchPhase.Stationary
						)
				{
					PressState = PressStates.Hold;
				}
				else if	(	CurrentTouch.phase == TouchPhase.Ended
						||	CurrentTouch.phase == TouchPhase.Canceled
						)
				{
					PressState = PressStates.Release;
				}
			}

			/// <summary>
			/// A press target is looked for only while the state is Press or Hold. On Release the
			/// pressed result is null, so the previous holder gets Release through PressedCurrent.
			/// </summary>
			private void	BroadcastGaze(PressStates PressState)
			{
				SelectableHitInfo	Hovered,
									Pressed;
				// RaycastAll returns hits in no fixed order, so they are sorted nearest first and the
				// first match found below is the nearest.
				GetInteracted(Physics.RaycastAll(DeviceView.Gaze).OrderBy(Hit => Hit.distance).ToArray(), PressState.isDown(), out Hovered, out Pressed);					
				
				HoveredCurrent = Hovered;
				PressedCurrent = Pressed;
			}

		#endregion
		#region Pull

			/// <summary>
			/// Hits must be sorted nearest first, and hits without a SelectableObject are skipped.
			/// The first selectable that accepts Hover becomes Hovered and the first that accepts
			/// Press becomes Pressed; these may be different objects, such as a near hover-only
			/// panel in front of a farther pressable button. The loop returns once every needed
			/// result is found, and a result stays null if nothing qualifies.
			/// </summary>
			private void	GetInteracted(RaycastHit[] Hits, bool isCheckingPressed, out SelectableHitInfo Hovered, out SelectableHitInfo Pressed)
			{
				Hovered = null;

				Pressed = null;

				foreach (RaycastHit Hit in Hits)
				{						
					SelectableObject	SelectableFound = Hit.transform.GetComponent<SelectableObject>();

					if (SelectableFound == null)
					{
						continue;
					}
					if	(	Hovered == null
						&&	SelectableFound.ChecksFor.Contains(SelectableObject.CheckTypes.Hover)
						)
					{
						Hovered = new SelectableHitInfo(Hit, SelectableFound);
					}
					if	(	isCheckingPressed
						&&	Pressed == null
						&&	SelectableFound.ChecksFor.Contains(SelectableObject.CheckTypes.Press)
						)
					{
						Pressed = new SelectableHitInfo(Hit, SelectableFound);
					}
					if	(	Hovered != null
						&&	(	!isCheckingPressed
							||	Pressed != null
							)
						)
					{
						return;
					}
				}
			}

			/// <summary>
			/// Rebuilds the cached list from Cardboard.Controller.Eyes and drops null entries.
			/// </summary>
			private void	SetupDeviceEyes()
			{
				_DeviceEyes.Clear();
				_DeviceEyes.AddRange(Cardboard.Controller.Eyes);
				_DeviceEyes.RemoveAll((CardboardEye eye) => eye == null);
			}

		#endregion

	#endregion
}

public static class PressStatesUtility
{
	/// <summary>
	/// Down means Press or Hold; Release and NoInput both count as up.
	/// </summary>
	public static bool isDown(this PressStates PressState)
	{
		return	PressState == PressStates.Press
			||	PressState == PressStates.Hold
			;
	}
}
