/*
 * Exercises the library's small behaviour helpers against the EngineTest host. Each test builds
 * GameObjects directly, advances the simulated clock with Host.Step or Host.Run, and then checks
 * transforms, material values or particle state. FaceObject and Rotate are checked for
 * orientation, BlendAnimate and the particle helpers for values that change over time, and
 * OnTriggerAwake with TriggerParticles for play and stop driven by a trigger. Orientation checks
 * go through Near, which compares vectors with a tolerance instead of exact equality.
 */
using System.Reflection;
using ScriptingLibrary;
using UnityEngine;
using Xunit;

public class LibraryHelperTests : EngineTest
{
    /// <summary>
    /// Passes when the difference vector is shorter than 0.001, so small float error from rotations
    /// does not fail the test. The failure message names both values.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", was " + actual);
    }

    [Fact]
    public void FaceObject_TurnsOnItsAxesAtItsUpdateTime_AndRotate_SpinsOrCancelsItsTargetsTurn()
    {
        var target = new GameObject("Player").transform;
        target.position = new Vector3(10f, 5f, 0f);
        // The target is 10 units along x and 5 up from the panel at the origin. The expected
        // forward is flat along +x, so the asserted facing ignores the height difference.
        var face = new GameObject("Panel").AddComponent<FaceObject>();
        face.Target = target.gameObject;
        Host.Step();
        Near(Vector3.right, face.transform.forward);
        // Disabling and enabling the panel again must not stop it from tracking: the next step
        // should face the target's new +z position.
        face.gameObject.SetActive(false);
        face.gameObject.SetActive(true);
        target.position = new Vector3(0f, 5f, 10f);
        Host.Step();
        Near(Vector3.forward, face.transform.forward);
        // After switching to LateUpdate, the panel must still turn within the same step.
        face.UpdateTime = TaskByTime.UpdateTimes.LateUpdate;
        target.position = new Vector3(0f, 5f, -10f);
        Host.Step();
        Near(new Vector3(0f, 0f, -1f), face.transform.forward);

        var spinner = new GameObject("Comet").AddComponent<Rotate>();
        // At 90 degrees per second about y, half a second of Run gives a 45 degree turn, so
        // forward should be Euler(0, 45, 0) applied to +z.
        spinner.RotationVelocity = new Vector3(0f, 90f, 0f);
        var orbit = new GameObject("Orbit").transform;
        var label = new GameObject("Label").AddComponent<Rotate>();
        label.transform.SetParent(orbit, false);
        // With IndependentOfTarget set, the label's turn cancels its parent's. After the orbit
        // turns 30 degrees, one step leaves the label's world forward at +z.
        label.IndependentOfTarget = true;
        label.Target = orbit.gameObject;
        Host.Run(0.5f);
        Near(Quaternion.Euler(0f, 45f, 0f) * Vector3.forward, spinner.transform.forward);
        orbit.Rotate(0f, 30f, 0f);
        Host.Step();
        Near(Vector3.forward, label.transform.forward);
    }

    [Fact]
    public void BlendAnimate_LoopsItsCurveIntoTheMaterial_AndParticleHelpersMoveAndPlayBySystemRange()
    {
        var sun = new GameObject("Sun", typeof(MeshRenderer)).GetComponent<Renderer>();
        sun.sharedMaterial = new Material(Shader.Find("Glow"));
        // BlendAnimate is added inside LoadScene so that its start-up runs as part of a scene
        // load. The curve is a straight ramp from 0 to 1.
        Host.LoadScene(() => sun.gameObject.AddComponent<BlendAnimate>().GlowPatternCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f));
        Host.Step();
        float first = sun.material.GetFloat("_Blend");
        Host.Step(0.25f);
        // With a linear curve the blend advances by the step time and wraps at 1. For example, a
        // first value of 0.9 followed by a 0.25 step gives 0.15.
        Assert.Equal((first + 0.25f) % 1f, sun.material.GetFloat("_Blend"), 3);

        var sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
        sparks.SetParticles(new[] { new ParticleSystem.Particle { position = Vector3.zero }, new ParticleSystem.Particle { position = Vector3.right } }, 2);
        // The two particles sit at x 0 and x 1. Translating by (0, 2, 0) should move the second to
        // (1, 2, 0) after one step, with no particle added or lost.
        MoveParticles.Instance.Translate(sparks.gameObject, Vector3.up * 2f);
        Host.Step();
        // The buffer has room for three, so the returned count shows that exactly two exist.
        var moved = new ParticleSystem.Particle[3];
        Assert.Equal(2, sparks.GetParticles(moved));
        Assert.Equal(new Vector3(1f, 2f, 0f), moved[1].position);

        var camera = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" };
        // The assertions put the play range boundary for the default settings between 40 and 50
        // units from the dust at the origin. At 50 the system is paused after a step, and at 40 it
        // plays again.
        camera.transform.position = new Vector3(0f, 0f, 50f);
        var dust = new GameObject("Dust", typeof(ParticleSystem), typeof(PlayParticlesWithinRange)).GetComponent<ParticleSystem>();
        dust.Play(); // as the system's play-on-awake does
        Host.Step();
        Assert.True(dust.isPaused);
        camera.transform.position = new Vector3(0f, 0f, 40f);
        Host.Step();
        Assert.True(dust.isPlaying);
    }

    [Fact]
    public void OnTriggerAwake_StartsTriggerParticlesOnEnter_AndStopsAndClearsThemOnExit()
    {
        var scenes = SceneManager.Instance;
        scenes.SceneLibrary.Add(new SceneManager.SceneInfoExtended(SceneManager.Scenes.Main, 0, 0, "Main"));
        // SceneStart is a non-public field, so it is set by reflection. This gives the
        // SceneManager singleton a registered Main scene and a starting scene before the trigger
        // zone exists.
        typeof(SceneManager).GetField("SceneStart", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scenes, new SceneManager.SceneInfo(SceneManager.Scenes.Main, 0));
        var zone = new GameObject("Comet Zone", typeof(BoxCollider)).AddComponent<OnTriggerAwake>();
        zone.BoundingBox.size = Vector3.one * 4f;
        // With TriggerCondition set to OnExit, OnTriggerEvent fires only on leaving, while
        // TriggerParticles still starts on entering. Entering leaves triggered at 0, and leaving
        // raises it to 1.
        zone.TriggerCondition = OnTriggerAwake.TriggerConditions.OnExit;
        int triggered = 0;
        zone.OnTriggerEvent += () => triggered++;
        var tail = new GameObject("Tail", typeof(ParticleSystem)).AddComponent<TriggerParticles>();
        tail.StartTrigger = tail.StopTrigger = zone;
        var particles = tail.GetComponent<ParticleSystem>();
        // Three live particles are seeded so that the exit can be seen to clear them, not only to
        // stop playback.
        particles.SetParticles(new ParticleSystem.Particle[3], 3);
        var player = new GameObject("Player", typeof(BoxCollider)).transform;
        player.position = Vector3.right * 10f;
        // The player starts 10 units away, outside the 4-unit box, and this first step records it
        // as outside before it moves in.
        Host.Step(0.05f);

        player.position = Vector3.zero;
        Host.Step(0.05f);
        Assert.True(particles.isPlaying);
        Assert.Equal(0, triggered);
        player.position = Vector3.right * 10f;
        Host.Step(0.05f);
        Assert.False(particles.isPlaying);
        Assert.Equal(0, particles.particleCount);
        Assert.Equal(1, triggered);
    }
}
