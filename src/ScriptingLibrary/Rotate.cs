/*
 * Spins this object at RotationVelocity × VelocityMultiplier degrees per second in Update, around
 * its own axes or world axes. With IndependentOfTarget set, LateUpdate turns it back by however
 * much Target's Euler angles changed since the last frame, which cancels the target's spin. The
 * Target setter stores the new target's angles on assignment, so the first difference does not
 * jump.
 */
using UnityEngine;

namespace ScriptingLibrary
{
	public class Rotate : MonoBehaviour
	{
		public bool IndependentOfTarget = false;
		[SerializeField]
		private GameObject _Target;
		private Vector3 TargetLastRotation;
		public Vector3 RotationVelocity = Vector3.zero;
		public float VelocityMultiplier = 1.0f;
		public Space RelativeRotation = Space.Self;

		public GameObject Target
		{
			get { return _Target; }
			set
			{
				if (_Target != value)
				{
					_Target = value;
					if (Target != null)
					{
						TargetLastRotation = Target.transform.eulerAngles;
					}
				}
			}
		}

		void Start()
		{
			if (Target != null)
			{
				TargetLastRotation = Target.transform.eulerAngles;
			}
		}

		void Update()
		{
			transform.Rotate(RotationVelocity * VelocityMultiplier * Time.deltaTime, RelativeRotation);
		}

		void LateUpdate()
		{
			// if we are independent of the target (our parent), undo its rotation.
			if (IndependentOfTarget && Target != null)
			{
				Vector3 changeInRotation = TargetLastRotation - Target.transform.eulerAngles;
				TargetLastRotation = Target.transform.eulerAngles;
				// With no Space argument, Rotate applies this correction in local space, whatever
				// RelativeRotation is set to.
				transform.Rotate(changeInRotation);
			}
		}
	}
}
