using System;
using System.Collections.Generic;
using System.IO;
using SharedCode;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A small room built from the game's own scripts: the player and its gaze, the managers, one
/// planet with its tour, the music button and the home button.
/// </summary>
public class RoomScene
{
    public static readonly Vector3 PlayerStart = new Vector3(0f, 1f, 0f);
    public static readonly Vector3 PlanetPosition = new Vector3(0f, 1f, 6f);
    public static readonly Vector3 TourObjectPosition = new Vector3(0f, 1f, 200f);
    public static readonly Vector3 PathEnd = new Vector3(0f, 1f, 190f);

    public Transform vehicle;
    public Transform head;
    public SelectableTour planet;
    public GameObject tourObject;
    public MovePath paths;
    public MusicGUI music;
    public HomeGUI home;
    public EventManager events;
    public AudioManager audio;

    public static RoomScene Load()
    {
        var scene = new RoomScene();
        // Static, so a tour left running by an earlier scene would otherwise carry over.
        SelectableTour.tourInProgress = false;
        Host.LoadScene(scene.Build);
        Host.Step();
        return scene;
    }

    /// <summary>Turns the head toward a point in the world.</summary>
    public void LookAt(Vector3 point)
    {
        head.rotation = Quaternion.LookRotation(point - head.position);
        Host.Step();
    }

    public void Tap()
    {
        Host.SetMouseButton(0, true);
        Host.Step();
        Host.SetMouseButton(0, false);
        Host.Step();
    }

