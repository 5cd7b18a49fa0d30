/*
 * Plays this object's ParticleSystem when StartTrigger reports an enter, and stops it when
 * StopTrigger reports an exit. The enter and exit events fire whatever TriggerCondition is set.
 * isTriggered pairs play with stop, so repeated enters do not restart the system. Handlers are
 * hooked in Start and released in OnDestroy.
 */
using UnityEngine;

namespace ScriptingLibrary
{
public class TriggerParticles : MonoBehaviour
{
	#region Fields
		bool isTriggered = false;
	#endregion

	#region Properties
		public OnTriggerAwake StartTrigger;
		public OnTriggerAwake StopTrigger;
		public bool isClearingOnStop = true;
	#endregion

	#region Main Methods
		void Start()
		{
			// A missing StartTrigger is logged, but the StopTrigger hook is still made.
			if (StartTrigger == null) { Debug.LogError("No trigger is attached on \"" + name + "\".", gameObject); }
			if (StartTrigger != null) { StartTrigger.OnTriggerEnterEvent += PlayParticles; }
			if (StopTrigger != null) { StopTrigger.OnTriggerExitEvent += StopParticles; }
		}

		void OnDestroy()
		{
			if (StartTrigger != null) { StartTrigger.OnTriggerEnterEvent -= PlayParticles; }
			if (StopTrigger != null) { StopTrigger.OnTriggerExitEvent -= StopParticles; }
		}

		void PlayParticles()
		{
			// Ignores a second enter until a stop has run.
			if (isTriggered) { return; }
			isTriggered = true;

			ParticleSystem particles = GetComponent<ParticleSystem>();
			if (particles != null) { particles.Play(); }
		}

		void StopParticles()
		{
			if (!isTriggered) { return; }
			isTriggered = false;

			ParticleSystem particles = GetComponent<ParticleSystem>();
			if (particles != null)
			{
				particles.Stop();
				// Clearing also removes particles already emitted, instead of letting them finish.
				if (isClearingOnStop) { particles.Clear(); }
			}
		}
	#endregion
}
}
