// The room scene as Unity would load it (every field set before any Awake runs), and the typed commands that drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using I2.Loc;
using ScriptingLibrary;
using SharedCode;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole room in code and then drives it through Host. Load names the layers, registers
/// the failure prefab and has Host.LoadScene run Build. After that, Command turns each typed line
/// into a head turn, a screen tap or a wait, and each of these advances Host by fixed frames.
/// </summary>
public class RoomScene
{
    /// <summary>
    /// The step size for every Host.Step and Host.Run call, about 0.0167 seconds, so a tap covers
    /// two frames and look covers one.
    /// </summary>
    const float FrameTime = 1f / 60f;
    /// <summary>
    /// The same curve objects are handed to every component that takes one, so a change to their
    /// keys through any holder reaches all the others.
    /// </summary>
    static readonly AnimationCurve Linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    static readonly AnimationCurve EaseInOut = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    /// <summary>
    /// Set during Build, which Host.LoadScene runs, so it stays null until Load has called
    /// LoadScene.
    /// </summary>
    public GameManager game;
    public Transform head;
    /// <summary>
    /// Filled by BuildTourObjects with one SelectableTour per tour type; the Moon is not in it, so
    /// it gets no tour path and is not a room collectable.
    /// </summary>
    public Dictionary<SelectableTour.TourType, SelectableTour> planets = new Dictionary<SelectableTour.TourType, SelectableTour>();

    /// <summary>Sets the project's layers, registers the failure prefab, loads the scene and runs its first frame.</summary>
    public static RoomScene Load()
    {
        var scene = new RoomScene();
        // Layer 8 is named here, before the scene loads, because BuildTourObjects puts the planets
        // and the Moon on it.
        Host.SetLayerName(8, "Planet");
        Host.SetLayerName(9, "CurrentPlanet");
        // Registered before the scene loads, so the prefab can be built by name whenever the scene
        // asks for it; BuildFailurePrefab is passed as a method, not called here.
        Host.RegisterResource("FailurePrefab", BuildFailurePrefab);
        Host.LoadScene(scene.Build);
        // Runs the first frame, so the components have started before Program prints the first
        // Status.
        Host.Step(FrameTime);
        return scene;
    }

