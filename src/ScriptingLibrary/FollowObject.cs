/*
 * Each LateUpdate, moves this object by FollowRatio times the followed object's movement, keeping
 * its offset from wherever Start placed it.
 */
using UnityEngine;

namespace ScriptingLibrary
{
	public class FollowObject : MonoBehaviour
	{
		public Transform ObjectToFollow;
		public Vector3 InitialPosition;
		public bool UseObjectInitialPosition = true;
		public float FollowRatio = 1.0f;

		private Vector3 LastPosition;

		void Start ()
		{
			if (!UseObjectInitialPosition)
			{
				transform.position = InitialPosition;
			}

			if (ObjectToFollow != null)
			{
				LastPosition = ObjectToFollow.position;
			}
		}

		void LateUpdate ()
		{
			if (ObjectToFollow != null)
			{
				// Example: with a ratio of 0.5, a target moving from (0,0,0) to (2,0,0) gives
				// (0−2) × 0.5 = −1, and subtracting that adds 1 on x. If ObjectToFollow is
				// assigned after Start, LastPosition is still zero, so the first frame moves by
				// the target's whole position times the ratio.
				transform.position -= (LastPosition - ObjectToFollow.position) * FollowRatio;
				LastPosition = ObjectToFollow.position;
			}
		}
	}
}
