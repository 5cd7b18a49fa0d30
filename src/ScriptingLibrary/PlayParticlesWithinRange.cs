/*
 * Plays the attached particle system while the main camera is within PlayRange, 45 units by
 * default, and pauses it outside that range.
 */
using UnityEngine;

namespace ScriptingLibrary {
    public class PlayParticlesWithinRange : MonoBehaviour {
        #region Class Variables
        bool _inRange = false;

        ParticleSystem _SystemToControl;
        #endregion
        #region Class Properties
        public float PlayRange = 45;

        bool inRange {
            get { return _inRange; }
            set {
                // isPaused equal to value means the state disagrees, so a paused system in range
                // gets Play and a running one out of range gets Pause; otherwise nothing is
                // called.
                if (SystemToControl.isPaused == value) {
                    if (value) { SystemToControl.Play(); }
                    else { SystemToControl.Pause(); }
                }

                _inRange = value;
            }
        }

        ParticleSystem SystemToControl {
            get {
                // Looked up on first use and then cached, so Update does not call GetComponent
                // every frame.
                if (_SystemToControl == null) { _SystemToControl = GetComponent<ParticleSystem>(); }
                return _SystemToControl;
            }
        }
        #endregion
        #region Class Methods
        void Update() { inRange = Vector3.Distance(Camera.main.transform.position, transform.position) <= PlayRange; }
        #endregion
    }
}
