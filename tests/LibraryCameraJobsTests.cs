/*
 * Checks CameraManager's fades and vignetting presets, SlideCamera's screen offset,
 * RenderTextureGenerator's live and one-off renders, and RenderSettingsManager's timed blend
 * toward the next scene's settings. Objects that must exist as the scene starts are built in
 * Host.LoadScene. Each test then advances engine time with Host.Run or Host.Step and reads the
 * resulting state. RenderSettingsManager is reached through Singleton after a scene built by
 * LibraryJobs1Tests loads.
 */
using ScriptingLibrary;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class LibraryCameraJobsTests : EngineTest
{
    [Fact]
    public void CameraManager_FadesItsScreenFaderToAndFromBlack_AndVignettingSettingsScaleAPresetOntoAnEffect()
    {
        CameraManager cameras = null;
        MeshRenderer fader = null;
        Host.LoadScene(() =>
        {
            cameras = new GameObject("Cameras").AddComponent<CameraManager>();
            fader = new GameObject("Fader").AddComponent<MeshRenderer>();
            fader.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
            // The fader starts disabled, and the fade must turn it on, as the first assert checks.
            fader.enabled = false;
            cameras.ScreenFader = fader;
        });
        int done = 0;
        // done counts callbacks, so its value confirms that each fade calls back exactly once.
        cameras.FadeToBlack(() => done++, 1f);
        Host.Run(0.5f);
        Assert.True(fader.enabled);
        // Halfway through a 1 s fade the alpha is about 0.5. By 1.1 s it is 1 and the callback has
        // run.
        Assert.Equal(0.5f, fader.material.color.a, 1);
        Host.Run(0.6f);
        Assert.Equal(1, done);
        Assert.Equal(1f, fader.material.color.a, 4);
        cameras.FadeFromBlack(() => done++, 1f);
        Host.Run(1.1f);
        Assert.Equal(2, done);
        Assert.Equal(0f, fader.material.color.a, 4);
        // Without a screen fader the fade still runs and calls back.
        cameras.ScreenFader = null;
        cameras.FadeToBlack(() => done++, 0.5f);
        Host.Run(0.6f);
        Assert.Equal(3, done);

        var preset = new GameObject("Preset").AddComponent<VignetteAndChromaticAberration>();
        preset.intensity = 0.4f;
        preset.blur = 1f;
        preset.chromaticAberration = 2f;
        var effect = cameras.gameObject.AddComponent<VignetteAndChromaticAberration>();
        effect.chromaticAberration = 5f;
        // With these flags and a factor of 0.5, intensity 0.4 becomes 0.2 and blur 1 becomes 0.5.
        // chromaticAberration keeps the effect's own 5 rather than taking the preset's 2.
        new CameraManager.VignettingSettings(preset).SetVignettingSettings(effect, 0.5f, true, false);
        Assert.Equal(new[] { 0.2f, 0.5f, 5f }, new[] { effect.intensity, effect.blur, effect.chromaticAberration });
    }

    [Fact]
    public void SlideCamera_SlidesThePictureByItsOffsetBeforeEachRender()
    {
        var slide = new GameObject("Camera", typeof(Camera)).AddComponent<SlideCamera>();
        var camera = slide.GetComponent<Camera>();
        var ahead = new Vector3(0f, 0f, 10f);
        // Without an offset, a point straight ahead lands at the screen centre, (640, 360).
        Assert.Equal(new Vector2(640f, 360f), (Vector2)camera.WorldToScreenPoint(ahead));
        slide.offset = new Vector2(0.25f, -0.5f);
        // An offset of (0.25, -0.5) moves the picture against the offset by screen fractions: x is
        // 640 − 0.25 × 1280 = 320 and y is 360 + 0.5 × 720 = 720.
        Host.Step();
        var moved = camera.WorldToScreenPoint(ahead);
        Assert.Equal(320f, moved.x, 2);
        Assert.Equal(720f, moved.y, 2);
    }

    [Fact]
    public void RenderTextureGenerator_RendersIntoItsTextureForAMaterialRenderTexture_AndHandsOutAOneOffRender()
    {
        RenderTextureGenerator generator = null;
        MeshRenderer monitor = null;
        Host.LoadScene(() =>
        {
            generator = new GameObject("Security Camera", typeof(Camera)).AddComponent<RenderTextureGenerator>();
            generator.RenderResolution = new RenderTextureGenerator.IntVector2(64, 32);
            monitor = new GameObject("Monitor").AddComponent<MeshRenderer>();
            monitor.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            LibraryJobs1Tests.Serialized(monitor.gameObject.AddComponent<MaterialRenderTexture>(), "RenderTextureCreator", generator);
        });
        var camera = generator.GetComponent<Camera>();
        // After a step the camera is disabled and targets a 64 x 32 texture, and the same texture
        // sits on the monitor's material.
        Host.Step();
        var texture = camera.targetTexture;
        Assert.True(!camera.enabled && texture.width == 64 && texture.height == 32);
        Assert.Same(texture, monitor.material.mainTexture);

        Texture2D snapshot = null, queued = null;
        // A 16 x 8 one-off render is requested. After one step, an 8 x 4 request arrives while the
        // first is still being served.
        generator.GetOneoffRender(rendered => snapshot = rendered, 16, 8);
        Host.Step();
        // A request made while the first is being served is served too.
        generator.GetOneoffRender(rendered => queued = rendered, 8, 4);
        Host.Run(0.1f);
        Assert.True(snapshot.width == 16 && snapshot.height == 8 && queued.width == 8);
        // Once both one-off renders are done, the camera targets its original texture again.
        Assert.Same(texture, camera.targetTexture);
    }

    [Fact]
    public void RenderSettingsManager_BlendsToTheNextScenesSettings_AndSwitchesWhatCannotBlend()
    {
        Host.LoadScene(() => LibraryJobs1Tests.Managers(go => { }, LibraryJobs1Tests.Room));
        var manager = Singleton<RenderSettingsManager>.Instance;
        // Scene 1 asks for fog on, a fog density of 0.05 and blue ambient light, reached over one
        // second.
        manager.RenderSettingsList.Add(new RenderSettingsManager.RenderSettingsInfo
        {
            SceneIndex = 1, TransitionTime = 1f, isFog = true, fog = true, isFogDensity = true, fogDensity = 0.05f,
            isAmbientLight = true, ambientLight = Color.blue, fogColor = Color.red
        });
        bool done = false;
        // fog is a bool, so it switches on during the call itself. Density and ambient light blend
        // over the second, reaching 0.03 and a blue of 0.6 at the halfway point.
        manager.RenderSettingsTransitionNextScene(null, () => done = true);
        Assert.True(RenderSettings.fog);
        Host.Run(0.5f);
        Assert.Equal(0.03f, RenderSettings.fogDensity, 2);
        Assert.Equal(0.6f, RenderSettings.ambientLight.b, 1);
        Host.Run(0.6f);
        // After 1.1 s the blend ends exactly on the target values and the callback has run.
        Assert.True(done && RenderSettings.fogDensity == 0.05f && RenderSettings.ambientLight == Color.blue);
        Assert.Equal(0.5f, RenderSettings.fogColor.r);
    }
}
