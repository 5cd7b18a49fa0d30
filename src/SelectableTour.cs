using System.Collections;
using System.Linq;
using UnityEngine;
using SharedCode;
using System;

/// <summary>
/// This class is responsible for handling the initiation of a certain tour.
/// </summary>
public class SelectableTour : Collectable 
{
    [Header("Tour Settings")]
    public TourType tourType;
    public GameObject infographicParent;
    public AnimationCurve moveAnimation;
    public float moveTime;
    [Range(0f, 1f)]
    public float crossfade;
    public float spinSpeed;
    private bool canSpin = false;

    private AudioManager audioManager;

    [Header("Outline Settings")]
    public Color outlineColor;
    public AnimationCurve selectOutlineAnimation;
    public float selectOutlineTime;
    public float outlineWidth;
    private Renderer[] tourModelRenderers;

    //to move the player to the planet
    private Transform playerTransform;
    /// <summary>
    /// Captured once in Awake and passed to the tour manager each time, so every tour returns
    /// relative to the starting position, not to where the player was.
    /// </summary>
    private Vector3 initialPlayerPos;

    private HoverSelector hoverSelector;

    public static bool tourInProgress = false;

    [Header("Metrics Settings")]
    public string eventName;
    private float startTime;
    // used in InfographicGUI.cs to increment the experience info selected event
    public static int numInfoSelected;
    private Metrics.ExperienceEventObject experienceEventObject;

    [Header("Audio Settings")]
    public float soundDelayTime = 2f;

    public enum TourType
    {
        Sun,
        Mercury,
        Venus,
        Earth,
        Mars,
        Jupiter,
        Saturn,
        Uranus,
        Neptune,
        Pluto,
        Comet
    }

    //Awake is called automatically when the enclosing GameObject becomes active
    private void Awake()
    {
        tourModelRenderers = GetComponentsInChildren<Renderer>();
        playerTransform = GameManager.instance.playerVehicle.transform;
        initialPlayerPos = playerTransform.position;
        this.hoverSelector = GameManager.instance.hoverManager.hoverSelector;
        audioManager = GameManager.instance.audioManager;
    }

    void Update()
    {
        if (canSpin)
        {
            transform.Rotate(0f, spinSpeed * Time.deltaTime, 0f);
        }
    }

    //OnEnable is called when the behaviour becomes enabled and active
    private void OnEnable()
    {
        Select.OnLookAt += Glow;
        Select.OnLookAway += Dim;
        Select.OnSelectPass += StartTour;
        hoverSelector.OnSelectEvent += StartTour;
    }

    //OnDisable is called when the behaviour becomes disabled or inactive
    private void OnDisable()
    {
        Select.OnLookAt -= Glow;
        Select.OnLookAway -= Dim;
        Select.OnSelectPass -= StartTour;
        hoverSelector.OnSelectEvent -= StartTour;
    }

    /// <summary>
    /// Sets the collectable feature of the tour
    /// </summary>
    /// <param name="isCollectable">whether the tour should be collectable</param>
    public override void SetCollectable(bool isCollectable)
    {
        // set emissive color of the planets based on tour status
        Color emissiveColor = isCollectable ? new Color(1f, 1f, 1f, 1f) : new Color(0.1f, 0.1f, 0.1f, 0.1f);

        // Accessing .material gives each renderer its own material instance, so emission changes
        // affect only this tour's model.
        for (int i = 0; i < tourModelRenderers.Length; i++)
        {
            tourModelRenderers[i].material.SetColor("_EmissionColor", emissiveColor);
            DynamicGI.UpdateMaterials(tourModelRenderers[i]);
        }

        // check if all info modules collected then set the planet to spin
        bool allCollected = true;
        foreach (Collectable c in infographicParent.GetComponentsInChildren<Collectable>())
        {
            // Keys default to 0 when absent, so a module never stored counts as not collected.
            if (PlayerPrefs.GetInt(c.GetName()) == 0)
            {
                allCollected = false;
                break;
            }
        }

        // Comets never spin even when all their modules are collected; once set, canSpin is never
        // cleared here.
        if (allCollected && tourType != TourType.Comet)
        {
            canSpin = true;
        }
    }

    //change the outline color to its hover color
    private void Glow()
    {
      
        //make sure the tour is the hitTransform
        if (Select.instance.GetLastHit().transform == transform)
        {
            //animate
            StartCoroutine("GlowOutline");
            GetComponent<ParticleSystem>().Play();
        }
    }

    //animate the outline in to its hover color
    IEnumerator GlowOutline()
    {
        // Stopped by name because it was started by name; a coroutine started with an IEnumerator
        // cannot be stopped this way.
        StopCoroutine("DimOutline");

        float t = 0;

        while (t < selectOutlineTime)
        {
            t += Time.deltaTime;

            float outlineAnimVal = selectOutlineAnimation.Evaluate(t / selectOutlineTime);

            // Writes into the shared outlineColor field, so glow and dim keep their alpha in step.
            outlineColor.a = outlineAnimVal;

            //also reacquire materials array since it changes 
            tourModelRenderers = GetComponentsInChildren<Renderer>();

            for (int i = 0; i < tourModelRenderers.Length; i++)
            {
                tourModelRenderers[i].material.SetColor("_OutlineColor", outlineColor);
                tourModelRenderers[i].material.SetFloat("_Outline", outlineAnimVal * outlineWidth);
            }

            yield return 0;
        }
    }

    //change the outline color to its unhover color
    private void Dim()
    {
        
        StartCoroutine("DimOutline");
        GetComponent<ParticleSystem>().Stop();
    }

