/*
 * Drives IPlayController components from SelectableObject state. In Awake, each CheckInfo in
 * PlayChecks and ReverseChecks gets the shared default controller list unless it opts out. Setup
 * then binds its active requirements to CheckController with CheckValid as their callback, passing
 * true for play checks and false for reverse checks. When a bound requirement's validity changes,
 * the CheckInfo rechecks every active requirement, and if all of them pass it sets
 * isPlayingForward on its controllers to its own direction.
 */
using UnityEngine;
using System.Collections.Generic;
using ScriptingLibrary;

public class AnimationController : MonoBehaviour
{
    [SerializeField, Header("Default Controllers")]
    SelectableObject _CheckController;

    [SerializeField]
    List<MonoBehaviour> PlayControllers;

    [Space(10)]
    public List<CheckInfo> PlayChecks;
    public List<CheckInfo> ReverseChecks;

    public SelectableObject CheckController
    {
        get
        {
            return _CheckController;
        }
    }

    /// <summary>
    /// The default list must be assigned before Setup, because Setup can already reach Play, and
    /// IPlayControllers caches its conversion on its first read.
    /// </summary>
    void Awake()
    {
        foreach (var playCheck in PlayChecks)
        {
            if(playCheck.isUsingDefaultControllers)
                playCheck.PlayControllers = PlayControllers;

            playCheck.Setup(CheckController, true);
        }

        foreach (var playReverse in ReverseChecks)
        {
            if (playReverse.isUsingDefaultControllers)
                playReverse.PlayControllers = PlayControllers;

            playReverse.Setup(CheckController, false);
        }
    }

    [System.Serializable]
    public class CheckInfo
    {
        [SerializeField]
        bool _isUsingDefaultControllers = true;
        public bool isUsingDefaultControllers { get { return _isUsingDefaultControllers; } }

        [SerializeField]
        public List<MonoBehaviour> PlayControllers;

        private List<IPlayController> _IPlayControllers;
        public List<IPlayController> IPlayControllers
        {
            get
            {
                if (_IPlayControllers == null)
                {
                    // Built once on first read and kept afterwards, so later edits to
                    // PlayControllers are not seen; each entry is cast with as.
                    _IPlayControllers = PlayControllers.ConvertAll(pc => pc as IPlayController);
                }

                return _IPlayControllers;
            }
        }

        /// <summary>
        /// Set by Setup: true for entries in PlayChecks, false for entries in ReverseChecks.
        /// </summary>
        bool isForward;

        [SerializeField, EnumFlags]
        private SelectableObject.CheckTypes _ChecksActive;
        public SelectableObject.CheckTypes ChecksActive
        {
            get
            {
                return _ChecksActive;
            }
        }

        //Requirements
        public VisibilityCheck VisibilityRequirement;
        public HoverCheck HoverRequirement;
        public PressCheck PressRequirement;
        public DistanceCheck DistanceRequirement;
        public AngleCheck AngleRequirement;

        /// <summary>
        /// Acts only when all active requirements pass, so a requirement turning false does not
        /// undo an earlier Play. Example: with Hover and Press active and the object already
        /// hovered, a press that makes PressRequirement valid calls this, both checks pass, and
        /// every controller gets isPlayingForward = isForward.
        /// </summary>
        public void CheckValid()
        {
            if (CheckRequirements())
            {
                Play();
            }
        }

        /// <summary>
        /// Flags missing from ChecksActive are skipped. An active requirement fails if its
        /// Controller is null or its last validation was false. With no flags set, this returns
        /// true.
        /// </summary>
        bool CheckRequirements()
        {
            if (ChecksActive.Contains(SelectableObject.CheckTypes.Visibility))
            {
                if (!VisibilityRequirement.isSetup || !VisibilityRequirement.isValid)
                    return false;
            }
            if (ChecksActive.Contains(SelectableObject.CheckTypes.Hover))
            {
                if (!HoverRequirement.isSetup || !HoverRequirement.isValid)
                    return false;
            }
            if (ChecksActive.Contains(SelectableObject.CheckTypes.Press))
            {
                if (!PressRequirement.isSetup || !PressRequirement.isValid)
                    return false;
            }
            if (ChecksActive.Contains(SelectableObject.CheckTypes.Distance))
            {
                if (!DistanceRequirement.isSetup || !DistanceRequirement.isValid)
                    return false;
            }
            if (ChecksActive.Contains(SelectableObject.CheckTypes.ViewAngle))
            {
                if (!AngleRequirement.isSetup || !AngleRequirement.isValid)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// If a play entry and a reverse entry both pass, whichever is notified last decides the
        /// direction.
        /// </summary>
        void Play()
        {
            foreach (var pc in IPlayControllers)
            {
                pc.isPlayingForward = isForward;
            }
        }

        /// <summary>
        /// Only active requirements are bound. On the first Setup, requirements that are not yet
        /// bound still report isValid false, so Play cannot fire until all active ones are bound
        /// and valid.
        /// </summary>
        public void Setup(SelectableObject Controller, bool isForward)
        {
            this.isForward = isForward;

            if (ChecksActive.Contains(SelectableObject.CheckTypes.Visibility))
            {
                VisibilityRequirement.Setup(Controller, CheckValid);
            }
            if (ChecksActive.Contains(SelectableObject.CheckTypes.Hover))
            {
                HoverRequirement.Setup(Controller, CheckValid);
            }
            if (ChecksActive.Contains(SelectableObject.CheckTypes.Press))
            {
                PressRequirement.Setup(Controller, CheckValid);
            }
            if (ChecksActive.Contains(SelectableObject.CheckTypes.Distance))
            {
                DistanceRequirement.Setup(Controller, CheckValid);
            }
            if (ChecksActive.Contains(SelectableObject.CheckTypes.ViewAngle))
            {
                AngleRequirement.Setup(Controller, CheckValid);
            }
        }
    }
}
