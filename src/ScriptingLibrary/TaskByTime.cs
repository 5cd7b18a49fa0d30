using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptingLibrary
{
    /// <summary>
    /// Call abstract function Task() when Monobehaviour is updated based on user's specification.
    /// </summary>
    public abstract class TaskByTime : MonoBehaviour
    {
        /// <summary>
        /// Update loop types.
        /// </summary>
        public enum UpdateTimes
        {
            Update,
            PostUpdate,
            LateUpdate,
            PostLateUpdate,
            FixedUpdate,
            PostFixedUpdate
        }

        #region Public Variables
        /// <summary>
        /// The update time.
        /// </summary>
        [SerializeField]
        [Header("Task Update Settings")]
        UpdateTimes _UpdateTime = UpdateTimes.PostUpdate;
        #endregion

        #region Public Accessors
        /// <summary>
        /// For derived classes to define it's task to execute
        /// </summary>
        protected abstract void Task();

        /// <summary>
        /// Gets or sets the update time.
        /// </summary>
        /// <value>The update time.</value>
        public UpdateTimes UpdateTime
        {
            get
            {
                return _UpdateTime;
            }
            set
            {
                // Only a switch between coroutine-driven and callback-driven timings starts or
                // stops the coroutine. Switching between two post timings keeps the running
                // coroutine, which reads the new value on its next loop.
                if (_UpdateTime != value)
                {
                    UpdateTimes previousUpdateTime = _UpdateTime;
                    _UpdateTime = value;

					//If the old and new time DOESN'T match,
					//Start or Stop coroutine depending on the value of RequiresCoroutine()
                    if (RequiresCoroutine(previousUpdateTime) != RequiresCoroutine(value))
                    {
                        if (RequiresCoroutine(value))
                        {
                            if (PostUpdatesCoroutine == null) PostUpdatesCoroutine = StartCoroutine(DoPostUpdates());
                        }
                        else
                        {
                            if (PostUpdatesCoroutine != null) StopCoroutine(PostUpdatesCoroutine);
                            PostUpdatesCoroutine = null;
                        }
                    }
                }
            }
        }
        #endregion

        #region MonoBehaviours Functions
        /// <summary>
        /// Start this instance, started each time the Monobehaviour is enabled, since deactivating
        /// its object stops the coroutine.
        /// </summary>
        private void OnEnable()
        {
            if (RequiresCoroutine(UpdateTime) && PostUpdatesCoroutine == null)
            {
                // Callback timings (Update, LateUpdate, FixedUpdate) need no coroutine, because
                // Unity calls those methods directly.
                PostUpdatesCoroutine = StartCoroutine((DoPostUpdates()));
            }
        }
        /// <summary>
        /// Stops the coroutine and clears its handle, so OnEnable and the setter can start it again.
        /// </summary>
        private void OnDisable()
        {
            if (PostUpdatesCoroutine != null) StopCoroutine(PostUpdatesCoroutine);
            PostUpdatesCoroutine = null;
        }
        /// <summary>
        /// On Update() callback.
        /// Should Task() be executed on Update(), then execute.
        /// </summary>
        private void Update()
        {
            if (UpdateTime == UpdateTimes.Update)
            {
                Task();
            }
        }
        /// <summary>
        /// On LateUpdate() callback.
        /// Should Task() be executed on LateUpdate(), then execute.
        /// </summary>
        private void LateUpdate()
        {
            if (UpdateTime == UpdateTimes.LateUpdate)
            {
                Task();
            }
        }
        /// <summary>
        /// On FixedUpdate() callback.
        /// Should Task() be executed on FixedUpdate(), then execute.
        /// </summary>
        private void FixedUpdate()
        {
            if (UpdateTime == UpdateTimes.FixedUpdate)
            {
                Task();
            }
        }
        #endregion

        #region Private Varaibles
        private Coroutine PostUpdatesCoroutine;
        #endregion

        /// <summary>
        /// Execute based on UpdateTime settings.
        /// Default is Post Update.
        /// </summary>
        /// <returns>The post updates.</returns>
        private IEnumerator DoPostUpdates()
        {
            while (true)
            {
                // The timing is read again on every loop, so a change made through the setter
                // takes effect without restarting the coroutine.
                switch (UpdateTime)
                {
                    case UpdateTimes.PostUpdate:
                        // Coroutines that yield null resume after every Update call in the frame.
                        yield return null;
                        break;
                    case UpdateTimes.PostFixedUpdate:
                        yield return new WaitForFixedUpdate();
                        break;
                    case UpdateTimes.PostLateUpdate:
                        // The first yield moves into the next frame, so a task that starts
                        // mid-frame runs once per frame from then on. The task then runs after
                        // rendering, at the end of the frame.
                        yield return null;
                        yield return new WaitForEndOfFrame();
                        break;
                    default:
                        // A callback timing ends the loop here and clears the handle, so the
                        // setter can start a new coroutine later.
                        PostUpdatesCoroutine = null;
                        yield break;
                }
                Task();
            }
        }

        /// <summary>
        /// Determines whether Task() requires coroutine to invoke the function.
        /// </summary>
        /// <returns><c>true</c> if requires coroutine at the specified UpdateStyle; otherwise, <c>false</c>.</returns>
        /// <param name="UpdateStyle">Update style.</param>
        private bool RequiresCoroutine(UpdateTimes UpdateStyle)
        {
            return (UpdateStyle == UpdateTimes.PostUpdate ||
                    UpdateStyle == UpdateTimes.PostFixedUpdate ||
                    UpdateStyle == UpdateTimes.PostLateUpdate);
        }
    }
}
