/*
 * Covers input and event plumbing: the Keys pair and MouseInputProcessor, the HandSwipeInfo stage
 * sequence, PositionInfo's time-windowed averages, and the EventPairWrapper family that turns
 * inspector listeners into runtime events. Time moves only through Host.Step, so the sampling
 * windows and swipe timings are deterministic. Listener counts its calls and records the sender
 * passed to its one-argument method. Said is a wrapper whose raiser takes one argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ScriptingLibrary;
using ScriptingLibrary.Events;
using UnityEngine;
using Xunit;
using Stages = ScriptingLibrary.HandSwipeInfo.SwipeStages;

public class LibraryInputEventTests : EngineTest
{
    public class Listener : MonoBehaviour
    {
        public int calls;
        public object sender;
        public void Heard() { calls++; }
        /// <summary>
        /// HeardFrom is private, yet the wrappers below still reach it by name from a persistent
        /// listener.
        /// </summary>
        void HeardFrom(object sender) { calls++; this.sender = sender; }
    }

    public class Said : EventPairWrapper<object> { }

    [Fact]
    public void Keys_ReadEitherKey_AndMouseInputProcessor_SendsScreenAndViewportPositions()
    {
        // Keys reads two codes. Holding only the second still counts as pressed and held, and
        // releasing it reads as released and no longer held.
        var keys = new Keys(KeyCode.F1, KeyCode.F2);
        Host.SetKey(KeyCode.F2, true);
        Host.Step();
        Assert.True(keys.isPressed && keys.isHeld);
        Host.SetKey(KeyCode.F2, false);
        Host.Step();
        Assert.True(keys.isReleased && !keys.isHeld);
        // A Keys built from KeyCode.None alone reports that it is not assigned.
        Assert.False(new Keys(KeyCode.None).isAssigned);

        Vector2 screen = Vector2.zero, viewport = Vector2.zero;
        MouseInputProcessor.Instance.MouseScreenPositionEvent += p => screen = p;
        MouseInputProcessor.Instance.MouseViewportPositionEvent += p => viewport = p;
        // The viewport value is the screen position divided by the host's 1280 by 720 screen: 960
        // / 1280 = 0.75 and 360 / 720 = 0.5.
        Host.SetMousePosition(new Vector3(960f, 360f, 0f));
        Host.Step();
        Assert.Equal(new Vector2(960f, 360f), screen);
        Assert.Equal(new Vector2(0.75f, 0.5f), viewport);
    }

    [Fact]
    public void HandSwipeInfo_StepsThroughItsSwipeStages_AndPositionInfo_AveragesItsRecentSamples()
    {
        var swipe = new HandSwipeInfo();
        var stages = new List<Stages>();
        // Each frame optionally feeds an x position, then asks the swipe for its stage. Exactly
        // one stage is recorded per call.
        Action<float?> frame = x =>
        {
            if (x.HasValue) { swipe.UpdatePosition(new Vector3(x.Value, 0f, 0f)); }
            swipe.UpdateSwipes((stage, position, direction) => stages.Add(stage));
        };
        // The sequence is five quarter-second frames at x 0, 1, 2, 3, 3, then a 1.5 s pause at x
        // 3, then 2 s with no position. These give None, two PreStarts, Start, Continue,
        // InadequateContinue once the hand stalls, and End once positions stop arriving.
        foreach (float x in new[] { 0f, 1f, 2f, 3f, 3f }) { Host.Step(0.25f); frame(x); }
        Host.Step(1.5f);
        frame(3f);
        Host.Step(2f);
        frame(null);
        Assert.Equal(new[] { Stages.None, Stages.PreStart, Stages.PreStart, Stages.Start, Stages.Continue, Stages.InadequateContinue, Stages.End }, stages);

        // The window is 0.15 s. Three samples taken 0.1 s apart leave only the last two, x 2 and x
        // 4, inside it, so the average is x 3.
        var info = new PositionInfo(0.15f);
        // CurrentPosition and the properties below have non-public setters, which are reached by
        // reflection in place of real hand input.
        var current = typeof(PositionInfo).GetProperty("CurrentPosition", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (float x in new[] { 0f, 2f, 4f }) { Host.Step(0.1f); current.SetValue(info, new Vector3(x, 1f, 0f)); }
        Assert.Equal(new Vector3(3f, 1f, 0f), info.AveragedPosition);
        typeof(PositionInfo).GetProperty("CurrentPositionTrue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(info, Vector3.one);
        typeof(PositionInfo).GetProperty("CurrentOpenness", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(info, 0.5f);
        typeof(PositionInfo).GetProperty("CurrentDepth", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(info, 1000);
        // Once every sample has expired, all four averages are zero.
        Host.Step(1f);
        Assert.Equal(new[] { Vector3.zero, Vector3.zero }, new[] { info.AveragedPosition, info.AveragedPositionTrue });
        Assert.Equal(0f, info.AveragedOpenness);
        Assert.Equal(0, info.AveragedDepth);
    }

    [Fact]
    public void EventPairWrappers_CopyInspectorListenersIntoTheRuntimeEvent_ThatOnlyTheirSetupRaises()
    {
        EventPairSample sample = null;
        // The text printed while the scene loads must show that EventPairSample raised its own
        // event and that its private test succeeded.
        string printed = Printed(() => Host.LoadScene(() =>
        {
            sample = new GameObject("Sample").AddComponent<EventPairSample>();
            sample.SampleEvent = new EventPairSample.SampleEventWrapper();
            Host.AddPersistentListener(sample.SampleEvent, sample, "PublicTest");
        }));
        Assert.Contains("Did this script raise the event? Yes", printed);
        Assert.Contains("Private test success", printed);

        var listener = new GameObject("Listener").AddComponent<Listener>();
        var plain = new EventPairWrapper();
        Host.AddPersistentListener(plain, listener, "Heard");
        // Listeners without a matching method or a target are not copied, and setup still returns the raiser.
        Host.AddPersistentListener(plain, listener, "HeardFrom");
        Host.AddPersistentListener(plain, null, "Heard");
        // Setup returns the raise delegate, which is then invoked after another handler is
        // attached to RuntimeEvent.
        var raise = plain.Setup(sample);
        plain.RuntimeEvent += listener.Heard;
        raise();
        Assert.Equal(1, listener.calls);
        // A second Setup on the same wrapper returns null, so the raiser is handed out only once.
        Assert.Null(plain.Setup(sample));

        var broadcaster = new EventPairBroadcasterWrapper();
        Host.AddPersistentListener(broadcaster, listener, "HeardFrom");
        Host.AddPersistentListener(broadcaster, listener, "Heard");
        // The broadcaster's raiser takes no argument, yet HeardFrom receives the object that was
        // passed to Setup as its sender.
        broadcaster.Setup(sample)();
        Assert.Equal(2, listener.calls);
        Assert.Same(sample, listener.sender);

        var said = new Said();
        Host.AddPersistentListener(said, listener, "Heard");
        Host.AddPersistentListener(said, listener, "HeardFrom");
        // Said's raiser takes its argument at call time, so HeardFrom receives plain rather than
        // the object given to Setup.
        said.Setup(sample)(plain);
        Assert.Same(plain, listener.sender);
    }
}
