/*
 * Adds a blur image effect to the current main camera and to any extra registered cameras, and
 * keeps each one in step with two shared values: the isBlurred flag and the 0–1 CameraBlurValue.
 * Setting either property first re-resolves the main camera through CheckForMainCamera, then walks
 * the main entry and the list, dropping entries whose camera was destroyed. SetIsBlurred attaches
 * or strips a BlurEffectAdjustable or MotionBlurAdjustable component according to BlurMethod, and
 * SetBlurValue scales the 0–1 value by the chosen settings' blurMax. A scene-load callback
 * re-applies the blur so that a new main camera picks it up.
 */
using ScriptingLibrary;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Notes:
/// 
/// 1) Blur uses 0.0->1.0 values, and then multiplies them based on the settings created; force a set/get to get the updated values.
/// </summary>
public class CameraBlurManager : Singleton<CameraBlurManager>
{
    #region Types
    /// <summary>
    /// Chooses which component SetIsBlurred attaches and whose blurMax SetBlurValue uses;
    /// SetBlurValue only writes to the handler of the currently selected kind.
    /// </summary>
    public enum BlurMethods
    {
        BlurEffectAdjustable,
        MotionBlurAdjustable
    }
    #endregion

    #region Parameters
    /// <summary>
    /// When isUsingCameraManager is true and CameraManager is set up, CameraManager's topmost
    /// camera is treated as the main camera; otherwise Camera.main is.
    /// </summary>
    [Header("General Settings")]
    public bool isUsingCameraManager = true;
    public BlurMethods BlurMethod;

    /// <summary>
    /// Shader, iterations, quality and extra-blur values are copied into a component only when it
    /// is created, so later edits reach existing cameras only after blur is turned off and on
    /// again; blurMax is read on every value update.
    /// </summary>
    [Header("Blur Settings")]
    public BlurEffectInfo BlurEffectSettings;
    public MotionBlurInfo MotionBlurSettings;

    //List
    private List<CameraInfo> BlurCameras = new List<CameraInfo>();
    /// <summary>
    /// Entry for whichever camera CheckForMainCamera last resolved, kept apart from BlurCameras so
    /// AddCamera can refuse to track that camera a second time.
    /// </summary>
    private CameraInfo BlurCameraMain = null;

    //Storage
    private bool _isBlurred = false;
    /// <summary>
    /// Raw 0–1 amount; the applied strength is this times blurMax, so 0.5 with a blurMax of 4 gives
    /// 2.
    /// </summary>
    private float _CameraBlurValue = 0f;
    #endregion

    #region Properties
    /// <summary>If any cameras should be blurred.</summary>
    public bool isBlurred
    {
        get { return _isBlurred; }
        set
        {
            // Stored before the walk because SetIsBlurred reads isBlurred to decide between
            // attaching components and cleaning them up.
            _isBlurred = value;

            // Must run before BlurCameraMain is used, so that a changed main camera loses its old
            // components and the new one is handled.
            CheckForMainCamera();
            SetIsBlurred(BlurCameraMain);
            //Go through each camera in the list
            for (int a = 0; a < BlurCameras.Count; a++)
            {
                //Remove if it is no longer being tracked
                if (BlurCameras[a].Cam == null)
                    BlurCameras.RemoveAt(a--);
                else
                    SetIsBlurred(BlurCameras[a]);
            }
        }
    }
    /// <summary>The blur value active to the camera blur object.</summary>
    public float CameraBlurValue
    {
        get { return _CameraBlurValue; }
        set
        {
            // Stored first because SetBlurValue reads CameraBlurValue when it computes each
            // strength.
            _CameraBlurValue = value;

            CheckForMainCamera();
            // SetBlurValue only writes to handlers that already exist, so while blur is off this
            // just stores the value for later.
            SetBlurValue(BlurCameraMain);
            //Go through each camera in the list
            for (int a = 0; a < BlurCameras.Count; a++)
            {
                //Remove if it is no longer being tracked
                if (BlurCameras[a].Cam == null)
                    BlurCameras.RemoveAt(a--);
                else
                    SetBlurValue(BlurCameras[a]);
            }
        }
    }
    #endregion

