/*
 * Makes a selectable icon that reacts to both the select-pass and hover-select events. When the
 * last hit is this object, it turns its Toggle on, blocks reselection, plays a select sound and
 * fades the icon toward blue if it is uncolored. The first such selection since Init also adds one
 * to the model or tour counters. A hit on anything else turns the toggle off and makes the icon
 * selectable again. Awake fills hoverSelector before OnEnable subscribes to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ScriptingLibrary;

public class InfographicGUI : Collectable
{
    Toggle toggle;
    HoverSelector hoverSelector;
    SelectableObjectMobile selectableObject;
    public Image iconImage;
    bool uncolored;
    bool selected;
    /// <summary>
    /// Progress added per second, so the fade's t reaches 1 after about 8 seconds (1 / .125).
    /// </summary>
    float fadeToBlueSpeed = .125f;
    AnimationCurve fadeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    void OnEnable()
    {
        SharedCode.Select.OnSelectPass += Toggle;
        hoverSelector.OnSelectEvent += Toggle;
    }

    void OnDisable()
    {
        SharedCode.Select.OnSelectPass -= Toggle;
        hoverSelector.OnSelectEvent -= Toggle;
    }

    // Use this for initialization
    void Awake()
    {
        selectableObject = GetComponent<SelectableObjectMobile>();
        toggle = GetComponent<Toggle>();
        hoverSelector = GameManager.instance.hoverManager.hoverSelector;
        // Stays unselectable until Init is called.
        selectableObject.isSelectable = false;
        uncolored = true;
    }

    public void Init()
    {
        if (!selectableObject)
        {
            selectableObject = GetComponent<SelectableObjectMobile>();
        }
        selectableObject.isSelectable = true;
        // Clearing selected lets the next selection count toward the counters again.
        selected = false;
    }

    public override void SetCollectable(bool isCollectable)
    {
        iconImage.color = isCollectable ? Color.blue : Color.white;
        // A collectable icon is already blue, so clearing uncolored skips the fade on selection.
        uncolored = !isCollectable;
    }

    void Toggle(HoverSelector.SelectionEvents SelectionEvent)
    {
        Toggle();
    }

    void Toggle()
    {
        // Any selection elsewhere sends this object into the else branch and deselects it.
        if (SharedCode.Select.instance.GetLastHit().transform == transform)
        {
            toggle.isOn = true;
            selectableObject.isSelectable = false;
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.AudioClipNameType.Select, AudioManager.AudioSourceType.Unity, false, 1f, 0f, 0f, null);

            if (uncolored)
            {
                StartCoroutine(FadeToBlue());
            }

            // Selecting the icon again before Init does not add to the counters a second time.
            if (!selected)
            {
                selected = true;
                if (SelectableModel.viewingModel)
                {
                    SelectableModel.numInfoSelected += 1;
                }

                if (SelectableTour.tourInProgress)
                {
                    SelectableTour.numInfoSelected += 1;
                }
            }
        }
        else
        {
            toggle.isOn = false;
            selectableObject.isSelectable = true;
        }
    }

    IEnumerator FadeToBlue()
    {
        var t = 0f;
        while (t < 1)
        {
            t += fadeToBlueSpeed * Time.deltaTime;
            // Each frame lerps from the current color, so the colour change builds on the previous
            // frame's result, shaped by the eased curve value at t.
            iconImage.color = Color.Lerp(iconImage.color, Color.blue, fadeCurve.Evaluate(t));
            yield return 0;
        }
    }
}
