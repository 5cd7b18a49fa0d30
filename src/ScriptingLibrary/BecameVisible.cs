using UnityEngine;
using System.Linq;

namespace ScriptingLibrary
{
    /// <summary>
    /// Used to determine when a renderer is active (has been seen).
    /// 
    /// Is an abstract class; must be inherited.
    /// </summary>
    [AddComponentMenu("Scripts/Scripting Library/Generics/Became Visible")]
    public abstract class BecameVisible : MonoBehaviour
    {
        #region Delegate Methods
        /// <summary>Triggered when the visibility is changed.</summary>
        /// <param name="isVisible">If the object is visible on the screen.</param>
        public delegate void VisibilityHandler(bool isVisible);
        #endregion

        #region Events
        /// <summary>Occurs when the visibility of the object is changed.</summary>
        protected VisibilityHandler VisibilityCaller;
        /// <summary>Occurs when the visibility of the object is changed.</summary>
        public event VisibilityHandler VisibilityEvent
        {
            // A handler already subscribed is ignored, so subscribing twice still gives one call.
            // Remove drops one instance.
            add
            {
                //If we have no subscribers, or the item doesn't have it yet, add it
                if (VisibilityCaller == null || !VisibilityCaller.GetInvocationList().Contains(value))
                    VisibilityCaller += value;
            }
            remove { VisibilityCaller -= value; }
        }
        #endregion

        #region Parameters
        //Visibility Parameters
        private bool? _isVisible;                //If the renderer has been seen
        private int LastFrame = 0;              //The last iteration the object was seen
        private int LastFrameSeen;              //The last frame when we say the object
        #endregion

        #region Properties
        /// <summary>The camera we must be viewed from to see it as visible (determined silently).</summary>
        public Camera ActivationCamera { get; protected set; }
        /// <summary>If the renderer is visible on screen.</summary>
        public bool isVisible
        {
            // _isVisible stays null until the first assignment and reads as false until then.
            get { return (_isVisible == null) ? false : (bool)_isVisible; }
            protected set
            {
                //Set the value on change
                if (_isVisible == null || value != (bool)_isVisible)
                {
                    // Because null counts as a change, the first assignment always raises the
                    // event, even when the value is false.
                    _isVisible = value;

                    //Call the delegate for the updated value
                    if (VisibilityCaller != null)
                        VisibilityCaller(value);
                }
            }
        }
        #endregion

        #region MonoBehavior
        /// <summary>Set the visibility flag to true.</summary>
        private void OnWillRenderObject()
        {
            //See if the called now is the designated renderer.
            if (ActivationCamera == null || Camera.current != ActivationCamera)
                return;

            // OnWillRenderObject fires once for each camera rendering the object. Only the
            // activation camera counts, so with no activation camera the object never becomes
            // visible.
            isVisible = true;
            LastFrameSeen = Time.frameCount;
        }
        /// <summary>Sets up the Became Visible script with the renderer and skinner rendered attached to it.</summary>
        private void Awake()
        {
            // Throws in Awake so a missing renderer shows up when the component is created.
            if (GetComponent<Renderer>() == null && gameObject.GetComponent<SkinnedMeshRenderer>() == null)
                throw new System.Exception("Neither a Renderer or SkinnedMeshRenderer component was found on \"" + name + "\" for BecameVisible to use.");
        }
        /// <summary>Checks if the object has gone off screen (forced).</summary>
        private void Update()
        {
            //If we have an activation camera and it is now checked, check if we saw the object this frame
            if (isVisible && LastFrameSeen < LastFrame)
                isVisible = false;

            // Update runs before rendering, so the next Update compares against this frame. For
            // example, if the object is seen in frame 10, Update in frame 11 keeps it visible (10
            // < 10 is false). If it is not seen again, Update in frame 12 hides it (10 < 11).
            LastFrame = Time.frameCount;
        }
        #endregion
    }
}
