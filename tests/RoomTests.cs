/*
 * Plays the room scene through its typed commands and checks the results in the scene, the game's
 * static flags, PlayerPrefs, and the printed sound and analytics lines. Look aims the head at a
 * named object, Tap selects it, and Wait and Host.Step advance time. Each test loads a fresh scene
 * with RoomScene.Load. The persistence tests then call Host.Reset(Folder) and load again, so only
 * what the first run saved can show up in the second. Printed runs an action and returns what it
 * logged, so tests can match event text with Contains or Regex.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's jobs G1 to G13, played on the example's room scene as its typed commands do.</summary>
public class RoomTests : EngineTest
{
    // Static flags of the game outlive a scene, and a test may end in the middle of a tour.
    public RoomTests() { SelectableTour.tourInProgress = false; SelectableModel.viewingModel = false; }

    /// <summary>
    /// GameObject.Find returns null when no active object has the name, so the helpers below throw
    /// on a missing object instead of returning a default.
    /// </summary>
    static GameObject Find(string name) { return GameObject.Find(name); }
    static float Alpha(string name) { return Find(name).GetComponent<CanvasGroup>().alpha; }
    static Color Emission(string name) { return Find(name).GetComponent<Renderer>().material.GetColor("_EmissionColor"); }
    static string Sprite(string name) { return Find(name).GetComponent<Image>().sprite.name; }

    /// <summary>Degrees between the head's heading and the way to the target, both flat on the ground.</summary>
    static float HeadingOff(RoomScene room, Transform target)
    {
        // The direction is measured from the player vehicle, while the heading comes from the
        // head.
        Vector3 toTarget = target.position - room.game.playerVehicle.transform.position;
        // Both vectors lose their y, so looking up or down adds nothing. For example, a head
        // forward of (0,1,1) with the target straight ahead at (0,0,5) gives 0 degrees.
        return Vector3.Angle(new Vector3(room.head.forward.x, 0f, room.head.forward.z), new Vector3(toTarget.x, 0f, toTarget.z));
    }

    /// <summary>
    /// Two seconds of waiting is all this helper allows. G3 steps until tourPaths stops when it
    /// needs the actual arrival.
    /// </summary>
    static void Tour(RoomScene room, string name) { room.Look(name); room.Tap(); room.Wait(2f); }

    /// <summary>
    /// Callers shorten the wait to inspect the state mid-fade (0.1 in G3) or lengthen it to cover a
    /// pending trip (7 in G5).
    /// </summary>
    static void Home(RoomScene room, float seconds = 1f) { room.Look("Home"); room.Tap(); room.Wait(seconds); }

    [Fact]
    public void G1_Start_FadesTheRoomIn_PlaysMainAtTheSavedVolume_AppliesSavedCollectables_AndShowsNoExpiryScreen()
    {
        // The prefs are written before Load so the scene's start-up reads them: music 0.2, SFX
        // off, Mars found, and its first info icon found.
        PlayerPrefs.SetFloat("MusicVolume", 0.2f);
        PlayerPrefs.SetFloat("SFXVolume", 0f);
        PlayerPrefs.SetInt("Mars", 1);
        PlayerPrefs.SetInt("Mars Info 1", 1);
        RoomScene room = null;
        Assert.Contains("Sound: Main at volume 0.2, looping", Printed(() => room = RoomScene.Load()));
        GameObject overlay = room.game.roomManager.overlay;
        // An alpha in [0.9, 0.999] right after loading shows the fade has begun but not finished.
        Assert.InRange(overlay.GetComponent<Renderer>().material.GetColor("_Color").a, 0.9f, 0.999f);
        Assert.Equal(0f, room.game.audioManager.MasterSFXVolume);
        Assert.Equal("SFX Off", Sprite("SFX"));
        // A saved planet glows white, while an unsaved one keeps the dim 0.1 emission.
        Assert.Equal(Color.white, Emission("Mars"));
        Assert.Equal(new Color(0.1f, 0.1f, 0.1f, 0.1f), Emission("Venus"));
        Assert.Equal(Color.blue, Find("Mars Info 1").GetComponent<Image>().color);
        Assert.Equal(Color.white, Find("Mars Info 2").GetComponent<Image>().color);
        // By 0.6 seconds the overlay has been switched off, not just made transparent.
        room.Wait(0.6f);
        Assert.False(overlay.activeSelf);
        // The absent blocker and a time scale of 1 are what "no expiry screen" means here.
        Assert.Null(Find("Screen Blocker"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void G2_Gaze_PlacesAndScalesTheCursor_FillsTheRing_GlowsAndDimsThePlanetAndModel_AndFadesTheRoofOnce()
    {
        var room = RoomScene.Load();
        Transform canvas = Find("Hover Canvas").transform;
        Image ring = Find("Hover Ring").GetComponent<Image>();
        var model = Find("Model").GetComponent<SelectableModel>();
        room.Look("Model");
        room.Wait(0.4f);
        // The cursor sits at the gazed object's distance and is scaled by half of it. A model 4
        // units away would give z 4 and scale 2.
        float distance = model.transform.position.magnitude;
        Assert.Equal(distance, canvas.localPosition.z, 4);
        Assert.Equal(distance * 0.5f, canvas.localScale.x, 4);
        // After 0.4 seconds of gaze the ring is partly filled, between 35% and 50%.
        Assert.InRange(ring.fillAmount, 0.35f, 0.5f);
        Assert.Equal(1f, model.outlineRenderer.material.GetColor("_Color").a);
        Assert.True(model.particleSystem.isPlaying);

        room.Look("Mars");
        room.Wait(0.4f);
        Material mars = Find("Mars").GetComponent<Renderer>().material;
        // On Mars the cursor depth is asserted as exactly 3, not the planet's distance.
        Assert.Equal(3f, canvas.localPosition.z);
        Assert.Equal(1f, mars.GetColor("_OutlineColor").a);
        Assert.Equal(room.planets[SelectableTour.TourType.Mars].outlineWidth, mars.GetFloat("_Outline"));
        Assert.True(Find("Mars").GetComponent<ParticleSystem>().isPlaying);
        // Moving the gaze to Mars clears the model's outline, so only one object glows at a time.
        Assert.Equal(0f, model.outlineRenderer.material.GetColor("_Color").a);

        // Looking at the floor undoes the planet's outline, particles and ring fill within half a
        // second.
        room.Look("Floor");
        room.Wait(0.5f);
        Assert.Equal(0f, mars.GetFloat("_Outline"));
        Assert.False(Find("Mars").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(0f, ring.fillAmount);

        room.Look("Roof");
        // After 1.1 seconds the roof is invisible and its collider gone, so it cannot be gazed at
        // and faded again.
        room.Wait(1.1f);
        Assert.Equal(0f, Find("Roof").GetComponent<Renderer>().material.color.a);
        Assert.Null(Find("Roof").GetComponent<Collider>());
    }

    [Fact]
    public void G3_PlanetTour_SendsTheRoomExit_Flies_OrbitsWithTheGazeAtItsDistance_AndHomeReturnsWithItsMetrics()
    {
        var room = RoomScene.Load();
        Transform player = room.game.playerVehicle.transform, mars = room.planets[SelectableTour.TourType.Mars].transform;
        room.Look("Mars");
        // Capturing Tap's output shows the LeaveRoom event is sent at selection, before the
        // flight.
        string left = Printed(room.Tap);
        Assert.Contains("Analytics event LeaveRoom: timeInRoom=", left);
        // This is the first exit of the run, so the counter reads 1.
        Assert.Contains("numTimesLeftRoom=1", left);
        var paths = room.game.tourManager.tourPaths;
        // The first loop waits for the flight to start. Without it, the second loop could end at
        // once, before any movement.
        while (!paths.isActive) { Host.Step(); }
        while (paths.isActive) { Host.Step(); }
        // Exact equality means the player stops precisely on the path's last point.
        Assert.Equal(paths.paths[(int)SelectableTour.TourType.Mars].points.Last().position, player.position);
        room.Wait(1f);
        Assert.True(SelectableTour.tourInProgress);
        Assert.Equal("Tour Skybox", RenderSettings.skybox.name);
        Assert.Equal(1f, Alpha("Mars Panel"));
        Assert.Equal(1f, Alpha("Home"));
        float distance = Vector3.Distance(mars.position, player.position);
        Assert.InRange(distance, 2f, 3.5f);

        // Three seconds of gaze at the Sun leaves the distance to Mars unchanged to 3 decimals. It
        // also puts Mars within 1° of the head's flat heading, so the orbit has carried the player
        // around the planet.
        room.Look("Sun");
        room.Wait(3f);
        Assert.Equal(distance, Vector3.Distance(mars.position, player.position), 3);
        Assert.InRange(HeadingOff(room, mars), 0f, 1f);

        // Home is split into 0.1 and 0.9 seconds so the icons can be checked mid-fade. Both
        // outputs are joined, so the Experience event is found whichever part printed it.
        string back = Printed(() => Home(room, 0.1f));
        // The fading panel's icons can't be selected.
        Assert.False(Find("Mars Info 1").GetComponent<SelectableObjectMobile>().isSelectable);
        back += Printed(() => room.Wait(0.9f));
        Assert.Equal(Vector3.zero, player.position);
        Assert.False(SelectableTour.tourInProgress);
        Assert.Equal("Room Skybox", RenderSettings.skybox.name);
        Assert.Contains("Analytics event Experience: experienceName=Mars Tour, experienceType=tour, experienceDuration=", back);
    }

    [Fact]
    public void G4_CometTour_PlaysTheTailOnlyWhileItLasts()
    {
        var room = RoomScene.Load();
        ParticleSystem tail = Find("Tail").GetComponent<ParticleSystem>();
        Tour(room, "Comet");
        // Only gaze moves happen here, no taps, so the tail must keep playing for the whole tour.
        room.Look("Home");
        room.Look("Sun");
        Assert.True(tail.isPlaying);
        Home(room);
        Assert.False(tail.isPlaying);
    }

    [Fact]
    public void G5_EarthTour_ToMoonFliesToTheMoon_WhichBecomesTheTourObjectWithItsPanel()
    {
        var room = RoomScene.Load();
        Transform player = room.game.playerVehicle.transform, moon = Find("Moon").transform;
        Tour(room, "Earth");
        Assert.Equal(1f, Alpha("Earth Panel"));
        room.Look("To Moon");
        room.Tap();
        room.Wait(0.5f);
        // Selected again on the way, the marker starts no second trip to pull the player about.
        room.Look("To Moon");
        room.Tap();
        float jump = 0f;
        // Over 330 steps the largest single-step move is kept. A bound of 0.2 catches any teleport
        // or restart of the trip.
        for (int i = 0; i < 330; i++) { Vector3 was = player.position; Host.Step(); jump = Mathf.Max(jump, Vector3.Distance(was, player.position)); }
        Assert.InRange(jump, 0f, 0.2f);
        Assert.Equal(0f, Alpha("Earth Panel"));
        Assert.Equal(1f, Alpha("Moon Panel"));
        Assert.Equal(1f, Alpha("Home"));
        room.Look("Sun");
        room.Wait(3f);
        Assert.InRange(HeadingOff(room, moon), 0f, 1f);

        // Back at the Earth, the trip to the Moon taken while the home fades in; the home selected
        // during it ends the tour once it lands.
        room.Look("To Earth");
        room.Tap();
        room.Wait(1f);
        // The loop exits on the first frame the Home button's alpha is above exactly 0, so the
        // next tap lands during its fade-in.
        while (Alpha("Home") == 0f) { Host.Step(); }
        room.Look("To Moon");
        room.Tap();
        room.Wait(0.3f);
        // Seven seconds covers the Moon trip, its landing and the return home that was queued
        // during it.
        Home(room, 7f);
        Assert.False(SelectableTour.tourInProgress);
        Assert.Equal(Vector3.zero, player.position);
    }

    [Fact]
    public void G6_Model_IsViewedInFrontOfTheHead_AndHomeReturnsItWithItsMetrics()
    {
        var room = RoomScene.Load();
        var model = Find("Model").GetComponent<SelectableModel>();
        Vector3 start = model.transform.position;
        room.Look("Model");
        Assert.Contains("Analytics event LeaveRoom", Printed(room.Tap));
        room.Wait(2f);
        Assert.True(SelectableModel.viewingModel);
        Assert.Equal("Model Skybox", RenderSettings.skybox.name);
        Assert.True(model.highLODModel.activeSelf);
        Assert.False(model.lowLODModel.activeSelf);
        // The model is placed 2 units from the head, within 3 decimals.
        Assert.Equal(2f, Vector3.Distance(room.head.position, model.transform.position), 3);
        Assert.Equal(1f, Alpha("Home"));

        string back = Printed(() => Home(room, 1.5f));
        Assert.False(SelectableModel.viewingModel);
        // Exact equality shows the model is put back at its original position.
        Assert.Equal(start, model.transform.position);
        Assert.True(model.lowLODModel.activeSelf);
        Assert.Equal("Room Skybox", RenderSettings.skybox.name);
        Assert.Contains("Analytics event Experience: experienceName=Model, experienceType=model, experienceDuration=", back);
    }

    [Fact]
    public void G7_InfoIcons_DuringATour_TurnOnOneAtATime_FadeToBlue_AndAreCountedInTheToursEvent()
    {
        var room = RoomScene.Load();
        Tour(room, "Saturn");
        Toggle first = Find("Saturn Info 1").GetComponent<Toggle>(), second = Find("Saturn Info 2").GetComponent<Toggle>();
        room.Look("Saturn Info 1");
        room.Tap();
        room.Wait(1f);
        Assert.True(first.isOn);
        // A red value between 0.1 and 0.99 with blue at 1 is a colour midway from white to blue.
        Color fading = first.GetComponent<Image>().color;
        Assert.InRange(fading.r, 0.1f, 0.99f);
        Assert.Equal(1f, fading.b);

        room.Look("Saturn Info 2");
        room.Tap();
        // Selecting the second icon turns the first off.
        Assert.False(first.isOn);
        Assert.True(second.isOn);
        // Both selected icons are counted in the tour's Experience event.
        Assert.Contains("experienceInfoSelected=2", Printed(() => Home(room)));
    }

    [Fact]
    public void G8_CollectionProgress_IsKeptAcrossRuns_FoundPlanetsGlow_SpinOnceAllTheirIconsAreFound_AndTheFoundModelIsLit()
    {
        var room = RoomScene.Load();
        // Switched off and on, the manager still records a planet selected by the gaze.
        room.game.collectableManager.enabled = false;
        room.game.collectableManager.enabled = true;
        room.Look("Mars");
        room.Wait(2f);
        room.Look("Mars Info 1");
        room.Tap();
        room.Look("Mars Info 2");
        room.Tap();
        Home(room);
        room.Look("Model");
        room.Tap();

        // This reload starts a second run; only saved values can account for the checks below.
        Host.Reset(Folder);
        room = RoomScene.Load();
        Transform mars = room.planets[SelectableTour.TourType.Mars].transform, venus = room.planets[SelectableTour.TourType.Venus].transform;
        Assert.Equal(Color.white, Emission("Mars"));
        Assert.Equal(new Color(0.1f, 0.1f, 0.1f, 0.1f), Emission("Venus"));
        Assert.Equal(Color.blue, Find("Mars Info 2").GetComponent<Image>().color);
        // The model tapped in the first run has its spotlight on.
        Assert.True(Find("Model").GetComponent<SelectableModel>().modelSpotlight.gameObject.activeSelf);
        // A model without an info panel is lit too.
        var flags = Find("Flag Model").GetComponent<SelectableModel>();
        // Flag Model has no info panel, yet SetCollectable still lights it.
        flags.SetCollectable(true);
        Assert.True(flags.modelSpotlight.gameObject.activeSelf);
        Vector3 marsFacing = mars.forward, venusFacing = venus.forward;
        room.Wait(0.5f);
        // In half a second Mars, with all its icons found, turns 15°. Venus, unfound, does not
        // turn.
        Assert.Equal(15f, Vector3.Angle(marsFacing, mars.forward), 1);
        Assert.Equal(venusFacing, venus.forward);
    }

    [Fact]
    public void G9_MusicAndSoundButtons_SwitchOncePerCooldown_AndTheChoiceIsThereOnTheNextRun()
    {
        var room = RoomScene.Load();
        AudioManager audio = room.game.audioManager;
        room.Look("Music");
        // Music switches off on the first tap, with its sprite changed.
        room.Tap();
        Assert.Equal(0f, audio.MasterMusicVolume);
        Assert.Equal("Music Off", Sprite("Music"));
        room.Look("SFX");
        room.Tap();
        // A second tap 0.5 seconds after the first is ignored, so SFX stays 0.
        room.Wait(0.5f);
        room.Tap();
        Assert.Equal(0f, audio.MasterSFXVolume);
        room.Wait(0.6f);
        // A tap 1.1 seconds after the first is accepted and restores 0.5, which places the
        // cooldown between 0.5 and 1.1 seconds.
        room.Tap();
        Assert.Equal(0.5f, audio.MasterSFXVolume);

        Host.Reset(Folder);
        // The reloaded scene starts Main at the saved music volume of 0.
        Assert.Contains("Sound: Main at volume 0, looping", Printed(() => room = RoomScene.Load()));
        Assert.Equal(0f, room.game.audioManager.MasterMusicVolume);
        Assert.Equal("Music Off", Sprite("Music"));
        Assert.Equal(0.5f, room.game.audioManager.MasterSFXVolume);
        Assert.Equal("SFX On", Sprite("SFX"));
    }

    [Fact]
    public void G10_UsageMetrics_CountEachRoomExit_TimeEachState_AndSendTheTotalsOnQuit()
    {
        var room = RoomScene.Load();
        room.Look("Model");
        room.Tap();
        room.Wait(2f);
        Home(room, 1.5f);
        room.Look("Mars");
        string left = Printed(room.Tap);
        // The count of 2 pins the match to the second exit. Its time in the room, since the model
        // view ended, must be 0.5 to 1.5 seconds.
        float inRoom = float.Parse(Regex.Match(left, "timeInRoom=([^,]+), numTimesLeftRoom=2").Groups[1].Value, CultureInfo.InvariantCulture);
        Assert.InRange(inRoom, 0.5f, 1.5f);
        room.Wait(2f);

        // Quitting prints the global totals and asks the host to quit.
        Match quit = Regex.Match(Printed(() => room.Command("quit")), "Global: timeSpentRoom=(.+), timeSpentTours=(.+), timeSpentModels=(.+), totalTimeSpent=(.+)");
        // Group 0 is the whole match, hence Skip(1). InvariantCulture parses the decimal point
        // whatever the system culture.
        float[] times = quit.Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
        // The total must equal the sum of room, tour and model time to 3 decimals.
        Assert.Equal(times[3], times[0] + times[1] + times[2], 3);
        // Tour time is the 2 seconds waited after selecting Mars.
        Assert.InRange(times[1], 1.9f, 2.1f);
        // Model time covers the 2-second view plus up to the 1.5-second return home.
        Assert.InRange(times[2], 2.5f, 3.5f);
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void G11_PanelsFaceThePlayer_TheCometTurns_AndTheViewIconFadesInWithDistance()
    {
        var room = RoomScene.Load();
        Transform player = room.game.playerVehicle.transform, panel = Find("Mars Panel").transform, comet = room.planets[SelectableTour.TourType.Comet].transform;
        // In the room the view icon is fully transparent.
        Assert.Equal(0f, Alpha("View Icon"));
        Tour(room, "Sun");
        // During a tour, the Mars panel faces the player within 0.1°.
        Assert.InRange(Vector3.Angle(panel.forward, player.position - panel.position), 0f, 0.1f);
        // Away from the room, the view icon is partly visible.
        Assert.InRange(Alpha("View Icon"), 0.05f, 1f);
        Vector3 facing = comet.forward;
        room.Wait(1.5f);
        // Over 1.5 seconds the comet turns 30°, within 2 degrees.
        Assert.Equal(30f, Vector3.Angle(facing, comet.forward), 2);
    }

    [Fact]
    public void G13_Language_ComesFromTheSystem_ThenFromTheSavedChoice_AndSetLanguageSavesAndApplies()
    {
        // The culture is restored in finally, so a failed assertion cannot leave German set for
        // other tests.
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try
        {
            var room = RoomScene.Load();
            // With nothing saved, the language follows the system's UI culture.
            Assert.Equal("German", LocalizationManager.CurrentLanguage);
            room.game.languageManager.SetLanguage(LanguageManager.Language.French);
            Assert.Equal("French", LocalizationManager.CurrentLanguage);

            // After the reload the system culture is still de-DE, so French can only come from the
            // saved choice.
            Host.Reset(Folder);
            RoomScene.Load();
            Assert.Equal("French", LocalizationManager.CurrentLanguage);
        }
        finally { CultureInfo.CurrentUICulture = culture; }
    }
}
