/*
 * Drives scene components through the test host and checks what they leave on screen, in time and
 * in sound. Each test builds its objects, usually inside Host.LoadScene so they exist as the scene
 * loads, then advances the engine with Host.Step or Host.Run before asserting. Fade groups made
 * here share one ease-in-out curve through FadeGroup. DemoBuild resets the host, registers a
 * failure prefab and loads a fresh demo manager, so one test can check several date setups in
 * turn. Pause state and Time.timeScale carry between steps of a test, so the order of actions
 * within a test matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ScriptingLibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : EngineTest
{
    /// <summary>
    /// Eases from 0 to 1 over one unit of time; every fade group built here uses it, so fade
    /// lengths are the same across tests.
    /// </summary>
    static readonly AnimationCurve Fade = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    /// <summary>
    /// Makes a named GameObject with a UIFadeGroup and the shared curve; callers parent it or list
    /// it afterwards.
    /// </summary>
    static UIFadeGroup FadeGroup(string name)
    {
        var group = new GameObject(name).AddComponent<UIFadeGroup>();
        group.FadeCurve = Fade;
        return group;
    }

    /// <summary>A fresh engine with the failure prefab and a DemoBuildManager whose date field, if named, is that many days from today; run for a second.</summary>
    DemoBuildManager DemoBuild(string dateField, int days)
    {
        // Resetting first drops the objects of any earlier call, so the caller's GameObject.Find
        // lookups see only this build's screen.
        Host.Reset(Folder);
        // The prefab uses the names the caller looks up: the Failure root holds Screen Blocker, a
        // fade group with the Message Text and Contact Text labels as children.
        Host.RegisterResource("FailurePrefab", () =>
        {
            var blocker = FadeGroup("Screen Blocker");
            new GameObject("Message Text", typeof(Text)).transform.SetParent(blocker.transform, false);
            new GameObject("Contact Text", typeof(Text)).transform.SetParent(blocker.transform, false);
            var root = new GameObject("Failure");
            blocker.transform.SetParent(root.transform, false);
            return root;
        });
        DemoBuildManager demo = null;
        Host.LoadScene(() =>
        {
            demo = new GameObject("Demo Build").AddComponent<DemoBuildManager>();
            // The date field is private, so reflection writes it. For example, DateEnd with -1
            // sets the end to yesterday's midnight, and DateStart with 1 sets the start to
            // tomorrow's.
            if (dateField != null) { typeof(DemoBuildManager).GetField(dateField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(demo, new DateSerializable(DateTime.Now.Date.AddDays(days))); }
        });
        // A second of running gives the manager time to check its dates and fade its blocker fully
        // in before the caller asserts.
        Host.Run(1f);
        return demo;
    }

    [Fact]
    public void DemoBuildManager_OutsideItsDates_ShowsTheExpiredOrEarlyScreenAndPauses_InsideShowsNothing()
    {
        // Each tuple holds a private field name, a day offset from today and the expected message.
        // An end date of yesterday means expired; a start date of tomorrow means not yet active.
        foreach (var outside in new[] { Tuple.Create("DateEnd", -1, "This build has expired."), Tuple.Create("DateStart", 1, "This build is not yet activated.") })
        {
            var demo = DemoBuild(outside.Item1, outside.Item2);
            Assert.True(demo.isInvalid);
            Assert.Equal(outside.Item3, GameObject.Find("Message Text").GetComponent<Text>().text);
            Assert.Contains("for more information", GameObject.Find("Contact Text").GetComponent<Text>().text);
            // Full alpha, together with a paused PauseManager and a timeScale of 0, shows that the
            // screen both covers the view and stops the game.
            Assert.Equal(1f, GameObject.Find("Screen Blocker").GetComponent<CanvasGroup>().alpha);
            Assert.True(PauseManager.Instance.isPaused);
            Assert.Equal(0f, Time.timeScale);
        }
        // With no date field set, the build counts as valid: no failure screen is made and time
        // runs at normal speed.
        Assert.False(DemoBuild(null, 0).isInvalid);
        Assert.Null(GameObject.Find("Screen Blocker"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void CameraBlurManager_BlursTheMainCamera_ByBlurMaxTimesItsValue_UntilUnblurred()
    {
        // The camera is tagged MainCamera before the manager loads, because the test expects the
        // blur on the main camera.
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        CameraBlurManager blur = null;
        Host.LoadScene(() =>
        {
            blur = new GameObject("Blur").AddComponent<CameraBlurManager>();
            blur.BlurEffectSettings = new BlurEffectInfo();
            blur.MotionBlurSettings = new MotionBlurInfo();
        });
        // Turning blur on adds a BlurEffectAdjustable to the camera, which the next lines inspect.
        blur.isBlurred = true;
        var effect = camera.GetComponent<BlurEffectAdjustable>();
        Assert.Same(Shader.Find(BlurEffectInfo.SHADER_DEFAULT), effect.shader);
        blur.CameraBlurValue = 0.5f;
        // The expected spread is 1.5 times the value, so 0.5 gives 0.75.
        Assert.Equal(1.5f * 0.5f, effect.blurSpread);
        blur.isBlurred = false;
        // One step lets the removal happen. The check uses Unity's overloaded ==, because a
        // destroyed component compares equal to null without being a null reference.
        Host.Step();
        Assert.True(camera.GetComponent<BlurEffectAdjustable>() == null);
    }

    [Fact]
    public void DisplayResolutionUI_ShowsDesktopAndWindowSizes_AndF1FadesItInAndOut()
    {
        // The fade group exists right after the component is added, so the shared curve can be set
        // before the first step.
        var display = new GameObject("Resolution", typeof(DisplayResolutionUI)).GetComponent<DisplayResolutionUI>();
        display.fadeGroup.FadeCurve = Fade;
        Host.Step();
        // The test expects the desktop and window sizes the host reports, one per line.
        Assert.Equal("Desktop 1920 x 1080" + Environment.NewLine + "Window 1280 x 720", display.text.text);
        // Holding F1 for 0.6 s fades the panel in. After one frame released, a fresh press fades
        // it out within 0.3 s, so each new press toggles the fade.
        Host.SetKey(KeyCode.F1, true);
        Host.Run(0.6f);
        Assert.Equal(1f, display.canvasGroup.alpha);
        Host.SetKey(KeyCode.F1, false);
        Host.Step();
        Host.SetKey(KeyCode.F1, true);
        Host.Run(0.3f);
        Assert.Equal(0f, display.canvasGroup.alpha);
    }

    [Fact]
    public void AssignImageFromFile_FindsTheFirstPngNamedSo_AndShowsItOnARendererOrAResizedImage()
    {
        // The gallery has a rings.txt at the top and a rings.png only inside Saturn, so a match
        // needs both the .png filter and the subfolder search.
        string gallery = Path.Combine(Folder, "Gallery");
        Directory.CreateDirectory(Path.Combine(gallery, "Saturn"));
        File.WriteAllText(Path.Combine(gallery, "rings.txt"), "not an image");
        File.WriteAllBytes(Path.Combine(gallery, "Saturn", "rings.png"), new Texture2D(400, 300).EncodeToPNG());
        // Loads a fresh assigner on the target with the shared gallery settings, then lets each
        // case change its own options before the scene load ends.
        Func<GameObject, Action<AssignImageFromFile>, AssignImageFromFile> assign = (target, settings) =>
        {
            AssignImageFromFile assigner = null;
            Host.LoadScene(() =>
            {
                assigner = target.AddComponent<AssignImageFromFile>();
                assigner.DirectoryLocation = gallery;
                assigner.isDirectoryRelative = false;
                assigner.isIncludingSubfolders = true;
                assigner.NameContains = "rings";
                settings(assigner);
            });
            return assigner;
        };

        var planet = new GameObject("Saturn", typeof(MeshRenderer)).GetComponent<Renderer>();
        planet.sharedMaterial = new Material(Shader.Find("Standard"));
        // With a Renderer target, the 400 x 300 file becomes the material's main texture.
        Assert.Equal(300, assign(planet.gameObject, a => { }).FileImage.height);
        Assert.Equal(400, planet.material.mainTexture.width);

        var picture = new GameObject("Picture", typeof(Image)).GetComponent<Image>();
        picture.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 50f);
        var label = new GameObject("Label", typeof(Text)).GetComponent<Text>();
        // KeepRectWidth keeps the rect's width of 200 and scales the height by the file's aspect:
        // 200 × 300 / 400 = 150, replacing the old 50. The label receives the file name.
        assign(picture.gameObject, a => { a.ImageResizeOption = AssignImageFromFile.ImageResizeOptions.KeepRectWidth; a.FilenameDisplay = label; });
        Assert.Equal(400, picture.sprite.texture.width);
        Assert.Equal(new Vector2(200f, 150f), picture.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal("rings.png", label.text);

        var photo = new GameObject("Photo", typeof(RawImage)).GetComponent<RawImage>();
        // ClearImage on a RawImage target takes its texture away.
        assign(photo.gameObject, a => { }).ClearImage();
        Assert.Null(photo.texture);
        // A .png cut short after its signature loads nothing and leaves the rect as it was.
        File.WriteAllBytes(Path.Combine(gallery, "junk.png"), new Texture2D(1, 1).EncodeToPNG().Take(12).ToArray());
        // The same picture is reused, so the 200 x 150 left by the KeepRectWidth case is the size
        // that must survive.
        var broken = assign(picture.gameObject, a => { a.NameContains = "junk"; a.ImageResizeOption = AssignImageFromFile.ImageResizeOptions.FileDimensions; });
        Assert.False(broken.isTextureLoaded);
        Assert.Equal(new Vector2(200f, 150f), picture.GetComponent<RectTransform>().sizeDelta);
    }

    [Fact]
    public void ToggleFadeGroups_FadesItsGroupsWithTheToggle_AndToggleIndex_SendsItsIndexOnce()
    {
        var panels = new[] { FadeGroup("Info"), FadeGroup("Facts") };
        var toggle = new GameObject("Info Toggle", typeof(Toggle)).GetComponent<Toggle>();
        var heard = new List<string>();
        // Both components listen to the toggle's onValueChanged through persistent listeners:
        // ToggleFadeGroups through onToggle and ToggleIndex through ReceiveToggle. ToggleIndex
        // passes on the toggle state with its Index of 2.
        Host.LoadScene(() =>
        {
            var fades = toggle.gameObject.AddComponent<ToggleFadeGroups>();
            fades.FadeGroups.AddRange(panels);
            Host.AddPersistentListener(toggle.onValueChanged, fades, "onToggle");
            var index = toggle.gameObject.AddComponent<ToggleIndex>();
            index.Index = 2;
            index.ToggleIndexEvent = new ToggleIndex.ToggleIndexHandler();
            index.ToggleIndexEvent.AddListener((isOn, i) => heard.Add(isOn + " " + i));
            Host.AddPersistentListener(toggle.onValueChanged, index, "ReceiveToggle");
        });
        // Switching on fades both panels in within 0.6 s; switching off fades them out within 0.3
        // s.
        toggle.isOn = true;
        Host.Run(0.6f);
        Assert.All(panels, panel => Assert.Equal(1f, panel.canvasGroup.alpha));
        toggle.isOn = false;
        Host.Run(0.3f);
        Assert.All(panels, panel => Assert.Equal(0f, panel.canvasGroup.alpha));
        // One entry per change shows that each toggle change reaches the handler exactly once,
        // paired with the index.
        Assert.Equal(new[] { "True 2", "False 2" }, heard);
    }

    [Fact]
    public void LightingManager_SwapsObjectsStaticFlagsAndMaterials_BetweenLightingAndGameModes()
    {
        var lamp = new GameObject("Work Lamp");
        var roof = new GameObject("Roof");
        var model = new GameObject("Model", typeof(MeshRenderer));
        new GameObject("Ring", typeof(MeshRenderer)).transform.SetParent(model.transform, false);
        Material bake = new Material(Shader.Find("Bake")), play = new Material(Shader.Find("Play"));
        // The lamp is an active swap, the roof a static swap and the model a material swap.
        // isGroup makes the material swap reach the child Ring renderer too.
        var lighting = new GameObject("Lighting").AddComponent<LightingManager>();
        lighting.activeSwaps = new[] { new LightingManager.EnableObject { gameObject = lamp, onLightingEnabled = true } };
        lighting.staticSwaps = new[] { new LightingManager.EnableObject { gameObject = roof, onLightingEnabled = true } };
        lighting.materialSwaps = new[] { new LightingManager.MaterialSwap { gameObject = model, lightingMaterial = bake, gameMaterial = play, isGroup = true } };
        // Lighting mode is checked first, then game mode, so each swap is seen going both ways on
        // the same objects.
        foreach (bool lit in new[] { true, false })
        {
            if (lit) { lighting.SwitchToLightingMode(); } else { lighting.SwitchToGameMode(); }
            Assert.Equal(lit, lighting.IsLightingMode());
            Assert.Equal(lit, lamp.activeSelf);
            Assert.Equal(lit, roof.isStatic);
            Assert.All(model.GetComponentsInChildren<Renderer>(), r => Assert.Same(lit ? bake : play, r.sharedMaterial));
        }
    }

    [Fact]
    public void KinectPushManager_KeepsTheScenesPushSettings_OrStartsFromItsDefaults()
    {
        // Before any scene is loaded, Instance gives a manager with a push distance of 0.3 and an
        // angle of 30.
        Assert.Equal(new[] { 0.3f, 30f }, new[] { KinectPushManager.Instance.PushDistance, KinectPushManager.Instance.PushAngle });
        // After a reset, Instance must return the scene's own manager, which keeps its 0.5
        // distance instead of the defaults.
        Host.Reset(Folder);
        KinectPushManager placed = null;
        Host.LoadScene(() => { placed = new GameObject("Kinect").AddComponent<KinectPushManager>(); placed.PushDistance = 0.5f; placed.isAllowingPushInferred = true; });
        Assert.Same(placed, KinectPushManager.Instance);
        Assert.Equal(0.5f, KinectPushManager.Instance.PushDistance);
    }

    [Fact]
    public void AudioManager_PlaysASoundWhoseSourceGoesWhenItEnds_AndCrossfadesTheMusicFromMainToViewing()
    {
        // Each clip holds seconds × 1000 samples at 1000 Hz, so the select sound lasts 0.5 s and
        // each music track lasts a minute.
        Func<string, float, AudioClip> clip = (name, seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
        AudioManager audio = null;
        // Printed captures the console output of the scene load, where the manager reports
        // starting the main music at 0.35, looping.
        string printed = Printed(() => Host.LoadScene(() =>
        {
            audio = new GameObject("Audio").AddComponent<AudioManager>();
            audio.AudioClips = new List<AudioManager.AudioClipType> { new AudioManager.AudioClipType { Name = AudioManager.AudioClipNameType.Select, Clip = clip("select", 0.5f) } };
            audio.MusicClips = new List<AudioManager.MusicClipType>
            {
                new AudioManager.MusicClipType { Name = AudioManager.MusicClipNameType.Main, Clip = clip("main", 60f) },
                new AudioManager.MusicClipType { Name = AudioManager.MusicClipNameType.Viewing, Clip = clip("viewing", 60f) },
            };
        }));
        Assert.Contains("Sound: main at volume 0.35, looping", printed);

        var sound = audio.PlaySound(AudioManager.AudioClipNameType.Select, AudioManager.AudioSourceType.Unity);
        Assert.True(sound.AudioSourceUnity.isPlaying);
        // 0.6 s runs past the 0.5 s clip. The == check on the Unity object shows that its source
        // was destroyed, not merely stopped.
        Host.Run(0.6f);
        Assert.True(sound.AudioSourceUnity == null);

        audio.PlayMusic(AudioManager.MusicClipNameType.Viewing);
        // Halfway through the crossfade, both sources sit near half of 0.35, inside 0.15 to 0.2.
        Host.Run(0.5f);
        Assert.All(audio.GetComponents<AudioSource>(), source => Assert.InRange(source.volume, 0.15f, 0.2f));
        Host.Run(0.6f);
        // Single throws if more than one AudioSource remains, so the main track's source must be
        // gone once the crossfade ends.
        var music = audio.GetComponents<AudioSource>().Single();
        Assert.Equal("viewing", music.clip.name);
        Assert.Equal(0.35f, music.volume, 4);

        // A fade-out starts from the sound's volume, which holds the master's 0.5 already.
        sound = audio.PlaySound(AudioManager.AudioClipNameType.Select, AudioManager.AudioSourceType.Unity);
        audio.StopSound(sound, 1f);
        Host.Step();
        Assert.InRange(sound.AudioSourceUnity.volume, 0.45f, 0.5f);
    }
}