    #region Initialization & Cleanup
    /// <summary>Performs the setup for the singleton.</summary>
    internal override void Initialize()
    {
        //Load shaders if not provided
        if (BlurEffectSettings.shader == null)
            BlurEffectSettings.AssignDefaultShader();
        // Default shaders are filled in before any component can be created, because SetIsBlurred
        // copies these shaders into each new component.
        if (MotionBlurSettings.shader == null)
            MotionBlurSettings.AssignDefaultShader();

        //Register Events
        SceneManager.Instance.OnSceneLoad += SetupOnSceneChange;
    }
    /// <summary>Removes all blur cameras from the manager and removes methods from managers.</summary>
    private void OnDestroy()
    {
        // Only unsubscribes while SceneManager reports that it is set up.
        if (SceneManager.isSetup)
            SceneManager.Instance.OnSceneLoad -= SetupOnSceneChange;

        //Remove all components on cameras left
        if (BlurCameraMain != null)
            BlurCameraMain.Cleanup();
        // Tracked cameras lose their blur components as well, so no effect added by this manager
        // outlives it.
        foreach (CameraInfo Cam in BlurCameras)
            Cam.Cleanup();
    }
    #endregion

    #region Methods
    /// <summary>Checks in case the main camera has changed effectively allowing any camera to become/cease being the main camera.</summary>
    private void CheckForMainCamera()
    {
        // The result can be null. In that case the entry holds a null camera, and the Set methods
        // skip it until a later check finds a real camera.
        Camera MainCam = (isUsingCameraManager && CameraManager.isSetup) ? CameraManager.Instance.GetTopmostCamera() : Camera.main;
        // The first call creates the main entry without comparing it to anything.
        if (BlurCameraMain == null)
            BlurCameraMain = new CameraInfo(MainCam);   //The main camera is NOW the new camera
        else
        {
            //See if the camera has actaully changed
            if (BlurCameraMain.Cam == MainCam)
                return;     //Exit out since there is no change
            else
            {
                //Re-do the main camera; clean it up first
                BlurCameraMain.Cleanup();
                // The old main camera's components are destroyed first, so the previous camera
                // stops blurring when another camera becomes main.
                BlurCameraMain = new CameraInfo(MainCam);
            }
        }
    }
    /// <summary>Re-applies the blur after a scene change.</summary>
    /// <param name="CurrentScene">The scene the switch is going to.</param>
    /// <param name="PastScene">The scene we last set.</param>
    /// <param name="isLoadingAdditively">If the scene change is being done additively.</param>
    private void SetupOnSceneChange(SceneManager.SceneInfoExtended CurrentScene, SceneManager.SceneInfoExtended PastScene, bool isLoadingAdditively)
    {
        // Nothing to re-apply when blur is off; otherwise assigning true again re-runs the setter,
        // which re-resolves the main camera and attaches components to it.
        if (!isBlurred)
            return;

        //Re-assign the main blur camera (in the event the main camera changed)
        isBlurred = true;
    }
    #endregion

