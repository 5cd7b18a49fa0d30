/*
 * Lets a room model be previewed and then inspected up close. Looking at it makes its outline glow
 * and plays particles. Selecting it while the environment is visible plays two sounds, then moves
 * it in front of the head as the low-detail model fades out, hides the environment and fades in
 * the high-detail model. InspectModel holds it there until the home GUI is selected, then MoveBack
 * returns it to the pose saved in Awake, restores the room and sends a timed metrics event.
 * viewingModel and numInfoSelected are static, so all instances share them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SharedCode;
using ScriptingLibrary;

public class SelectableModel : Collectable 
{
    [Header("Model Settings")]    
    public Transform viewParent;    
    /// <summary>
    /// The player head pose that the inspection position and facing follow.
    /// </summary>
    Transform headTransform;  
    public GameObject infographicParent;
    public GameObject lowLODModel;
    public GameObject highLODModel;
    /// <summary>
    /// These renderer lists are cached once in Awake; FadeOut and FadeIn walk them in the same
    /// order so that the saved alphas line up.
    /// </summary>
    MeshRenderer[] lowLODModelRenderers;
    MeshRenderer[] highLODModelRenderers;
    public Light modelSpotlight;
    public AnimationCurve fadeAnimation;
    public float fadeTime;
    public bool disableRotation;
    public float modelViewDist = 2.0f;
    AudioManager audioManager;

    [Header("Audio Settings")]
    public float soundDelayTime = 2.0f;

    [Header("Outline Settings")]
    public Renderer outlineRenderer;
    public Color outlineColor;
    public AnimationCurve selectOutlineAnimation;
    public float selectOutlineTime;
    public ParticleSystem particleSystem;

    HoverSelector hoverSelector;
    /// <summary>
    /// MoveToView lerps from the saved position and rotation, and MoveBack returns the model to
    /// them and to the saved parent.
    /// </summary>
    Vector3 initialPos;
    Quaternion initialRot;
    Transform initialParent;
    HomeGUI homeGUI;    
    /// <summary>
    /// True only while an InspectModel loop is running.
    /// </summary>
    public static bool viewingModel = false;

    [Header("Metrics Settings")]
    public string eventName;
    float startTime;
    /// <summary>
    /// Reset when a viewing starts and copied into the metrics event when the viewing ends.
    /// </summary>
    public static int numInfoSelected = 0;
    Metrics.ExperienceEventObject experienceEventObject;

    void Awake()
    {
        headTransform = GameManager.instance.playerHead.transform;

        lowLODModelRenderers = lowLODModel.GetComponentsInChildren<MeshRenderer>();
        highLODModelRenderers = highLODModel.GetComponentsInChildren<MeshRenderer>();       

        initialPos = transform.position;
        initialRot = transform.rotation;
        initialParent = transform.parent;
        hoverSelector = GameManager.instance.hoverManager.hoverSelector;
        homeGUI = GameManager.instance.homeGUI;        
        audioManager = GameManager.instance.audioManager;
    }

    void OnEnable()
    {
        Select.OnLookAt += Glow;
        Select.OnLookAway += Dim;
        Select.OnSelectPass += FadeToLookAtModel;
        hoverSelector.OnSelectEvent += FadeToLookAtModel;
    }

    void OnDisable()
    {
        Select.OnLookAt -= Glow;
        Select.OnLookAway -= Dim;
        Select.OnSelectPass -= FadeToLookAtModel;
        hoverSelector.OnSelectEvent -= FadeToLookAtModel;
    }    

    public override void SetCollectable(bool isCollectable)
    {
        modelSpotlight.gameObject.SetActive(isCollectable);        

        // Stays true only if every collectable under infographicParent, if there is one, has a
        // nonzero PlayerPrefs value; a missing key reads 0.
        bool allCollected = true;
        foreach (var collectable in infographicParent ? infographicParent.GetComponentsInChildren<Collectable>() : new Collectable[0])
        {
            if (PlayerPrefs.GetInt(collectable.GetName()) == 0)
            {
                allCollected = false;
                break;  
            }
        }
        if (allCollected)
        {
        }
    }            

    /// <summary>
    /// Every model receives OnLookAt, so only the one last hit starts glowing. The coroutine is
    /// started by name so that DimOutline can stop it by name.
    /// </summary>
    void Glow()
    {
        if (Select.instance.GetLastHit().transform == transform)
        {
            StartCoroutine("GlowOutline");
            particleSystem.Play();
        }
    }

    /// <summary>
    /// Stops any running dim so the two coroutines never fight over outlineColor's alpha, then
    /// raises the alpha along the curve over selectOutlineTime.
    /// </summary>
    IEnumerator GlowOutline()
    {
        StopCoroutine("DimOutline");

        float t = 0.0f;
        while (t < selectOutlineTime)
        {
            t += Time.deltaTime;
            float alpha = selectOutlineAnimation.Evaluate(t / selectOutlineTime);
            // outlineColor is a field, so the last alpha written here carries over to the next
            // dim.
            outlineColor.a = alpha;

            outlineRenderer.material.SetColor("_Color", outlineColor);
            outlineRenderer.material.SetColor("_EmissionColor", outlineColor);

            yield return null;
        }
    }

    /// <summary>
    /// Runs on every model for any look-away, with no hit check; DimOutline returns at once for
    /// models whose outline is already transparent.
    /// </summary>
    void Dim()
    {
        StartCoroutine("DimOutline");
        particleSystem.Stop();
    }

    IEnumerator DimOutline()
    {
        StopCoroutine("GlowOutline");

        // Skips the fade when the outline is already transparent, so models that were never lit
        // are left as they are.
        if (outlineRenderer.material.GetColor("_Color").a == 0.0f)
            yield break;

        float t = 0.0f;
        while (t < selectOutlineTime)
        {
            t += Time.deltaTime;
            float alpha = selectOutlineAnimation.Evaluate(t / selectOutlineTime);
            outlineColor.a = 1 - alpha;

            outlineRenderer.material.SetColor("_Color", outlineColor);
            outlineRenderer.material.SetColor("_EmissionColor", outlineColor);

            yield return null;
        }
    }

    void FadeToLookAtModel(HoverSelector.SelectionEvents SelectionEvent)
    {
        FadeToLookAtModel();
    }

    void FadeToLookAtModel()
    {
         // Reacts only to a selection of this model, and only while GameManager reports the
         // environment as visible.
         if (Select.instance.GetLastHit().transform == transform &&
            GameManager.instance.environmentVisible)
        {
            // The collider and selection stay off until MoveBack turns them on again, so the model
            // cannot be selected twice during one viewing.
            GetComponent<Collider>().enabled = false;
            GetComponent<SelectableObjectMobile>().isSelectable = false;
            StartCoroutine(AudioFadeWrapper());
            GameManager.instance.eventManager.StartModelViewer(); 

            // Starts the metrics record; MoveBack fills in the duration from startTime and the
            // info count before sending it.
            experienceEventObject = new Metrics.ExperienceEventObject();
            experienceEventObject.experienceName = eventName;
            experienceEventObject.experienceType = "model";
            startTime = Time.time;

            numInfoSelected = 0;  
        }
    }

    /// <summary>
    /// modelIndex 0 fades the low-detail model, and any other value fades the high-detail one. Each
    /// material's starting alpha is saved in a flat list that skips the outline renderer. All three
    /// loops must visit the materials in the same order for count to index that list.
    /// </summary>
    IEnumerator FadeOut(int modelIndex)
    {
        GameObject model = modelIndex == 0 ? lowLODModel : highLODModel;
        MeshRenderer[] modelRenderers = modelIndex == 0 ? lowLODModelRenderers : highLODModelRenderers;
        
        List<float> alphas = new List<float>();
        for (int i = 0; i < modelRenderers.Length; ++i)
        {
            if (modelRenderers[i] == outlineRenderer) continue;            
            for (int j = 0; j < modelRenderers[i].materials.Length; ++j)
                alphas.Add(modelRenderers[i].materials[j].GetColor("_Color").a);
        }
        
        int count = 0;
        float t = 0.0f;
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            float alpha = fadeAnimation.Evaluate(t / fadeTime);
            float a = 1.0f - alpha;
            count = 0;
            for (int i = 0; i < modelRenderers.Length; ++i)
            {
                if (modelRenderers[i] == outlineRenderer) continue;

                for (int j = 0; j < modelRenderers[i].materials.Length; ++j)
                {
                    Color color = modelRenderers[i].materials[j].color;
                    // Lerps from 0 to the saved alpha by 1 minus the curve value; for example, a
                    // saved alpha of 0.8 with a curve value of 0.25 gives 0.8 × 0.75 = 0.6.
                    color.a = Mathf.Lerp(0.0f, alphas[count], a);
                    modelRenderers[i].materials[j].SetColor("_Color", color);
                    ++count;
                }
            }
            yield return null;
        }

        // Once the model is hidden, the saved alphas are written back. A later FadeIn reads the
        // current alphas as its targets, so this makes it fade up to the original values rather
        // than the faded ones.
        model.SetActive(false);
        count = 0;
        for (int i = 0; i < modelRenderers.Length; ++i)
        {
            if (modelRenderers[i] == outlineRenderer) continue;

            for (int j = 0; j < modelRenderers[i].materials.Length; ++j)
            {
                Color c = modelRenderers[i].materials[j].GetColor("_Color");
                c.a = alphas[count];
                modelRenderers[i].materials[j].SetColor("_Color", c);
                ++count;
            }
        }
    }

    /// <summary>
    /// Reads the current alphas as targets before activating the model, then raises each one from 0
    /// toward its target along the curve; for example, a target of 1 with a curve value of 0.5
    /// gives 0.5.
    /// </summary>
    IEnumerator FadeIn(int modelIndex)
    {
        GameObject model = modelIndex == 0 ? lowLODModel : highLODModel;
        MeshRenderer[] modelRenderers = modelIndex == 0 ? lowLODModelRenderers : highLODModelRenderers;

        List<float> alphas = new List<float>();

        for (int i = 0; i < modelRenderers.Length; ++i)
        {            
            if (modelRenderers[i] == outlineRenderer) continue;
            for (int j = 0; j < modelRenderers[i].materials.Length; ++j)
                alphas.Add(modelRenderers[i].materials[j].GetColor("_Color").a);
        }
      
        model.SetActive(true);
        int count = 0;
        float t = 0.0f;
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            float alpha = fadeAnimation.Evaluate(t / fadeTime);
            count = 0;
            for (int i = 0; i < modelRenderers.Length; ++i)
            {                
                if (modelRenderers[i] == outlineRenderer) continue;

                for (int j = 0; j < modelRenderers[i].materials.Length; ++j)
                {
                    Color color = modelRenderers[i].materials[j].color;
                    color.a = Mathf.Lerp(0.0f, alphas[count], alpha);
                    modelRenderers[i].materials[j].SetColor("_Color", color);
                    ++count;
                }
            }
            yield return null;
        }
    }

    IEnumerator MoveToView()
    {
        // Setting the parent keeps the world pose, and the lerp below writes world position and
        // rotation directly.
        transform.parent = viewParent;
        float t = 0.0f;
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            float lerp = fadeAnimation.Evaluate(t / fadeTime);
            // The target is recomputed every frame from the head's horizontal facing, so the model
            // follows head turns during the move. For example, a forward of (0.6, -0.8, 0)
            // flattens to (1, 0, 0), which places the model modelViewDist units along +x from the
            // head.
            Vector3 xzForward = new Vector3(headTransform.forward.x, 0.0f, headTransform.forward.z).normalized;
            transform.position = Vector3.Lerp(initialPos, headTransform.position + xzForward * modelViewDist, lerp);
            transform.rotation = Quaternion.Lerp(initialRot, Quaternion.LookRotation(xzForward, headTransform.up), lerp);
            yield return null;
        }

        GameManager.instance.roomManager.FadeInForModel();
        StartCoroutine(FadeIn(1));

        // Models with an infographic parent initialise its InfographicGUI children; otherwise the
        // FlagGUI children under the high-detail model are initialised.
        if (infographicParent)
        {
            var guis = infographicParent.GetComponentsInChildren<InfographicGUI>();
            for (int i = 0; i < guis.Length; ++i)
                guis[i].Init();
        }
        else
        {
            var flagGUIs = highLODModel.GetComponentsInChildren<FlagGUI>();
            for (int i = 0; i < flagGUIs.Length; ++i)
                flagGUIs[i].Init();
        }

        RenderSettings.skybox = GameManager.instance.modelSkyboxMaterial;
        Utils.SetEnvironment(false);
        StartCoroutine(InspectModel());        
        homeGUI.FadeIn();
    }

    IEnumerator InspectModel()
    {
        viewingModel = true;
        while (true)
        {
            // When disableRotation is set, the model stays where MoveToView left it; otherwise it
            // stays modelViewDist ahead of the head horizontally. Rotation is not updated in this
            // loop.
            if (!disableRotation)
            {
                Vector3 xzForward = new Vector3(headTransform.forward.x, 0.0f, headTransform.forward.z).normalized;
                transform.position = headTransform.position + xzForward * modelViewDist;
            }
            // && binds tighter than ||, so the loop exits on a tap whose last hit is the home GUI,
            // or whenever homeGUI.selected is set.
            if (MobileInput.GetTapDown() && Select.instance.GetLastHit().transform == homeGUI.transform || homeGUI.selected)
            {
                audioManager.PlaySound(AudioManager.AudioClipNameType.Return,
                    AudioManager.AudioSourceType.Unity);
                StartCoroutine(MoveBack());
                StartCoroutine(FadeOut(1));
                GameManager.instance.roomManager.FadeOutForModel();
                homeGUI.FadeOut();
                break;
            }

            yield return null;
        }

        viewingModel = false;
    }

    /// <summary>
    /// Lerps from wherever inspection left the model back to the saved pose over fadeTime. It then
    /// undoes the viewing setup: collider, skybox, environment, low-detail model, parent and
    /// selection.
    /// </summary>
    IEnumerator MoveBack()
    {
        Vector3 currentPos = transform.position;
        Quaternion currentRot = transform.rotation;

        float t = 0.0f;
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            float moveLerp = fadeAnimation.Evaluate(t / fadeTime);
            float rotLerp = fadeAnimation.Evaluate(t / fadeTime);
            transform.position = Vector3.Lerp(currentPos, initialPos, moveLerp);
            transform.rotation = Quaternion.Lerp(currentRot, initialRot, rotLerp);
            yield return null;
        }

        GetComponent<Collider>().enabled = true;        
        RenderSettings.skybox = GameManager.instance.roomSkyboxMaterial;
        Utils.SetEnvironment(true);        
        StartCoroutine(FadeIn(0));
        GameManager.instance.roomManager.FadeInForModel();
        // Restoring the parent only after the lerp keeps the model at initialPos, since setting
        // parent preserves the world pose.
        transform.parent = initialParent;
        GetComponent<SelectableObjectMobile>().isSelectable = true;
        GameManager.instance.collectableManager.UpdateCollectables();
        GameManager.instance.eventManager.StartRoom();

        GameManager.instance.audioManager.PlayMusic(AudioManager.MusicClipNameType.Main, 1.0f, 0.0f, 1.0f, false);

        // experienceEventObject is created in FadeToLookAtModel, so this runs only after a
        // selection has started a viewing.
        experienceEventObject.experienceDuration = Time.time - startTime;
        experienceEventObject.experienceInfoSelected = numInfoSelected;
        
        Metrics.SendCustomEvent(experienceEventObject, false);
    }

    /// <summary>
    /// The select sound plays at once and the go sound after soundDelayTime seconds; only then do
    /// the move to view and the low-detail fade start together.
    /// </summary>
    IEnumerator AudioFadeWrapper()
    {
        audioManager.PlaySound(AudioManager.AudioClipNameType.Select,
                                AudioManager.AudioSourceType.Unity);
        yield return new WaitForSeconds(soundDelayTime);
        audioManager.PlaySound(AudioManager.AudioClipNameType.Go,
                                           AudioManager.AudioSourceType.Unity);
        StartCoroutine(MoveToView());        
        StartCoroutine(FadeOut(0));
        GameManager.instance.roomManager.FadeOutForModel();
        GameManager.instance.audioManager.PlayMusic(AudioManager.MusicClipNameType.Viewing, 1.0f, 0.0f, 1.0f, false);
    }
}
