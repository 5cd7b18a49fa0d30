/*
 * Covers BuildManager and UIBuildVersion, deep copies through Cloneable, and the text helpers of
 * DisplayManager and DeveloperConsole. Part and Settings give DeepCopyClone a nested object, an
 * array, a list and a dictionary to copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ScriptingLibrary;
using UnityEngine;
using Xunit;

public class LibraryBuildTests : EngineTest
{
    class Part : Cloneable<Part> { public int Value; }

    /// <summary>
    /// Holds a Part in each kind of container, so the deep copy can be checked at every level.
    /// </summary>
    class Settings : Cloneable<Settings>
    {
        public string Name;
        public Part Main;
        public Part[] Spares;
        public List<Part> Parts;
        public Dictionary<string, Part> Named;
    }

    [Fact]
    public void BuildManager_ReportsItsUpdaterDisabled_AndUIBuildVersionShowsIt()
    {
        var build = BuildManager.Instance;
        build.CheckForUpdate();
        Assert.Equal(BuildManager.UpdateStates.Disabled, build.UpdateStatus);
        // UIBuildVersion is added together with a UIFadeGroup. After a step it shows the update
        // status above the version line.
        var version = new GameObject("Version", typeof(UIFadeGroup), typeof(UIBuildVersion)).GetComponent<UIBuildVersion>();
        Host.Step();
        Assert.Equal("Update Status: Updater Disabled" + Environment.NewLine + "v  ()", version.VersionText.text);

        // A patch download that fails ends as a file error: nothing is written or run.
        var seen = new List<BuildManager.UpdateStates>();
        build.UpdateStatusEvent += seen.Add;
        // DoUpdate is private, so reflection starts it as a coroutine, with a download address
        // that cannot be reached.
        build.StartCoroutine((IEnumerator)typeof(BuildManager).GetMethod("DoUpdate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(build, new object[] { "no-host/patch.bin" }));
        // Steps until two states arrive, but gives up after ten seconds of wall time, so a stuck
        // download fails the assert instead of hanging.
        for (var until = DateTime.Now.AddSeconds(10); seen.Count < 2 && DateTime.Now < until; ) { Host.Step(); }
        Assert.Equal(new[] { BuildManager.UpdateStates.Downloading, BuildManager.UpdateStates.FileError }, seen);
    }

    [Fact]
    public void Cloneable_CopiesEveryLevel_LeavingTheSourceAlone_AndDisplayTextsFormatBytesShaderLevelAndEnumNames()
    {
        var parts = new List<Part> { new Part { Value = 3 } };
        var source = new Settings { Name = "Sun", Main = new Part { Value = 1 }, Spares = new[] { new Part { Value = 2 } }, Parts = parts, Named = new Dictionary<string, Part> { { "Moon", new Part { Value = 4 } } } };
        var copy = source.DeepCopyClone();
        Assert.Equal("Sun", copy.Name);
        Assert.Equal(new[] { 1, 2, 3 }, new[] { copy.Main.Value, copy.Spares[0].Value, copy.Parts[0].Value });
        Assert.NotSame(source.Main, copy.Main);
        Assert.NotSame(source.Spares[0], copy.Spares[0]);
        Assert.NotSame(source.Parts[0], copy.Parts[0]);
        // The source list still holds its original Part, so copying left it untouched.
        Assert.Same(parts[0], source.Parts[0]);
        Assert.Equal(4, copy.Named["Moon"].Value);
        Assert.NotSame(source.Named["Moon"], copy.Named["Moon"]);

        // 3072 is exactly 3 KB and is shown without decimals. 5767168 is 5.5 × 1048576, shown as
        // 5.50 MB. int.MaxValue is just under 2 × 1073741824 and rounds to 2.00 GB.
        Assert.Equal(new[] { "512 B", "3 KB", "5.50 MB", "2.00 GB" }, Array.ConvertAll(new[] { 512, 3072, 5767168, int.MaxValue }, DisplayManager.GetBytesFormatted));
        Assert.Equal("DX11.0", DisplayManager.GetShaderLevel());
        Host.SetShaderLevel(30);
        Assert.Equal("Shader Model 3.0", DisplayManager.GetShaderLevel());
        // With true, an acronym is split from the word after it; with false, it stays joined to
        // that word.
        Assert.Equal("HTTP Server Name", DeveloperConsole.AddSpacesToEnum("HTTPServerName", true));
        Assert.Equal("HTTPServer Name", DeveloperConsole.AddSpacesToEnum("HTTPServerName", false));
    }
}
