using System;
using System.Collections.Generic;
using System.Reflection;
using ScriptingLibrary;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LibraryJobs1Tests : EngineTest
{
    static readonly SceneManager.SceneInfoExtended Room = new SceneManager.SceneInfoExtended(SceneManager.Scenes.Main, 0, 0, "Main", "Room");
    static readonly SceneManager.SceneInfoExtended Planet = new SceneManager.SceneInfoExtended(SceneManager.Scenes.Main, 1, 1, "Planet", "Planet");
    static readonly SceneManager.SceneInfoExtended Menu = new SceneManager.SceneInfoExtended(SceneManager.Scenes.Unknown, 0, 2, "Menu", "Menu");

    class Panel : UISingleton<Panel> { internal override void Initialize() { } }

    /// <summary>Sets a serialized field, private ones too, as the inspector does.</summary>
    internal static void Serialized(object target, string field, object value)
    {
        var t = target.GetType();
        while (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null) { t = t.BaseType; }
        t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).SetValue(target, value);
    }

    /// <summary>The managers' object of a first scene: a SceneManager starting on the library's first scene, a screen fade, and Persistent.</summary>
    static SceneManager Managers(Action<GameObject> addFade, params SceneManager.SceneInfoExtended[] library)
    {
        var go = new GameObject("Managers");
        var scenes = go.AddComponent<SceneManager>();
        scenes.SceneLibrary.AddRange(library);
        Serialized(scenes, "SceneStart", new SceneManager.SceneInfo(library[0]));
        addFade(go);
        go.AddComponent<Persistent>();
        return scenes;
    }

    static SingleInstance Prefab(string id)
    {
        var instance = new GameObject(id).AddComponent<SingleInstance>();
        Serialized(instance, "_ID", id);
        return instance;
    }

    [Fact]
    public void UISingleton_FindsOrCreatesItsInstance_AndSingleInstanceKeepsOnePrefabPerID()
    {
        var placed = new GameObject("Panel", typeof(RectTransform)).AddComponent<Panel>();
        var other = new GameObject("Other", typeof(RectTransform));
        other.AddComponent<Panel>();
        Host.Step();
        Assert.Same(placed, Panel.Instance);
        Assert.True(other != null && other.GetComponent<Panel>() == null);
        Object.Destroy(placed.gameObject);
        Host.Step();
        Assert.Equal("_Singleton_" + typeof(Panel), Panel.Instance.name);

        SingleInstance first = null, copy = null, lights = null;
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
            tutorial.ExclusionScenes.Add(Planet);
        });
        var seen = new List<string>();
        scenes.OnSceneTransition += (next, current, additive) => seen.Add("transition " + current.StageName + " > " + next.StageName + ", alpha " + fader.canvasGroup.alpha);
        scenes.OnSceneLoad += (current, past, additive) => seen.Add("load " + past.StageName + " > " + current.StageName + ", room gone " + (room == null));

        scenes.LoadSceneWithFade(SceneManager.Scenes.Main, 1);
        Host.Run(0.25f);
        Assert.InRange(fader.canvasGroup.alpha, 0.2f, 0.8f);
        Assert.True(room != null && planet == null);
        Host.Run(1f);
        Assert.Equal(new[] { "transition Room > Planet, alpha 1", "load Room > Planet, room gone True" }, seen);
        Assert.Equal(0f, fader.canvasGroup.alpha);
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

        scenes.LoadSceneAdditiveAsync(SceneManager.Scenes.Unknown, 0, null, () => scenes.isAllowingSceneTransition = true, null, false);
        Host.Run(0.1f);
        var firstRoom = room;
        Assert.True(firstRoom != null && menu != null);

        scenes.ExitGame();
        Host.Run(0.25f);
        Assert.InRange(GUI.color.a, 0.2f, 0.8f);
        Host.Run(1.5f);
        Assert.Equal(new[] { "Room + Menu", "Menu > Room" }, loads);
        Assert.True(firstRoom == null && menu == null && room != null);
        Assert.Equal(0f, GUI.color.a);
        Assert.False(Host.quitRequested);
        scenes.ExitGame();
        Assert.True(Host.quitRequested);
    }
}
