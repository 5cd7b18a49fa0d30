/*
 * Tests the manager singletons and the scene flow. This covers UISingleton and SingleInstance;
 * SceneManager loads behind UI and GUI screen fades, with Persistent objects; PauseManager;
 * ResolutionManager; AspectRatioManager with its transform helpers; the FPS displays; and
 * TintManager with UIBlendTint. Shared helpers set inspector fields by reflection, assemble the
 * managers object of a first scene, press a key for one 30 fps frame, and compare colours loosely.
 * Scenes are registered with the host by build index and entered through Host.LoadScene, so
 * objects made in a load callback belong to that scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ScriptingLibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LibraryJobs1Tests : EngineTest
{
    /// <summary>
    /// Each entry's third argument is the build index that Host.RegisterScene uses below: Room 0,
    /// Planet 1, Menu 2. Room is internal so that the UI tests can reuse it.
    /// </summary>
    internal static readonly SceneManager.SceneInfoExtended Room = new SceneManager.SceneInfoExtended(SceneManager.Scenes.Main, 0, 0, "Main", "Room");
    static readonly SceneManager.SceneInfoExtended Planet = new SceneManager.SceneInfoExtended(SceneManager.Scenes.Main, 1, 1, "Planet", "Planet");
    static readonly SceneManager.SceneInfoExtended Menu = new SceneManager.SceneInfoExtended(SceneManager.Scenes.Unknown, 0, 2, "Menu", "Menu");

    /// <summary>
    /// A minimal UISingleton subclass with an empty Initialize, used to test how the instance is
    /// found or created.
    /// </summary>
    class Panel : UISingleton<Panel> { internal override void Initialize() { } }

    /// <summary>Sets a serialized field, private ones too, as the inspector does.</summary>
    internal static void Serialized(object target, string field, object value)
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        var t = target.GetType();
        // DeclaredOnly hides private fields of base classes, so the loop walks up from the runtime
        // type until some class declares the field. An unknown name runs past object, and
        // t.GetField on null then throws a NullReferenceException.
        while (t.GetField(field, Declared) == null) { t = t.BaseType; }
        t.GetField(field, Declared).SetValue(target, value);
    }

    /// <summary>The managers' object of a first scene: a SceneManager starting on the library's first scene, a screen fade, and Persistent.</summary>
    internal static SceneManager Managers(Action<GameObject> addFade, params SceneManager.SceneInfoExtended[] library)
    {
        var go = new GameObject("Managers");
        var scenes = go.AddComponent<SceneManager>();
        scenes.SceneLibrary.AddRange(library);
        // SceneStart comes from the first library entry, so library must hold at least one entry
        // or the index throws.
        Serialized(scenes, "SceneStart", new SceneManager.SceneInfo(library[0]));
        // The fade manager is attached to this object before Persistent is added, so it lives on
        // the same object that survives scene loads.
        addFade(go);
        go.AddComponent<Persistent>();
        return scenes;
    }

    /// <summary>A key pressed for one frame of a 30 fps run.</summary>
    static void Press(KeyCode key)
    {
        Host.SetKey(key, true);
        // The key is seen down for one step of 1/30 s. It is left released without a further step,
        // so the next step sees the release.
        Host.Step(1f / 30f);
        Host.SetKey(key, false);
    }

    /// <summary>Colours that differ by less than 0.02 in each channel.</summary>
    static void Near(Color expected, Color actual)
    {
        // Compares the r, g, b and a channels one by one, each with a tolerance of 0.02.
        Assert.Equal(new[] { expected.r, expected.g, expected.b, expected.a }, new[] { actual.r, actual.g, actual.b, actual.a }, (x, y) => Mathf.Abs(x - y) < 0.02f);
    }

    static SingleInstance Prefab(string id)
    {
        var instance = new GameObject(id).AddComponent<SingleInstance>();
        // _ID is the private key that SingleInstance groups by.
        Serialized(instance, "_ID", id);
        return instance;
    }

    [Fact]
    public void UISingleton_FindsOrCreatesItsInstance_AndSingleInstanceKeepsOnePrefabPerID()
    {
        var placed = new GameObject("Panel", typeof(RectTransform)).AddComponent<Panel>();
        var other = new GameObject("Other", typeof(RectTransform));
        // The second Panel is added after the first. After a step, the first is still Instance,
        // and the second object survives without its Panel component.
        other.AddComponent<Panel>();
        Host.Step();
        Assert.Same(placed, Panel.Instance);
        Assert.True(other != null && other.GetComponent<Panel>() == null);
        // With the placed panel destroyed, reading Instance creates a new object named
        // "_Singleton_" followed by the type name.
        Object.Destroy(placed.gameObject);
        Host.Step();
        Assert.Equal("_Singleton_" + typeof(Panel), Panel.Instance.name);

        SingleInstance first = null, copy = null, lights = null;
        // Of two Audio prefabs in one load, the later is destroyed. Once the first is gone, a new
        // Audio made in a later load is kept.
        Host.LoadScene(() => { first = Prefab("Audio"); copy = Prefab("Audio"); lights = Prefab("Lights"); });
        Host.Step();
        Assert.True(first != null && lights != null && copy == null);
        Object.Destroy(first.gameObject);
        Host.Step();
        Host.LoadScene(() => copy = Prefab("Audio"));
        Host.Step();
        Assert.True(copy != null);
    }

    [Fact]
    public void SceneManager_LoadsARegisteredSceneBehindAScreenFadeManagerUI_AndAPersistentObjectSurvivesIt()
    {
        SceneManager scenes = null;
        UIFadeGroup fader = null;
        GameObject room = null, planet = null;
        Persistent tutorial = null;
        // Scene 1 creates the planet object only when it loads, so planet stays null until the
        // load actually happens.
        Host.RegisterScene(1, () => planet = new GameObject("Planet"));
        Host.LoadScene(() =>
        {
            scenes = Managers(go =>
            {
                fader = new GameObject("Fader").AddComponent<UIFadeGroup>();
                fader.transform.SetParent(go.transform);
                fader.FadeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                go.AddComponent<ScreenFadeManagerUI>().Fader = fader;
            }, Room, Planet);
            room = new GameObject("Room");
            tutorial = new GameObject("Tutorial").AddComponent<Persistent>();
            // The tutorial is Persistent but lists Planet as an exclusion, so loading Planet
            // destroys it.
            tutorial.ExclusionScenes.Add(Planet);
        });
        var seen = new List<string>();
        // The transition event fires while the fader is fully opaque, and the load event fires
        // after the room object is gone. seen records both in the order they happen.
        scenes.OnSceneTransition += (next, current, additive) => seen.Add("transition " + current.StageName + " > " + next.StageName + ", alpha " + fader.canvasGroup.alpha);
        scenes.OnSceneLoad += (current, past, additive) => seen.Add("load " + past.StageName + " > " + current.StageName + ", room gone " + (room == null));

        scenes.LoadSceneWithFade(SceneManager.Scenes.Main, 1);
        // With a linear fade curve, a quarter second in the alpha is partway up and the old scene
        // is still loaded.
        Host.Run(0.25f);
        Assert.InRange(fader.canvasGroup.alpha, 0.2f, 0.8f);
        Assert.True(room != null && planet == null);
        Host.Run(1f);
        Assert.Equal(new[] { "transition Room > Planet, alpha 1", "load Room > Planet, room gone True" }, seen);
        Assert.Equal(0f, fader.canvasGroup.alpha);
        // The managers survive through Persistent, the new scene's object exists, and the excluded
        // tutorial is destroyed.
        Assert.True(scenes != null && planet != null && tutorial == null);
        Assert.Equal(Planet, scenes.SceneInfoCurrent);
    }

    [Fact]
    public void SceneManager_AddsASceneAdditively_ExitGameFadesBackToMainWithScreenFadeManagerGUI_AndQuitsFromMain()
    {
        SceneManager scenes = null;
        GameObject room = null, menu = null;
        Action main = () => room = new GameObject("Room");
        Host.RegisterScene(0, main);
        Host.RegisterScene(2, () => menu = new GameObject("Menu"));
        Host.LoadScene(() => { scenes = Managers(go => go.AddComponent<ScreenFadeManagerGUI>().FadeTexture = new Texture2D(4, 4), Room, Menu); main(); });
        var loads = new List<string>();
        scenes.OnSceneLoad += (current, past, additive) => loads.Add(past.StageName + (additive ? " + " : " > ") + current.StageName);

        // Menu is added on top of Room. The callback sets isAllowingSceneTransition, so the
        // additive load completes without any other call.
        scenes.LoadSceneAdditiveAsync(SceneManager.Scenes.Unknown, 0, null, () => scenes.isAllowingSceneTransition = true, null, false);
        Host.Run(0.1f);
        var firstRoom = room;
        Assert.True(firstRoom != null && menu != null);

        // ExitGame from Menu fades back to the Main scene. Midway the GUI.color alpha is partial,
        // and the load replaces both Menu and the first Room with a fresh Room.
        scenes.ExitGame();
        Host.Run(0.25f);
        Assert.InRange(GUI.color.a, 0.2f, 0.8f);
        Host.Run(1.5f);
        Assert.Equal(new[] { "Room + Menu", "Menu > Room" }, loads);
        Assert.True(firstRoom == null && menu == null && room != null);
        Assert.Equal(0f, GUI.color.a);
        // A fade without a texture still calls back, and with no fade manager the load goes on unfaded.
        scenes.GetComponent<ScreenFadeManagerGUI>().FadeTexture = null;
        scenes.LoadSceneWithFade(SceneManager.Scenes.Unknown, 0);
        Host.Run(1.5f);
        Assert.Equal(Menu, scenes.SceneInfoCurrent);
        // With the GUI fade manager destroyed, ExitGame from Menu loads Room without any fade.
        Object.Destroy(scenes.GetComponent<ScreenFadeManagerGUI>());
        Host.Step();
        scenes.ExitGame();
        Host.Run(0.5f);
        Assert.Equal(Room, scenes.SceneInfoCurrent);
        Assert.False(Host.quitRequested);
        // Now on the Main scene, ExitGame requests quit at once, with no step needed.
        scenes.ExitGame();
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void PauseManager_FastForwardKeyEasesTimeScaleUpAndBack_AndLosingFocusPauses()
    {
        var pause = Singleton<PauseManager>.Instance;
        // Holding backslash eases timeScale up. After one step it is above 1 but below 1.5, and
        // after half a second it has reached FastForwardSpeed.
        Host.SetKey(KeyCode.Backslash, true);
        Host.Step();
        Assert.InRange(Time.timeScale, 1.001f, 1.5f);
        Host.Run(0.5f);
        Assert.Equal(pause.FastForwardSpeed, Time.timeScale);
        // Releasing eases back instead of snapping. One step later timeScale is still between 1.5
        // and 2.999, and after half a second it is exactly 1.
        Host.SetKey(KeyCode.Backslash, false);
        Host.Step();
        Assert.InRange(Time.timeScale, 1.5f, 2.999f);
        Host.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);

        // Losing focus pauses within 0.6 s and sets timeScale to 0. Regaining focus restores 1.
        Host.SetFocus(false);
        Host.Run(0.6f);
        Assert.True(pause.isPaused);
        Assert.Equal(0f, Time.timeScale);
        Host.SetFocus(true);
        Host.Run(0.6f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ResolutionManager_SetsAResolutionThatRevertsUnlessApplied_GoesFullscreen_AndRaisesScreenChangeEvent()
    {
        var resolution = Singleton<ResolutionManager>.Instance;
        resolution.RevertAutomaticTime = 1f;
        Host.Step();
        var changes = new List<string>();
        resolution.ScreenChangeEvent += (now, before) => changes.Add(new ResolutionInfo(now.Dimensions) + (now.isFullscreen ? " full" : ""));

        // The callback that SetResolution returns is ignored here, so 1024 x 768 stays pending. It
        // reverts to the earlier 1280 width once the 1 s RevertAutomaticTime passes.
        resolution.SetResolution(new Resolution { width = 1024, height = 768 }, true);
        Host.Run(0.5f);
        Assert.True(Screen.width == 1024 && resolution.isAwaitingAutoRevert);
        Host.Run(0.6f);
        Assert.Equal(1280, Screen.width);
        // Calling the returned callback with true keeps 1600 x 900, which is then the entry at
        // ResolutionIndex.
        resolution.SetResolution(new Resolution { width = 1600, height = 900 }, true)(true);
        Host.Run(1.5f);
        Assert.Equal("1600 x 900", resolution.Resolutions[resolution.ResolutionIndex].ToString());
        resolution.SetFullscreen(true);
        Host.Step();
        // Each applied change, the revert and the fullscreen switch included, raises
        // ScreenChangeEvent once.
        Assert.Equal(new[] { "1024 x 768", "1280 x 720", "1600 x 900", "1600 x 900 full" }, changes);

        // With isWindowOnLostFocus set, losing focus drops fullscreen, and regaining focus does
        // not bring it back.
        resolution.isWindowOnLostFocus = true;
        Host.SetFocus(false);
        Assert.False(Screen.fullScreen);
        Host.SetFocus(true);
        Assert.False(Screen.fullScreen);
        // An unsupported size is replaced by the closest supported one.
        resolution.SetResolution(new Resolution { width = 1000, height = 700 });
        Assert.True(Screen.width == 1024 && Screen.height == 768);
    }

    [Fact]
    public void AspectRatioManager_RaisesItsChange_AndTransformByAspectRatioAndAnimateScaleByAspectRatioFollowTheAspect()
    {
        var manager = Singleton<AspectRatioManager>.Instance;
        TransformByAspectRatio logo = null;
        AnimateScaleByAspectRatio badge = null;
        Host.LoadScene(() =>
        {
            logo = new GameObject("Logo").AddComponent<TransformByAspectRatio>();
            logo.Aspect16by9 = new TransformByAspectRatio.TransformByAspect { LocalPosition = Vector3.right, LocalScale = 2f * Vector3.one };
            logo.Aspect4by3 = new TransformByAspectRatio.TransformByAspect { LocalPosition = Vector3.up };
            // The 16:10 and 5:4 entries share empty defaults.
            logo.Aspect16by10 = logo.Aspect5by4 = new TransformByAspectRatio.TransformByAspect();
            badge = new GameObject("Badge").AddComponent<AnimateScaleByAspectRatio>();
            badge.Aspect16by9 = new AnimateScaleByAspectRatio.ScaleByAspect { ScaleStart = Vector3.one, ScaleGoal = 2f * Vector3.one };
            badge.Aspect4by3 = new AnimateScaleByAspectRatio.ScaleByAspect { ScaleGoal = 3f * Vector3.one };
            badge.Aspect16by10 = badge.Aspect5by4 = new AnimateScaleByAspectRatio.ScaleByAspect();
            badge.AnimationTime = 1f;
        });
        var changes = new List<string>();
        manager.AspectRatioChangeEvent += (now, before) => changes.Add(before + " > " + now);
        // The host starts at 16:9, so after the first step the logo sits at the 16:9 position and
        // the badge at its start scale.
        Host.Step();
        Assert.True(logo.transform.localPosition == Vector3.right && badge.transform.localScale == Vector3.one);

        // 1280 x 1024 reads as 5:4, and the event reports the change from Aspect16by9. The logo
        // ends at Vector3.up and keeps the scale of 2.
        Screen.SetResolution(1280, 1024, false);
        Host.Step();
        Assert.Equal(AspectRatioManager.AspectRatios.Aspect5by4, manager.GetAspectRatio());
        Assert.Equal(new[] { "Aspect16by9 > Aspect5by4" }, changes);
        Assert.True(logo.transform.localPosition == Vector3.up && logo.transform.localScale == 2f * Vector3.one);
        // Activate animates over AnimationTime, 1 s. Halfway the x scale is 2, and after 1.1 s the
        // scale has reached the goal of 3.
        badge.Activate();
        Host.Run(0.5f);
        Assert.Equal(2f, badge.transform.localScale.x, 2);
        Host.Run(0.6f);
        Assert.Equal(3f * Vector3.one, badge.transform.localScale);

        // A manager that starts on a 4:3 screen takes it as its last ratio: no change at start.
        Object.Destroy(manager.gameObject);
        Host.Step();
        Screen.SetResolution(1024, 768, false);
        Singleton<AspectRatioManager>.Instance.AspectRatioChangeEvent += (now, before) => changes.Add(before + " > " + now);
        Host.Step();
        // The list still holds only the earlier change, so the new manager raised nothing.
        Assert.Single(changes);
    }

    [Fact]
    public void DisplayFPS_ToggledByItsKey_ShowsTheRateInDisplayFPSUIsTextAndOnDisplayFPSOnGUI()
    {
        DisplayFPSUI display = null;
        Host.LoadScene(() =>
        {
            display = new GameObject("FPS").AddComponent<DisplayFPSUI>();
            display.FPSText = new GameObject("FPS Text", typeof(Text)).AddComponent<UIFadeGroup>();
            display.FPSText.FadeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        });
        // After one second, F toggles the display on. After another second of 1/30 s steps, the
        // text reads 30 in green and the fade state is On.
        Host.Run(1f);
        Press(KeyCode.F);
        Host.Run(1f, 1f / 30f);
        Assert.Equal(UIFadeGroup.FadeStates.On, display.FPSText.FadeState);
        Assert.Equal("<b><size=13>30</size></b> <size=10>FPS</size>", display.FPSText.text.text);
        Assert.Equal(Color.green, display.FPSText.text.color);
        // A second press fades the text off.
        Press(KeyCode.F);
        Host.Run(0.5f, 1f / 30f);
        Assert.Equal(UIFadeGroup.FadeStates.Off, display.FPSText.FadeState);

        Object.Destroy(display.gameObject);
        Host.Step(1f / 30f);
        // DisplayFPSOnGUI leaves GUI.color untouched until F1 shows it, and then draws in green.
        var onGUI = new GameObject("FPS").AddComponent<DisplayFPSOnGUI>();
        GUI.color = Color.blue;
        Host.Run(1f, 1f / 30f);
        Assert.Equal(Color.blue, GUI.color);
        Press(KeyCode.F1);
        Assert.Equal(Color.green, GUI.color);
        // Without isUsingKey the key no longer hides it.
        onGUI.isUsingKey = false;
        Host.Step(1f / 30f);
        GUI.color = Color.blue;
        Press(KeyCode.F1);
        Assert.Equal(Color.green, GUI.color);
    }

    [Fact]
    public void TintManager_CyclesTheGlobalTintAndBlendsToANewSource_WhileUIBlendTintFollowsItOrBlendsAlongItsCurve()
    {
        TintManager tint = null;
        UIBlendTint backdrop = null, button = null;
        // The gradient is red across its whole range.
        var gradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.red, 1f) } };
        Host.LoadScene(() =>
        {
            tint = new GameObject("Tint").AddComponent<TintManager>();
            // The palette is blue and white. After 0.5 s, TintEvaluationValue is 0.25 and the tint
            // is halfway between them at (0.5, 0.5, 1).
            Serialized(tint, "GlobalTintPalette", new List<Color> { Color.blue, Color.white });
            Serialized(tint, "_GlobalTintGradient", gradient);
            backdrop = new GameObject("Backdrop", typeof(Image)).AddComponent<UIBlendTint>();
            // The backdrop copies the global tint exactly, while the button blends along its own
            // linear curve and reads mid grey at this time.
            backdrop.isAssignedGlobally = true;
            button = new GameObject("Button", typeof(Image)).AddComponent<UIBlendTint>();
            button.BlendPatternCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            Serialized(button, "_isBlendingWithAnimationCurve", true);
        });
        Host.Run(0.5f);
        Assert.Equal(0.25f, tint.TintEvaluationValue, 3);
        Near(new Color(0.5f, 0.5f, 1f, 1f), tint.GlobalTint);
        Assert.Equal(tint.GlobalTint, backdrop.graphic.color);
        Near(new Color(0.5f, 0.5f, 0.5f, 1f), button.graphic.color);

        // Gradient mode blends from the palette tint towards red. Halfway from (0.5, 0.5, 1) to
        // (1, 0, 0) is (0.75, 0.25, 0.5), and after a further 0.6 s the backdrop is red.
        tint.TintDeterminationType = TintManager.TintDeterminationTypes.Gradient;
        Host.Run(0.5f);
        Near(new Color(0.75f, 0.25f, 0.5f, 1f), tint.GlobalTint);
        Host.Run(0.6f);
        Near(Color.red, backdrop.graphic.color);
    }
}
