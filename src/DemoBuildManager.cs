/*
 * Keeps a demo build usable only inside a date window set by DateStart and DateEnd. Update calls
 * TestValidity every 30 seconds of unscaled time. TestValidity compares the clock against the
 * cached start and end dates and sets isEarly and isExpired. When the overall state flips,
 * SetInvalid shows or hides screen blockers from a Resources prefab, optionally pauses through
 * PauseManager, and fills the message and contact texts. A key combo held alone soon after startup
 * hides the blockers and destroys both this manager and the prefab instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ScriptingLibrary;
using Object = UnityEngine.Object;

public class DemoBuildManager : Singleton<DemoBuildManager>
{
    #region Fields
    const int BuildDaysDurationDefault = 2;
    /// <summary>
    /// Seconds of unscaled time between the periodic validity checks in Update.
    /// </summary>
    const float ValidityTestOffset = 30f;

    [SerializeField]
    bool isCoveringEditor;

    /// <summary>
    /// Starting at -60 makes Update's first check pass at once, since any unscaled time exceeds -60
    /// + 30 = -30.
    /// </summary>
    float ValidityTestLast = -60f;
    TimeSpan _TimeUntilValid;
    TimeSpan _TimeUntilInvalid;

    GameObject FailureBlockerRoot;
    List<UIFadeGroup> _ScreenBlockers;
    List<Text> _MessageUIs;
    List<Text> _ContactUIs;

    /// <summary>
    /// Filled on first read and never reset, so changes to DateStart or DateEnd after that read are
    /// not picked up.
    /// </summary>
    DateTime? _DateStartCached;
    DateTime? _DateEndCached;
    #endregion

    #region Properties
    [SerializeField]
    [Header("Behavior Settings")]
    bool _isDemoBuild = true;
    public bool isDemoBuild { get { return _isDemoBuild; } }

    [SerializeField]
    bool _isUsingPause = true;
    public bool isUsingPause { get { return _isUsingPause; } }

    public bool isInvalid { get; private set; }

    public bool isEarly { get; private set; }

    public bool isExpired { get; private set; }

    public TimeSpan TimeUntilValid
    {
        get
        {
            // This branch follows the flag from the last test; TestValidity then refreshes the
            // span before it is returned.
            if (isEarly)
            {
                TestValidity();
                return _TimeUntilValid;
            }

            return default(TimeSpan);
        }
        private set { _TimeUntilValid = value; }
    }

    public TimeSpan TimeUntilInvalid
    {
        get
        {
            if (!isExpired)
            {
                TestValidity();
                return _TimeUntilInvalid;
            }

            return default(TimeSpan);
        }
        private set { _TimeUntilInvalid = value; }
    }

    [SerializeField]
    [Header("Override Settings")]
    KeysExtended OverrideKey = new KeysExtended(KeyCode.LeftBracket, KeysExtended.Modifiers.Shift | KeysExtended.Modifiers.Control | KeysExtended.Modifiers.Alt);
    [SerializeField]
    bool isOverrideLimited = true;
    [SerializeField]
    float OverrideWindow = 5f;
    #endregion

    #region Properties and Support Methods
    /// <summary>
    /// The first access to any of these three lists instantiates the failure prefab, and
    /// SetupPrefab fills all three at once.
    /// </summary>
    List<UIFadeGroup> ScreenBlockers { get { if (_ScreenBlockers == null) { SetupPrefab(); } return _ScreenBlockers; } }

    List<Text> MessageUIs { get { if (_MessageUIs == null) { SetupPrefab(); } return _MessageUIs; } }

    List<Text> ContactUIs { get { if (_ContactUIs == null) { SetupPrefab(); } return _ContactUIs; } }

    DateTime DateStartCached { get { return (_DateStartCached ?? (_DateStartCached = DateStart.ToDateTime())).Value; } }
    DateTime DateEndCached { get { return (_DateEndCached ?? (_DateEndCached = DateEnd.ToDateTime())).Value; } }
    #endregion

    #region Design Settings
    [SerializeField]
    [Header("Active Date Settings")]
	DateSerializable DateStart = new DateSerializable(DateTime.Now.Date);
    [SerializeField]
    DateSerializable DateEnd = new DateSerializable(DateTime.Now.Date.AddDays(BuildDaysDurationDefault));
    #endregion

    #region Mandatory Settings
    [SerializeField]
    [Header("Prefab Settings")]
    string ResourcesFailurePrefab = "FailurePrefab";
    [SerializeField]
    string ResourcesFailureScreenBlocker = "Screen Blocker";
    [SerializeField]
    string ResourcesFailureMessageUI = "Message Text";
    [SerializeField]
    string ResourcesFailureContactUI = "Contact Text";
    #endregion

    #region Mandatory Messages
    [SerializeField]
    [Header("Messages")]
    string DateEarlyMessage = "This build is not yet activated.";
    [SerializeField]
    string DateExpiredMessage = "This build has expired.";
    [SerializeField]
    string ContactMessage = "Please contact <b><i>business@studio.example</i></b> for more information.";
    #endregion

    #region Main Methods
    internal override void Initialize()
    {
        // Non-demo builds drop the manager entirely, so no checks or blockers ever run.
        if (!isDemoBuild)
        {
            Destroy(gameObject);
            return;
        }

        var persistent = GetComponent<Persistent>();
        if (persistent == null) { gameObject.AddComponent<Persistent>(); }

        OverrideKey.Press += IgnoreKey_Press;
    }

    void Update()
    {
        OverrideKey.Update();

        if (Time.unscaledTime > ValidityTestLast + ValidityTestOffset) { TestValidity(); }
    }
    #endregion

    #region Support Methods
    void IgnoreKey_Press(int Value)
    {
        // With the default 5-second window, a press at unscaled time 6 is ignored.
        if (isOverrideLimited && Time.unscaledTime > OverrideWindow) { return; }
        // Check for keys being pressed that aren't part of the overall combo
        var possibleKeys = Extensions.GetList<KeyCode>();
        var containedKeyList = OverrideKey.ContainedList();
        foreach (KeyCode key in possibleKeys)
        {
            if (containedKeyList.Contains(key)) { continue; }
            if (Input.GetKey(key)) { return; }
        }

        // Clears the invalid state and takes the destroy path in SetInvalid.
        SetInvalid(false, true);
    }

    void TestValidity()
    {
        ValidityTestLast = Time.unscaledTime;

        // A date-only setting compares against midnight today. For example, with a date-only end
        // of day 3 and a current time of 14:00 on day 3, the value checked against the end is
        // midnight, so the build stays valid through that whole day.
        var m_Today = DateStart.isDateOnly ? DateTime.Now.Date : DateTime.Now;
        var m_Tomorrow = DateEnd.isDateOnly ? DateTime.Now.Date : DateTime.Now;

        if (m_Today < DateStartCached)
        {
            isEarly = true;
            TimeUntilValid = DateStartCached.Subtract(m_Today);
        }
        else { isEarly = false; }

        if (m_Tomorrow > DateEndCached)
        {
            isExpired = true;
        }
        else
        {
            isExpired = false;
            TimeUntilInvalid = DateEndCached.Subtract(m_Tomorrow);
        }

        // SetInvalid is only called when the state changes, so messages and pausing are not
        // rewritten on every check.
        if (isEarly || isExpired)
        {
            if (!isInvalid) { SetInvalid(true); }
        }
        else if (isInvalid) { SetInvalid(false); }
    }

    /// <summary>
    /// isDestroying is passed only by the override. With isInvalid false, it fades the blockers out
    /// and, once a fade reports success, destroys this object and the prefab root.
    /// </summary>
    void SetInvalid(bool isInvalid, bool isDestroying = false)
    {
        this.isInvalid = isInvalid;

        foreach (var blocker in ScreenBlockers)
        {
            blocker.SetInteractable(isInvalid);

            if (!isDestroying)
            {
                blocker.SetVisible(isInvalid, false, null);
                continue;
            }

            if (!isInvalid) { blocker.SetVisible(false, false, success => { if (success) { Destroy(gameObject); Destroy(FailureBlockerRoot); } }); }
        }

        // The pause follows the invalid state. On the destroy path it is released at once, before
        // the fade finishes.
        if (isUsingPause) { PauseManager.Instance.isPaused = isInvalid; }

        if (isInvalid)
        {
            // If the build is both early and expired, the early message is shown.
            foreach (var UI in MessageUIs) { UI.text = isEarly ? DateEarlyMessage : DateExpiredMessage; }

            foreach (var UI in ContactUIs) { UI.text = ContactMessage; }
        }
    }

    void SetupPrefab()
    {
        FailureBlockerRoot = (GameObject)Object.Instantiate(Resources.Load(ResourcesFailurePrefab));

        var Faders = new List<UIFadeGroup>(FailureBlockerRoot.GetComponentsInChildren<UIFadeGroup>());
        var Texts = new List<Text>(FailureBlockerRoot.GetComponentsInChildren<Text>());
        // Components are matched by exact object name. Because includeInactive is not passed to
        // GetComponentsInChildren, only active children are found.
        _ScreenBlockers = Faders.FindAll(fader => fader.name == ResourcesFailureScreenBlocker);
        _MessageUIs = Texts.FindAll(text => text.name == ResourcesFailureMessageUI);
        _ContactUIs = Texts.FindAll(text => text.name == ResourcesFailureContactUI);
    }
    #endregion
}
