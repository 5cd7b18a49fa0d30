/*
 * Destroys its game object a set number of seconds after Start, using a single coroutine that
 * waits out the remaining time. StartTime is fixed once in Start, but DestroyTime can change
 * later. Each change stops the running wait and starts a new one that recomputes the time left, so
 * the deadline is always measured from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptingLibrary
{
    public class AutoDestroy : MonoBehaviour
    {

        #region Public Variables
        public float DestroyTime = 5;
        #endregion

        #region Public Accessors
        public float TimeUntilDestruction
        {
            get
            {
                // Seconds left before the deadline: for example, StartTime 10, DestroyTime 5 and
                // Time.time 12 give 3.
                return StartTime + DestroyTime - Time.time;
            }
        }
        #endregion

        #region Private Variables
        private float StartTime;
        private Coroutine DestroyCoroutine;
        #endregion

        #region MonoBehaviour's Functions
        /// <summary>
        /// Start this instance, used to run a destroy coroutine.
        /// </summary>
        private void Start()
        {
            StartTime = Time.time;
            DestroyCoroutine = StartCoroutine(DoDestroy());
        }

        /// <summary>
        /// Wait for the remaining destroy time, then destroy gameObject.
        /// </summary>
        /// <returns>The destroy.</returns>
        private IEnumerator DoDestroy()
        {
            yield return new WaitForSeconds(TimeUntilDestruction);
            Destroy(gameObject);
            DestroyCoroutine = null;
        }

        public void UpdateDestroyTime(float newDestroyTime)
        {
            if (DestroyCoroutine != null) StopCoroutine(DestroyCoroutine);

            DestroyTime = newDestroyTime;
            float timeElapsed = Time.time - StartTime;
            // Converts the new total into time left from now: with 2 s elapsed, a new total of 3
            // leaves 1 s, while a total of 2 or less destroys the object at once.
            newDestroyTime -= timeElapsed;
            if (newDestroyTime <= 0)
            {
                Destroy(gameObject);
            }
            else
            {
                DestroyCoroutine = StartCoroutine(DoDestroy());
            }
        }

        public void DelayDestroyTime(float delayTime)
        {
            if (DestroyCoroutine != null) StopCoroutine(DestroyCoroutine);

            DestroyTime += delayTime;
            DestroyCoroutine = StartCoroutine(DoDestroy());
        }
        #endregion
    }
}