    #region Camera Methods
    /// <summary>Updates a camera and any components that are able to be blurred to match the current setting.</summary>
    /// <param name="ToSet">The camera to modify.</param>
    private void SetIsBlurred(CameraInfo ToSet)
    {
        // Skips a missing entry or one whose camera is gone; Unity's == null also matches
        // destroyed objects.
        if (ToSet == null || ToSet.Cam == null)
            return;

        //Remove blur calls from everything if it is NOT blurred
        if (!isBlurred)
            ToSet.Cleanup();
        else
        {
            //Attach a new blur method if we don't have one yet after the TOP camera
            if (BlurMethod == BlurMethods.BlurEffectAdjustable)
            {
                // A component is attached only when absent, so repeated calls never stack
                // components on one camera.
                if (ToSet.BlurEffectHandler == null)
                {
                    // After a handler exists, the stored CameraBlurValue is assigned back to
                    // itself. That setter pushes the amount to every tracked camera, not just this
                    // one, so a fresh component starts at the current strength instead of its own
                    // default.
                    ToSet.BlurEffectHandler = ToSet.Cam.gameObject.AddComponent<BlurEffectAdjustable>();
                    ToSet.BlurEffectHandler.shader = BlurEffectSettings.shader;
                    ToSet.BlurEffectHandler.iterations = BlurEffectSettings.iterations;
                    ToSet.BlurEffectHandler.qualityReduction = BlurEffectSettings.qualityReduction;
                    ToSet.BlurEffectHandler.enabled = true;
                }
            }
            else if (BlurMethod == BlurMethods.MotionBlurAdjustable)
            {
                // Same attach-once rule for the motion blur component, with the motion blur
                // settings copied at creation.
                if (ToSet.MotionBlurHandler == null)
                {
                    ToSet.MotionBlurHandler = ToSet.Cam.gameObject.AddComponent<MotionBlurAdjustable>();
                    ToSet.MotionBlurHandler.shader = MotionBlurSettings.shader;
                    ToSet.MotionBlurHandler.extraBlur = MotionBlurSettings.extraBlur;
                    ToSet.MotionBlurHandler.extraBlurSizeReduction = MotionBlurSettings.extraBlurSizeReduction;
                    ToSet.MotionBlurHandler.enabled = true;
                }
            }

            //If we are blurring now; reset the blur value in case we didn't have a blurrer yet
            if (isBlurred)
                CameraBlurValue = _CameraBlurValue;
        }
    }
    /// <summary>Sets a blur value to a camera, even if the camera is being blurred or not.</summary>
    /// <param name="ToSet">The camera to modify.</param>
    private void SetBlurValue(CameraInfo ToSet)
    {
        // Cameras without a usable camera are ignored.
        if (ToSet == null || ToSet.Cam == null)
            return;

        // For example, a CameraBlurValue of 0.25 with a BlurEffectSettings.blurMax of 8 sets
        // blurSpread to 2.
        if (BlurMethod == BlurMethods.BlurEffectAdjustable)
        {
            if (ToSet.BlurEffectHandler != null)
                ToSet.BlurEffectHandler.blurSpread = BlurEffectSettings.blurMax * CameraBlurValue;
        }
        else if (BlurMethod == BlurMethods.MotionBlurAdjustable)
        {
            // The motion blur path scales the same way, writing blurAmount instead of blurSpread.
            if (ToSet.MotionBlurHandler != null)
                ToSet.MotionBlurHandler.blurAmount = MotionBlurSettings.blurMax * CameraBlurValue;
        }
    }
    /// <summary>Appends a new camera to the blur list.</summary>
    /// <param name="Cam">The camera to add.</param>
    public void AddCamera(Camera Cam)
    {
        // A null camera is ignored.
        if (Cam == null)
            return;

        //Search for the camera
        CameraInfo ExistingBlurCamera = BlurCameras.Find((CameraInfo bcam) => { return (bcam.Cam == Cam); });
        // A camera that is already in the list, or is the current main camera, is not added again.
        if (ExistingBlurCamera != null || (BlurCameraMain != null && BlurCameraMain.Cam == Cam))
            return;

        //Add the new camera and modify it to be the current blur value
        CameraInfo NewHandler = new CameraInfo(Cam);
        BlurCameras.Add(NewHandler);
        // The new entry immediately takes on the current state, so a camera added while blurred
        // gets a component and the current amount at once.
        SetIsBlurred(NewHandler);
    }
    /// <summary>Stops checking to see if a camera should be blurred.</summary>
    /// <param name="Cam">The camera to remove</param>
    public void RemoveCamera(Camera Cam)
    {
        if (Cam == null)
            return;

        // Only list entries can be removed; the main entry is replaced only through
        // CheckForMainCamera.
        CameraInfo ExistingBlurCamera = BlurCameras.Find((CameraInfo bcam) => { return (bcam.Cam == Cam); });
        if (ExistingBlurCamera == null)
            return;

        //Cleanup and remove
        ExistingBlurCamera.Cleanup();
        // Components are destroyed before the entry is dropped, so the camera is left without this
        // manager's effects.
        BlurCameras.Remove(ExistingBlurCamera);
    }
    #endregion

    /// <summary>
    /// Pairs a camera with the blur components this manager added to it, so Cleanup destroys only
    /// those components and not others on the same object.
    /// </summary>
    [System.Serializable]
    public class CameraInfo
    {
        public Camera Cam;
        public BlurEffectAdjustable BlurEffectHandler;
        public MotionBlurAdjustable MotionBlurHandler;

        /// <summary>Placeholder for setting up a camera blur object.</summary>
        /// <param name="Cam">The camera handled.</param>
        public CameraInfo(Camera Cam)
        {
            this.Cam = Cam;
        }
        /// <summary>Destroys the components attached to the camera.</summary>
        public void Cleanup()
        {
            // Each handler is destroyed and then nulled, so a later SetIsBlurred treats it as
            // missing and attaches a fresh one.
            if (BlurEffectHandler != null)
            {
                Destroy(BlurEffectHandler);
                BlurEffectHandler = null;
            }
            if (MotionBlurHandler != null)
            {
                Destroy(MotionBlurHandler);
                MotionBlurHandler = null;
            }
        }
    }
}
