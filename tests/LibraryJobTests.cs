/*
 * Covers a protobuf save and load through SerializeToFile, KeysExtended's key events,
 * PauseManager's eased time scale and lock, and SelectableObject's hover state. KeysExtended is
 * updated by hand after each engine step, so its events follow the key states set through the
 * host.
 */
using System.Collections.Generic;
using System.IO;
using ScriptingLibrary;
using ScriptingLibrary.IO;
using UnityEngine;
using Xunit;

public class LibraryJobTests : EngineTest
{
    [Fact]
    public void SerializeToFile_SavesAndLoadsBackThroughProtobuf()
    {
        // An Absolute location with no nesting puts point.dat straight into Folder/Saves.
        var file = new SerializeToFile<Vector3ProtoBuf>(new SerializeToFileInfo("point.dat", Path.Combine(Folder, "Saves"), DirectoryLocations.Absolute, 0));
        file.Save(new Vector3ProtoBuf(new Vector3(1f, 2f, 3f)));
        Vector3ProtoBuf loaded;
        Assert.True(file.Load(out loaded));
        Assert.Equal(new Vector3(1f, 2f, 3f), loaded.ToVector3());
    }

    [Fact]
    public void KeysExtended_RaisesPressDoublePressHoldAndRelease_WithItsModifiersHeld()
    {
        var keys = new KeysExtended(KeyCode.A, KeysExtended.Modifiers.Shift | KeysExtended.Modifiers.Control);
        var seen = new List<string>();
        keys.Press += count => seen.Add("Press" + count);
        keys.DoublePress += () => seen.Add("DoublePress");
        keys.Hold += duration => seen.Add("Hold");
        keys.Release += () => seen.Add("Release");
        // Each frame sets one key, steps the engine, then updates the keys by hand. Keys not set
        // keep their state.
        System.Action<KeyCode, bool> frame = (key, held) => { Host.SetKey(key, held); Host.Step(); keys.Update(); };

        frame(KeyCode.LeftShift, true);
        frame(KeyCode.A, true);
        // A is down with only Shift held; Control is missing, so nothing is raised.
        Assert.Empty(seen);
        frame(KeyCode.RightControl, true);
        frame(KeyCode.RightControl, true);
        frame(KeyCode.A, false);
        frame(KeyCode.A, true);
        // Each frame with A, Shift and Control all held raises Hold. The frame in which Control
        // completes the combo also raises Press1, even though A was already down. Lifting A raises
        // Release, and pressing it again soon after raises Press2 and then DoublePress.
        Assert.Equal(new[] { "Hold", "Press1", "Hold", "Release", "Hold", "Press2", "DoublePress" }, seen);
    }

    [Fact]
    public void PauseManager_EasesTimeScaleToZeroWhenPaused_AndBackToOneWhenResumed()
    {
        var pause = Singleton<PauseManager>.Instance;
        pause.isPaused = true;
        Host.Step();
        // One step into a pause the scale has only begun to fall; another 0.5 s brings it to 0.
        Assert.InRange(Time.timeScale, 0.9f, 0.999f);
        Host.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);

        pause.isPaused = false;
        Host.Run(0.25f);
        float halfway = Time.timeScale;
        // Resuming for 0.25 s leaves the scale partway back up.
        Assert.InRange(halfway, 0.1f, 0.9f);
        // Pausing halfway carries on down the pause curve from the same scale.
        pause.isPaused = true;
        Host.Step();
        Assert.InRange(Time.timeScale, halfway - 0.2f, halfway);
        pause.isPaused = false;
        Host.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);

        // Locking, as an excluded scene loads, clears the pause before it blocks changes.
        pause.isPaused = true;
        Host.Run(0.5f);
        // Locking while paused clears isPaused, and after 0.5 s time runs at 1 again.
        pause.isLocked = true;
        Host.Run(0.5f);
        Assert.False(pause.isPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SelectableObject_RemovingHoverFromChecksFor_ClearsTheHoverState()
    {
        var selectable = new GameObject("Planet", typeof(BoxCollider)).AddComponent<SelectableObject>();
        selectable.ChecksFor = SelectableObject.CheckTypes.Hover | SelectableObject.CheckTypes.Press;
        // Hover is set before the handler is added, so told records only the change made through
        // ChecksFor.
        selectable.ReceiveHover(true, null);
        bool? told = null;
        selectable.OnHoverEvent += isHovered => told = isHovered;

        selectable.ChecksFor = SelectableObject.CheckTypes.Press;
        Assert.False(selectable.isHovered);
        Assert.False(told.Value);
    }
}