    /// <summary>Runs the action and returns what it printed.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    static T Add<T>(string name, Transform parent, Vector3 localPosition) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go.AddComponent<T>();
    }

    static Material NewMaterial(string name)
    {
        var material = new Material(Shader.Find(name));
        material.SetColor("_Color", Color.white);
        material.SetColor("_TintColor", Color.white);
        return material;
    }

    static PlanetGUI AddPanel(Transform parent)
    {
        var panel = Add<CanvasGroup>("Info", parent, Vector3.zero).gameObject.AddComponent<PlanetGUI>();
        panel.fadeAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        panel.fadeTime = 0.25f;
        return panel;
    }

    void Build()
    {
        Host.SetLayerName(8, "Planet");
        Host.SetLayerName(9, "CurrentPlanet");
        AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        // Player, head camera and the gaze selector with its cursor canvas.
        vehicle = new GameObject("Player").transform;
        vehicle.position = PlayerStart;
        head = Add<Camera>("Head", vehicle, Vector3.zero).transform;
        head.gameObject.tag = "MainCamera";
        head.gameObject.AddComponent<CardboardHead>();
        head.gameObject.AddComponent<CardboardController>();
        var cursor = Add<Canvas>("Hover Canvas", head, Vector3.forward).gameObject;
        Add<Select>("Select", null, Vector3.zero).cursor = Add<Image>("Cursor", cursor.transform, Vector3.zero).gameObject;
        var ring = Add<BoxCollider>("Hover Ring", cursor.transform, Vector3.zero).gameObject;
        ring.layer = 2;
        var hoverManager = Add<HoverManager>("Hover Manager", null, Vector3.zero);
        hoverManager.hoverSelector = ring.AddComponent<HoverSelector>();

        audio = Add<AudioManager>("Audio", null, Vector3.zero);
        audio.AudioClips = new List<AudioManager.AudioClipType>();
        foreach (AudioManager.AudioClipNameType clip in new[] { AudioManager.AudioClipNameType.Select, AudioManager.AudioClipNameType.Go, AudioManager.AudioClipNameType.Return })
            audio.AudioClips.Add(new AudioManager.AudioClipType { Name = clip, Clip = AudioClip.Create(clip.ToString(), 44100, 1, 44100, false) });
        audio.MusicClips = new List<AudioManager.MusicClipType>
        {
            new AudioManager.MusicClipType { Name = AudioManager.MusicClipNameType.Main, Clip = AudioClip.Create("Main", 441000, 2, 44100, false) },
            new AudioManager.MusicClipType { Name = AudioManager.MusicClipNameType.Viewing, Clip = AudioClip.Create("Viewing", 441000, 2, 44100, false) }
        };

        var room = Add<RoomManager>("Room Manager", null, Vector3.zero);
        room.overlay = Add<MeshRenderer>("Overlay", head, Vector3.zero).gameObject;
        room.overlay.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial("Overlay");
        room.hyperspeed = Add<ParticleSystemRenderer>("Hyperspeed", head, Vector3.zero).gameObject;
        room.hyperspeed.GetComponent<ParticleSystemRenderer>().sharedMaterial = NewMaterial("Hyperspeed");
        room.fadeOutModel = room.fadeInModel = room.fadeOutTour = room.fadeInTour = room.fadeInHyperspeed = room.fadeOutHyperspeed = linear;
        room.fadeOutModelTime = room.fadeInModelTime = room.fadeOutTourTime = room.fadeInTourTime = room.fadeInHyperspeedTime = room.fadeOutHyperspeedTime = 0.25f;

        // The room with its music button, and the planet that starts a tour.
        var environment = new GameObject("Environment").transform;
        var musicButton = Add<BoxCollider>("Music", environment, new Vector3(2f, 1f, 2f)).gameObject;
        musicButton.AddComponent<SelectableObjectMobile>();
        music = musicButton.AddComponent<MusicGUI>();
        music.musicImage = musicButton.AddComponent<Image>();

        var tourObjects = new GameObject("Tour Objects").transform;
        var planetObject = Add<SphereCollider>("Sun", tourObjects, PlanetPosition).gameObject;
        planetObject.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("Planet");
        planetObject.AddComponent<ParticleSystem>();
        planetObject.AddComponent<SelectableObjectMobile>();
        planet = planetObject.AddComponent<SelectableTour>();
        planet.tourType = SelectableTour.TourType.Sun;
        planet.infographicParent = AddPanel(planetObject.transform).gameObject;
        planet.moveAnimation = planet.selectOutlineAnimation = linear;
        planet.moveTime = 1f;
        planet.crossfade = 0.5f;
        planet.selectOutlineTime = 0.25f;
        planet.outlineWidth = 1f;
        planet.outlineColor = Color.yellow;
        planet.eventName = "Sun";

        // Where the tour flies to, and the path there.
        tourObject = Add<SphereCollider>("Sun Tour", null, TourObjectPosition).gameObject;
        AddPanel(tourObject.transform);
        var tourManager = Add<TourManager>("Tour Manager", null, Vector3.zero);
        tourManager.tourObjects = new[] { tourObject };
        tourManager.planetRotateAccel = 20f;
        tourManager.planetRotateMaxSpeed = 20f;
        tourManager.tourPaths = paths = tourManager.gameObject.AddComponent<MovePath>();
        paths.movingObject = vehicle;
        paths.speed = 200f;
        paths.paths = new[] { new MovePath.Path { points = new[] { Add<Transform>("Point 1", null, new Vector3(10f, 1f, 100f)), Add<Transform>("Point 2", null, PathEnd) } } };

        // The home button, below and in front of the player.
        var homeButton = Add<CanvasGroup>("Home", vehicle, new Vector3(0f, -1f, 1f)).gameObject;
        homeButton.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.1f, 0.5f);
        homeButton.AddComponent<SelectableObjectMobile>();
        home = homeButton.AddComponent<HomeGUI>();
        home.fadeAnimation = linear;
        home.fadeTime = 0.25f;

        events = Add<EventManager>("Event Manager", null, Vector3.zero);
        var collectables = Add<CollectableManager>("Collectable Manager", null, Vector3.zero);
        collectables.roomCollectables = new Collectable[] { planet };
        collectables.infographicCollectableParents = new GameObject[0];

        var game = Add<GameManager>("Game Manager", null, Vector3.zero);
        game.playerVehicle = vehicle.gameObject;
        game.playerHead = head.gameObject;
        game.environment = environment.gameObject;
        game.homeGUI = home;
        game.roomSkyboxMaterial = NewMaterial("Room Sky");
        game.tourSkyboxMaterial = NewMaterial("Tour Sky");
        game.modelSkyboxMaterial = NewMaterial("Model Sky");
        game.collectableManager = collectables;
        game.roomManager = room;
        game.tourManager = tourManager;
        game.hoverManager = hoverManager;
        game.audioManager = audio;
        game.eventManager = events;
    }
}
