using System.Collections;
using UnityEngine;
using SharedCode;

/// <summary>
/// Home button shown while touring or viewing a model; selecting it asks to go back to the room.
/// </summary>
public class HomeGUI : MonoBehaviour
{
    public AnimationCurve fadeAnimation;
    public float fadeTime;
    CanvasGroup canvasGroup;
    HoverSelector hoverSelector;
    SelectableObjectMobile selectableObject;

    /// <summary>
    /// Set when the button is selected; read by the tour and the model viewer, cleared by
    /// FadeOut.
    /// </summary>
    [HideInInspector]
    public bool selected;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        selectableObject = GetComponent<SelectableObjectMobile>();
        hoverSelector = GameManager.instance.hoverManager.hoverSelector;
        // Hidden and unselectable until the first FadeIn ends.
        canvasGroup.alpha = 0.0f;
        selectableObject.isSelectable = false;
    }

    void OnEnable()
    {
        Select.OnSelectPass += SelectHome;
        hoverSelector.OnSelectEvent += SelectHome;
    }

    void OnDisable()
    {
        Select.OnSelectPass -= SelectHome;
        hoverSelector.OnSelectEvent -= SelectHome;
    }

    void SelectHome(HoverSelector.SelectionEvents SelectionEvent)
    {
        SelectHome();
    }

    void SelectHome()
    {
        if (Select.instance.GetLastHit().transform == transform)
            selected = true;
    }

    public void FadeIn()
    {
        StartCoroutine(FadeInButton());
    }

    IEnumerator FadeInButton()
    {
        float t = 0.0f;
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = fadeAnimation.Evaluate(t / fadeTime);
            yield return null;
        }

        // Selectable only once fully shown, so a half-visible button ignores selection.
        selectableObject.isSelectable = true;
    }

    public void FadeOut()
    {
        // Cleared at once, so the next tour or model starts unselected before its FadeIn runs.
        selected = false;
        selectableObject.isSelectable = false;
        StartCoroutine(FadeOutButton());
    }

    IEnumerator FadeOutButton()
    {
        float t = 0.0f;
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = 1.0f - fadeAnimation.Evaluate(t / fadeTime);
            yield return null;
        }
    }
}