    //change the outline color to its unhover color
    IEnumerator DimOutline()
    {
        StopCoroutine("GlowOutline");

        // Skips the fade-out when an outline is already fully transparent, so looking away from an
        // unlit object does not flash its outline.
        for (int i = 0; i < tourModelRenderers.Length; i++)
        {
            if (tourModelRenderers[i].material.HasProperty("_OutlineColor"))
            {
                if (tourModelRenderers[i].material.GetColor("_OutlineColor").a == 0.0f)
                    yield break;
            }

        }

        float t = 0;

        while (t < selectOutlineTime)
        {
            t += Time.deltaTime;

            float outlineAnimVal = selectOutlineAnimation.Evaluate(t / selectOutlineTime);

            // Inverts the curve value so the same selectOutlineAnimation drives both fade in and
            // fade out.
            outlineColor.a = 1- outlineAnimVal;

            for (int i = 0; i < tourModelRenderers.Length; i++)
            {
                tourModelRenderers[i].material.SetColor("_OutlineColor", outlineColor);
                tourModelRenderers[i].material.SetFloat("_Outline", (1 - outlineAnimVal) * outlineWidth);
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Adapter so this tour can subscribe to HoverSelector.OnSelectEvent; the selection flags are
    /// ignored and the same hit check as gaze selection applies.
    /// </summary>
    private void StartTour(HoverSelector.SelectionEvents SelectionEvent)
    {
        StartTour();
    }

    //Start the specific tour if this is the currently selected object
    private void StartTour()
    {
        //make sure the tour is the hitTransform
        if (Select.instance.GetLastHit().transform == transform)
        {
            //only if the environment is visible
            if(GameManager.instance.environmentVisible)
            {
                // Blocks reselection while the tour runs; WaitForTourEnd sets it back to true.
                GetComponent<SelectableObjectMobile>().isSelectable = false;
                StartCoroutine(MoveToTour());
                StartCoroutine(PlayAudio());

                InfographicGUI[] infographicGUIs = infographicParent.GetComponentsInChildren<InfographicGUI>();
                for (int i = 0; i < infographicGUIs.Length; i++)
                {
                    infographicGUIs[i].Init();
                }

                // notify event manager
                GameManager.instance.eventManager.StartTour();

                // setup metrics
                experienceEventObject = new Metrics.ExperienceEventObject();
                experienceEventObject.experienceName = eventName;
                experienceEventObject.experienceType = "tour";
                startTime = Time.time;
                // Reset per tour; InfographicGUI increments this static while the tour runs and
                // WaitForTourEnd reads it.
                numInfoSelected = 0;
            }
        }
    }

    //play sounds by playing start sound followed by music
    IEnumerator PlayAudio()
    {
        audioManager.PlaySound(AudioManager.AudioClipNameType.Select, AudioManager.AudioSourceType.Unity);
        // The Go sound follows Select after soundDelayTime seconds, 2 by default.
        yield return new WaitForSeconds(soundDelayTime);
        audioManager.PlaySound(AudioManager.AudioClipNameType.Go, AudioManager.AudioSourceType.Unity);
    }

    //move the player to the destination of the tour
    IEnumerator MoveToTour()
    {
        //save initial player position
        Vector3 startPos = playerTransform.position;

        //flags that enable crossfade
        bool startedFadeIn = false;
        bool canMove = true;

        float t = 0;

        // The loop always runs the full moveTime even after movement stops, so WaitForTourEnd only
        // starts once the whole move animation time has elapsed.
        while(t < moveTime)
        {
            t += Time.deltaTime;
            float lerpVal = moveAnimation.Evaluate(t / moveTime);

            //move until percentage of time elapsed for crossfade time reached
            if (canMove)
                playerTransform.position = Vector3.Lerp(startPos, transform.position, lerpVal);

            // Fires once, when elapsed fraction passes crossfade; with moveTime 4 and crossfade
            // 0.5 the fade begins after about 2 seconds while the player is still moving.
            if (!startedFadeIn && t / moveTime > crossfade)
            {
                startedFadeIn = true;

                //fade out of the environment screen, then in the new scene
                GameManager.instance.roomManager.FadeOutForTour(() =>
                {
                    //set to viewing planet music
                    GameManager.instance.audioManager.PlayMusic(AudioManager.MusicClipNameType.Viewing, 1.0f, 0f, 1f);

                    //turn off the environment
                    Utils.SetEnvironment(false);
                    // Set inside the fade callback, so movement continues during the fade and
                    // stops only when the callback runs.
                    canMove = false;

                    //transition scene then continue moving there
                    GameManager.instance.tourManager.StartTour((int)tourType, initialPlayerPos);
                });
            }
            yield return 0;
        }

        // Waits on the static tourInProgress flag, so metrics and re-enabling selection happen
        // only after it goes false again.
        yield return WaitForTourEnd();
    }

    /// <summary>
    /// Waits until the tour is complete
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitForTourEnd()
    {
        while (tourInProgress)
        {
            yield return 0;
        }

        // send event
        experienceEventObject.experienceDuration = Time.time - startTime;
        experienceEventObject.experienceInfoSelected = numInfoSelected;
        Metrics.SendCustomEvent(experienceEventObject, false);

        //selectable can be selected
        GetComponent<SelectableObjectMobile>().isSelectable = true;

        //back to main music
        GameManager.instance.audioManager.PlayMusic(AudioManager.MusicClipNameType.Main, 1.0f, 0f, 1f);
    }
}
