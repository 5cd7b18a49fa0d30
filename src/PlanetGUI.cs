/*
 * Fades a canvas group in and out along fadeAnimation over fadeTime seconds, and ties selection of
 * its child SelectableObjectMobile components to visibility. Init hides the canvas first. FadeIn
 * enables selection only after its fade ends, while FadeOut disables selection before fading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetGUI : MonoBehaviour 
{
    Transform playerTransform;
    public AnimationCurve fadeAnimation;
    public float fadeTime;
    CanvasGroup canvasGroup;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Virtual so that subclasses can extend the setup; it expects a CanvasGroup on this object.
    /// </summary>
    public virtual void Init()
    {        
        playerTransform = GameManager.instance.playerVehicle.transform;
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0.0f;        
    }

    public void FadeIn()
    {
        StartCoroutine(FadeInText());
    }

    IEnumerator FadeInText()
    {        
        float t = 0.0f;
        // With fadeTime zero the loop is skipped, so alpha stays where it was and only the
        // selection flags change.
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = fadeAnimation.Evaluate(t / fadeTime);
            yield return null;
        }     

        SelectableObjectMobile[] selectableObjects = GetComponentsInChildren<SelectableObjectMobile>();
        for (int i = 0; i < selectableObjects.Length; ++i)
            selectableObjects[i].isSelectable = true;   
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOutText());
    }

    IEnumerator FadeOutText()
    {   
        SelectableObjectMobile[] selectableObjects = GetComponentsInChildren<SelectableObjectMobile>();
        for (int i = 0; i < selectableObjects.Length; ++i)
            selectableObjects[i].isSelectable = false;

        float t = 0.0f;
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = 1.0f - fadeAnimation.Evaluate(t / fadeTime);
            yield return null;
        }        
    }
}