    #region Commands
    /// <summary>Runs one typed command and returns the line to print after it.</summary>
    public string Command(string line)
    {
        // A count of 2 keeps everything after the first space as one argument, so "look Hover
        // Ring" splits into "look" and "Hover Ring". Command words are matched case-sensitively.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "look":
                // GameObject.Find skips inactive objects, so "look Hyperspeed" or "look High
                // Detail" fails while those are switched off.
                if (!Look(argument)) { return "No object named \"" + argument + "\"."; }
                break;
            case "tap": Tap(); break;
            case "wait":
                float seconds;
                // The invariant culture makes "wait 0.5" parse the same under any system locale;
                // "wait 0,5" fails and returns the usage text.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { return "wait takes a number of seconds."; }
                Wait(seconds);
                break;
            // The status is still printed, and Program's loop checks Host.quitRequested before it
            // reads another line.
            case "quit": Application.Quit(); break;
            // Program skips blank lines, so an empty command never reaches this point from there.
            default: return "Commands: look <object name>, tap, wait <seconds>, quit.";
        }
        return Status();
    }

    /// <summary>Turns the head to face the named object; false when there is none.</summary>
    public bool Look(string name)
    {
        var target = GameObject.Find(name);
        if (target == null) { return false; }
        // The rotation is set outright rather than eased, and the frame step after it lets the
        // gaze components see the new direction before Status reads the last hit.
        head.rotation = Quaternion.LookRotation(target.transform.position - head.position);
        Host.Step(FrameTime);
        return true;
    }

    /// <summary>One touch on the screen: it begins this frame and ends the next.</summary>
    public void Tap()
    {
        // Screen centre, where the gaze cursor sits, so the tap lands on whatever the head faces.
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Host.SetTouches(new Touch { position = centre, phase = TouchPhase.Began, tapCount = 1 });
        Host.Step(FrameTime);
        // A second frame for the end of the touch. Together with the Began frame this makes a full
        // tap, and SetTouches with no arguments then clears the touch so it does not carry into
        // later frames.
        Host.SetTouches(new Touch { position = centre, phase = TouchPhase.Ended, tapCount = 1 });
        Host.Step(FrameTime);
        Host.SetTouches();
    }

    /// <summary>
    /// Host.Run gets FrameTime as its step, so waiting runs the scene frame by frame rather than in
    /// one jump.
    /// </summary>
    public void Wait(float seconds) { Host.Run(seconds, FrameTime); }

    public string Status()
    {
        Vector3 p = game.playerVehicle.transform.position;
        Transform gazed = Select.instance.GetLastHit().transform;
        // Formats a line such as "1.23s  player (0.0, 0.0, 0.0)  gaze Model  skybox Room Skybox",
        // with "-" when nothing is gazed at or no skybox is set.
        return string.Format(CultureInfo.InvariantCulture, "{0:F2}s  player ({1:F1}, {2:F1}, {3:F1})  gaze {4}  skybox {5}",
            Time.time, p.x, p.y, p.z, gazed == null ? "-" : gazed.name, RenderSettings.skybox == null ? "-" : RenderSettings.skybox.name);
    }
    #endregion

    #region Building
    /// <summary>
    /// The components are given to the GameObject constructor, so they exist before the caller
    /// fetches them. SetParent with false keeps localPosition relative to the parent, and a null
    /// parent makes a scene root.
    /// </summary>
    static GameObject Add(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Each call makes a new white material, so no two objects share one even when their names
    /// match.
    /// </summary>
    static Material NewMaterial(string name)
    {
        var material = new Material(Shader.Find("Standard")) { name = name };
        material.SetColor("_Color", Color.white);
        return material;
    }

    static Sprite NewSprite(string name)
    {
        // A 4 by 4 texture with the pivot in the middle, enough to give each Image a named sprite.
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// The sample count is the length in seconds times 44100, so 0.5 gives 22050 samples and 120
    /// gives 5,292,000, in stereo and not streamed.
    /// </summary>
    static AudioClip NewClip(string name, float seconds) { return AudioClip.Create(name, (int)(44100 * seconds), 2, 44100, false); }

    static UnityEngine.Object BuildFailurePrefab()
    {
        // The prefab root carries the Canvas. The blocker under it holds the fade group and the
        // two texts, and it fades on the linear curve rather than the eased one.
        var root = new GameObject("FailurePrefab", typeof(Canvas));
        var blocker = Add("Screen Blocker", root.transform, Vector3.zero, typeof(CanvasGroup), typeof(UIFadeGroup));
        blocker.GetComponent<UIFadeGroup>().FadeCurve = Linear;
        Add("Message Text", blocker.transform, Vector3.zero, typeof(Text));
        Add("Contact Text", blocker.transform, Vector3.zero, typeof(Text));
        return root;
    }

    void Build()
    {
        var managers = new GameObject("GameManager");
        game = managers.AddComponent<GameManager>();
        // The three skybox materials are handed to the GameManager. The room one starts as the
        // skybox, so Status shows "Room Skybox" at first.
        game.roomSkyboxMaterial = NewMaterial("Room Skybox");
        game.tourSkyboxMaterial = NewMaterial("Tour Skybox");
        game.modelSkyboxMaterial = NewMaterial("Model Skybox");
        RenderSettings.skybox = game.roomSkyboxMaterial;

        // The player, its Cardboard head and eyes, and the hover canvas with the cursor and the ring.
        var vehicle = Add("Player", null, Vector3.zero);
        game.playerVehicle = vehicle;
        // The head sits 1.6 units above the vehicle, which is the height the planets are placed
        // at.
        head = Add("Head", vehicle.transform, new Vector3(0f, 1.6f, 0f), typeof(Camera), typeof(CardboardHead), typeof(CardboardController)).transform;
        // The MainCamera tag makes this head camera the one Camera.main returns.
        head.tag = "MainCamera";
        game.playerHead = head.gameObject;
        foreach (Cardboard.Eye side in new[] { Cardboard.Eye.Left, Cardboard.Eye.Right })
        {
            // Each eye sits 0.03 to its side of the head, 0.06 apart in all.
            var eye = Add(side + " Eye", head, new Vector3(side == Cardboard.Eye.Left ? -0.03f : 0.03f, 0f, 0f), typeof(Camera)).AddComponent<CardboardEye>();
            eye.eye = side;
        }
        var hoverCanvas = Add("Hover Canvas", head, new Vector3(0f, 0f, 1f), typeof(Canvas));
        // Layer 2 is Unity's Ignore Raycast layer, so the canvas, cursor and ring do not block the
        // gaze ray hitting the objects behind them.
        hoverCanvas.layer = 2;
        var cursor = Add("Cursor", hoverCanvas.transform, Vector3.zero, typeof(Image));
        cursor.layer = 2;
        var ring = Add("Hover Ring", hoverCanvas.transform, Vector3.zero, typeof(Image), typeof(BoxCollider));
        ring.layer = 2;
        var hoverSelector = ring.AddComponent<HoverSelector>();
        hoverSelector.PercentDisplayerUI = ring.GetComponent<Image>();
        // Without the lock the ring empties when the gaze leaves, and can select again.
        hoverSelector.isSelectionLock = false;

        // The managers, in the order the scene holds them: Select first, so HoverManager finds its cursor.
        var select = managers.AddComponent<Select>();
        // Select gets the cursor here, before HoverManager is added below.
        select.cursor = cursor;
        game.hoverManager = managers.AddComponent<HoverManager>();
        game.hoverManager.hoverSelector = hoverSelector;
        game.roomManager = BuildRoomManager(managers, head);
        game.audioManager = managers.AddComponent<AudioManager>();
        game.audioManager.AudioClips = new List<AudioManager.AudioClipType>
        {
            new AudioManager.AudioClipType { Name = AudioManager.AudioClipNameType.Select, Clip = NewClip("Select", 0.5f) },
            new AudioManager.AudioClipType { Name = AudioManager.AudioClipNameType.Go, Clip = NewClip("Go", 1f) },
            new AudioManager.AudioClipType { Name = AudioManager.AudioClipNameType.Return, Clip = NewClip("Return", 1f) }
        };
        game.audioManager.MusicClips = new List<AudioManager.MusicClipType>
        {
            new AudioManager.MusicClipType { Name = AudioManager.MusicClipNameType.Main, Clip = NewClip("Main", 120f) },
            new AudioManager.MusicClipType { Name = AudioManager.MusicClipNameType.Viewing, Clip = NewClip("Viewing", 90f) }
        };
        // Its head and eyes are left for it to find through the Cardboard controller on the head.
        game.clickSelectionManager = managers.AddComponent<ClickSelectionManager>();
        // Adds one language per member name of LanguageManager.Language, in the order
        // Enum.GetNames gives them.
        managers.AddComponent<LanguageSource>().Languages.AddRange(Enum.GetNames(typeof(LanguageManager.Language)));
        game.languageManager = managers.AddComponent<LanguageManager>();
        game.eventManager = managers.AddComponent<EventManager>();
        game.collectableManager = managers.AddComponent<CollectableManager>();
        game.tourManager = managers.AddComponent<TourManager>();
        managers.AddComponent<DemoBuildManager>();

        // The home button, below the head in front of the player.
        var home = Add("Home", vehicle.transform, new Vector3(0f, 0.6f, 1f), typeof(CanvasGroup), typeof(SelectableObjectMobile));
        // The home collider is 0.4 by 0.4 and 0.1 deep, the same size as the music and SFX
        // switches.
        home.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.1f);
        game.homeGUI = home.AddComponent<HomeGUI>();
        game.homeGUI.fadeAnimation = EaseInOut;
        // HomeGUI fades over 0.25 seconds and becomes selectable only once its fade-in has
        // finished.
        game.homeGUI.fadeTime = 0.25f;

        game.environment = BuildEnvironment(vehicle.transform);
        var panels = BuildTourObjects();

        var tours = game.tourManager;
        tours.planetRotateAccel = 2f;
        tours.planetRotateMaxSpeed = 4f;
        tours.deadZoneAmount = 0.1f;
        // tourObjects and paths are both read from planets.Values with no change to the dictionary
        // in between. This keeps entry i of each on the same planet.
        tours.tourObjects = planets.Values.Select(p => p.gameObject).ToArray();
        tours.tourPaths = managers.AddComponent<MovePath>();
        tours.tourPaths.movingObject = vehicle.transform;
        tours.tourPaths.speed = 20f;
        // Each flight ends on the floor two units short of its object, on the side facing the room.
        tours.tourPaths.paths = planets.Values.Select(p =>
        {
            Vector3 ground = new Vector3(p.transform.position.x, 0f, p.transform.position.z);
            // The planets are 6 units from the centre. For the first tour type, at (-1.55, 1.6,
            // -5.80), the ground point is (-1.55, 0, -5.80) and the end is two-thirds of it, about
            // (-1.04, 0, -3.86).
            Vector3 end = ground - ground.normalized * 2f;
            return new MovePath.Path { points = new[] { Add(p.name + " Path End", managers.transform, end).transform } };
        }).ToArray();

        var collectables = game.collectableManager;
        // The flag model has no info panel to count, so only the planets and the first model are room collectables.
        collectables.roomCollectables = planets.Values.Cast<Collectable>().Concat(new[] { GameObject.Find("Model").GetComponent<SelectableModel>() }).ToArray();
        // Only the planet panels are passed here. The Moon's panel and the model's info panel are
        // not in the list.
        collectables.infographicCollectableParents = panels.ToArray();
    }

    static RoomManager BuildRoomManager(GameObject managers, Transform head)
    {
        var room = managers.AddComponent<RoomManager>();
        // The overlay sits 0.3 units in front of the head, so it covers the view wherever the head
        // turns.
        room.overlay = Add("Overlay", head, new Vector3(0f, 0f, 0.3f), typeof(MeshRenderer));
        room.overlay.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial("Overlay");
        room.roomBlackoutMaterial = NewMaterial("Room Blackout");
        room.tourBlackoutMaterial = NewMaterial("Tour Blackout");
        room.hyperspeed = Add("Hyperspeed", head, new Vector3(0f, 0f, 2f), typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        room.hyperspeed.GetComponent<ParticleSystemRenderer>().sharedMaterial = NewMaterial("Hyperspeed");
        // The hyperspeed particles start switched off, and they follow the head because they are
        // its child.
        room.hyperspeed.SetActive(false);
        // Every room fade uses the eased curve. Model fades take 0.5 seconds, tour fades 0.2 and
        // hyperspeed fades 0.3.
        room.fadeOutModel = room.fadeInModel = room.fadeOutTour = room.fadeInTour = room.fadeInHyperspeed = room.fadeOutHyperspeed = EaseInOut;
        room.fadeOutModelTime = room.fadeInModelTime = 0.5f;
        room.fadeInTourTime = room.fadeOutTourTime = 0.2f;
        room.fadeInHyperspeedTime = room.fadeOutHyperspeedTime = 0.3f;
        return room;
    }

    GameObject BuildEnvironment(Transform vehicle)
    {
        // The environment root is returned and stored as game.environment, holding the floor,
        // walls, roof, switches and both models.
        var environment = Add("Environment", null, Vector3.zero, typeof(Canvas));
        Add("Floor", environment.transform, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = NewMaterial("Floor");
        Add("Walls", environment.transform, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = NewMaterial("Walls");

        var roof = Add("Roof", environment.transform, new Vector3(0f, 4f, 0f), typeof(MeshRenderer), typeof(RoofFade));
        // The roof sits 4 units up, and its 16 by 16 collider spans the room above the ring of
        // planets.
        roof.AddComponent<BoxCollider>().size = new Vector3(16f, 0.2f, 16f);
        roof.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial("Roof");
        roof.GetComponent<RoofFade>().fadeAnimation = EaseInOut;
        roof.GetComponent<RoofFade>().fadeTime = 1f;

        // The music and sound-effect switches, low behind the player.
        var music = Add("Music", environment.transform, new Vector3(-0.8f, 0.8f, -2f), typeof(Image), typeof(BoxCollider), typeof(SelectableObjectMobile));
        music.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.1f);
        var musicGUI = music.AddComponent<MusicGUI>();
        musicGUI.musicImage = music.GetComponent<Image>();
        // The image starts on the On sprite, so the switch first shows the On state.
        musicGUI.musicOnSprite = musicGUI.musicImage.sprite = NewSprite("Music On");
        musicGUI.musicOffSprite = NewSprite("Music Off");
        var sfx = Add("SFX", environment.transform, new Vector3(0.8f, 0.8f, -2f), typeof(Image), typeof(BoxCollider), typeof(SelectableObjectMobile));
        sfx.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.1f);
        var sfxGUI = sfx.AddComponent<SFXGUI>();
        sfxGUI.sfxImage = sfx.GetComponent<Image>();
        sfxGUI.sfxOnSprite = sfxGUI.sfxImage.sprite = NewSprite("SFX On");
        sfxGUI.sfxOffSprite = NewSprite("SFX Off");

        // Only the first model gets an info panel; the second gets flags instead.
        BuildModel("Model", environment.transform, new Vector3(0f, 1f, 2.5f), vehicle, true);
        BuildModel("Flag Model", environment.transform, new Vector3(2.5f, 1f, -1.5f), vehicle, false);
        return environment;
    }

    /// <summary>A model below eye level with low and high detail, spotlight, outline, particles, and either an info panel or flags.</summary>
    static void BuildModel(string name, Transform parent, Vector3 position, Transform vehicle, bool hasInfoPanel)
    {
        var root = Add(name, parent, position, typeof(BoxCollider), typeof(SelectableObjectMobile), typeof(ParticleSystem));
        // The root's 0.5 cube collider is what the gaze hits for the whole model, whichever detail
        // level is showing.
        root.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        var low = Add("Low Detail", root.transform, Vector3.zero, typeof(MeshRenderer));
        low.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial(name + " Low Detail");
        var high = Add("High Detail", root.transform, Vector3.zero, typeof(MeshRenderer));
        high.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial(name + " High Detail");
        // The high-detail mesh starts hidden, and with it any flags parented under it.
        high.SetActive(false);
        var outline = Add("Outline", root.transform, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        outline.sharedMaterial = NewMaterial(name + " Outline");
        // The outline material starts yellow with zero alpha, so it is invisible at first, while
        // outlineColor below holds full yellow.
        outline.sharedMaterial.SetColor("_Color", new Color(1f, 1f, 0f, 0f));
        var spotlight = Add("Spotlight", root.transform, new Vector3(0f, 2f, 0f), typeof(Light));
        spotlight.SetActive(false);

        var model = root.AddComponent<SelectableModel>();
        model.viewParent = vehicle;
        model.lowLODModel = low;
        model.highLODModel = high;
        model.modelSpotlight = spotlight.GetComponent<Light>();
        model.fadeAnimation = model.selectOutlineAnimation = EaseInOut;
        model.fadeTime = 0.5f;
        model.selectOutlineTime = 0.3f;
        model.outlineRenderer = outline;
        model.outlineColor = Color.yellow;
        model.particleSystem = root.GetComponent<ParticleSystem>();
        // The event name is the object's own name, "Model" or "Flag Model".
        model.eventName = name;
        model.soundDelayTime = 1f;

        if (hasInfoPanel)
        {
            var panel = Add(name + " Info", root.transform, new Vector3(0f, 0.8f, 0f), typeof(CanvasGroup));
            // The panel sits 0.8 above the root, and its two icons at 0 and 0.3 end up 0.8 and 1.1
            // above the model.
            model.infographicParent = panel;
            // Stacked over the model, since the viewed model keeps itself straight ahead of the head.
            for (int i = 1; i <= 2; i++) { AddIcon(name + " Info " + i, panel.transform, new Vector3(0f, 0.3f * (i - 1), 0f)); }
            // The view icon fades in with distance from the head, above the model and out of the gaze.
            var icon = Add("View Icon", root.transform, new Vector3(0f, 1.6f, 0f), typeof(CanvasGroup), typeof(BoxCollider));
            icon.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.05f);
            // This icon checks for distance rather than using the mobile selectable the other
            // buttons carry.
            icon.AddComponent<SelectableObject>().ChecksFor = SelectableObject.CheckTypes.Distance;
            var view = icon.AddComponent<ViewIconDisplay>();
            view.ScaleTransform = icon.transform;
            view.DistanceFader = icon.GetComponent<CanvasGroup>();
        }
        else
        {
            foreach (var side in new[] { -0.2f, 0.2f })
            {
                // Parented to the high-detail mesh, so the flags show only while it is active.
                // FlagGUI also keeps them unselectable until Init is called.
                var flag = Add(name + " Flag " + (side < 0 ? "Left" : "Right"), high.transform, new Vector3(side, 0.35f, 0f), typeof(BoxCollider), typeof(SelectableObjectMobile));
                flag.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.02f);
                flag.AddComponent<FlagGUI>();
            }
        }
    }

    static void AddIcon(string name, Transform panel, Vector3 localPosition)
    {
        // Each icon is a Toggle with an Image and a 0.25 by 0.25 collider, and its InfographicGUI
        // is given that Image.
        var icon = Add(name, panel, localPosition, typeof(Toggle), typeof(Image), typeof(BoxCollider), typeof(SelectableObjectMobile));
        icon.GetComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.05f);
        icon.AddComponent<InfographicGUI>().iconImage = icon.GetComponent<Image>();
    }

    static PlanetGUI AddPanel(Transform parent, bool isComet)
    {
        var panel = Add(parent.name + " Panel", parent, new Vector3(0f, 0.7f, 0f), typeof(CanvasGroup), typeof(LookatPlayer));
        // Only the comet's panel gets a CometGUI, which derives from PlanetGUI, so every caller
        // can treat both alike. The panel floats 0.7 above its body and turns toward the player.
        PlanetGUI gui = isComet ? panel.AddComponent<CometGUI>() : panel.AddComponent<PlanetGUI>();
        gui.fadeAnimation = EaseInOut;
        gui.fadeTime = 0.25f;
        return gui;
    }

    /// <summary>One planet for each tour type on a ring around the room, at eye height but none straight ahead, each with its panel of info icons.</summary>
    List<GameObject> BuildTourObjects()
    {
        var tourObjects = Add("Tour Objects", null, Vector3.zero);
        var panels = new List<GameObject>();
        // Enum.GetValues returns the values in ascending order, so the planets are built and
        // stored in that order.
        foreach (SelectableTour.TourType type in Enum.GetValues(typeof(SelectableTour.TourType)))
        {
            // Each type is 30 degrees from the next, starting at -165 for value 0: value 5 lands
            // at -15 and value 6 at 15. No planet sits at 0, which is straight ahead along +z.
            float angle = (-165f + 30f * (int)type) * Mathf.Deg2Rad;
            var planet = Add(type.ToString(), tourObjects.transform, new Vector3(6f * Mathf.Sin(angle), 1.6f, 6f * Mathf.Cos(angle)),
                typeof(SphereCollider), typeof(MeshRenderer), typeof(ParticleSystem), typeof(SelectableObjectMobile));
            // Layer 8 was named "Planet" in Load before the scene was built.
            planet.layer = 8;
            planet.GetComponent<SphereCollider>().radius = 0.3f;
            planet.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial(type.ToString());
            var panel = AddPanel(planet.transform, type == SelectableTour.TourType.Comet);
            // The two planet icons sit side by side at x -0.3 and 0.3, unlike the stacked icons on
            // the model panel.
            for (int i = 1; i <= 2; i++) { AddIcon(type + " Info " + i, panel.transform, new Vector3(i == 1 ? -0.3f : 0.3f, 0f, 0f)); }
            panels.Add(panel.gameObject);

            var tour = planet.AddComponent<SelectableTour>();
            tour.tourType = type;
            tour.infographicParent = panel.gameObject;
            tour.moveAnimation = tour.selectOutlineAnimation = EaseInOut;
            tour.moveTime = 0.8f;
            tour.crossfade = 0.5f;
            tour.spinSpeed = 30f;
            // White with zero alpha, like the model outline, so the planet's outline starts out
            // unseen.
            tour.outlineColor = new Color(1f, 1f, 1f, 0f);
            tour.selectOutlineTime = 0.3f;
            tour.outlineWidth = 0.02f;
            // Gives names such as "Comet Tour", to tell tour events apart from the models' events,
            // which use the bare object name.
            tour.eventName = type + " Tour";
            tour.soundDelayTime = 1f;
            planets[type] = tour;
        }

        var comet = planets[SelectableTour.TourType.Comet];
        // The comet alone turns, 20 about its vertical axis.
        comet.gameObject.AddComponent<RotateComet>().rotationAmount = new Vector3(0f, 20f, 0f);
        // Beside the comet, not under it: its glow's Play and Stop would reach the tail too.
        var tail = Add("Tail", comet.transform.parent, comet.transform.localPosition, typeof(ParticleSystem));
        // Finds the CometGUI on the comet's own panel, built just above by AddPanel.
        comet.GetComponentInChildren<CometGUI>().cometParticle = tail.GetComponent<ParticleSystem>();

        // The Moon circles the Earth, farther out than a tour views from, so the marker's orbit
        // can reach the side facing it; a marker on each flies the player to the other.
        var earth = planets[SelectableTour.TourType.Earth].transform;
        // As a child of Earth the Moon moves with it. Its 0.15 radius is half the planets' 0.3.
        var moon = Add("Moon", earth, new Vector3(-4f, 0.3f, 0f), typeof(SphereCollider), typeof(MeshRenderer));
        moon.layer = 8;
        moon.GetComponent<SphereCollider>().radius = 0.15f;
        moon.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial("Moon");
        // The Moon's panel is not added to panels, so it is not counted as a collectable parent.
        AddPanel(moon.transform, false);
        foreach (var body in new[] { earth, moon.transform })
        {
            // Each marker sits 0.45 below its body's centre as a child of it, so it moves with
            // that body.
            var marker = Add(body == earth ? "To Moon" : "To Earth", body, new Vector3(0f, -0.45f, 0f), typeof(SphereCollider));
            marker.GetComponent<SphereCollider>().radius = 0.08f;
            var travel = marker.AddComponent<EarthToMoon>();
            // The marker under Earth is typed Earth and the one under the Moon is typed Moon. Both
            // get the same two transforms and a two-second eased trip.
            travel.type = body == earth ? EarthToMoon.Type.Earth : EarthToMoon.Type.Moon;
            travel.earthTransform = earth;
            travel.moonTransform = moon.transform;
            travel.travelAnimation = EaseInOut;
            travel.travelTime = 2f;
        }
        // Returns one panel per tour type, in the same order the planets were built.
        return panels;
    }
    #endregion
}
