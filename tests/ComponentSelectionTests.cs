using System.Collections.Generic;
using System.Reflection;
using ScriptingLibrary;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ComponentSelectionTests : EngineTest
{
    /// <summary>
    /// Records each pointer callback in order, so that one Assert.Equal can compare the whole
    /// sequence.
    /// </summary>
    class Receiver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public readonly List<string> heard = new List<string>();
        public void OnPointerEnter(PointerEventData data) { heard.Add("enter"); }
        public void OnPointerExit(PointerEventData data) { heard.Add("exit"); }
        public void OnPointerClick(PointerEventData data) { heard.Add("click"); }
    }

    /// <summary>
    /// Finds only non-public instance fields visible on the runtime type. A base class's private
    /// field or a misspelt name gives null from GetField, and SetValue then throws, failing the
    /// test.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Set by Planet; the tests turn it to move the gaze off the planet and back.
    /// </summary>
    Transform head;

    /// <summary>The Cardboard rig (a controller, the head at the origin looking along z, one eye's camera) and a selectable planet 5 ahead.</summary>
    T Planet<T>() where T : SelectableObject
    {
        new GameObject("Cardboard", typeof(CardboardController), typeof(ClickSelectionManager));
        head = new GameObject("Head", typeof(CardboardHead)).transform;
        new GameObject("Left Eye", typeof(Camera), typeof(CardboardEye)).transform.SetParent(head, false);
        var planet = new GameObject("Planet", typeof(BoxCollider)).AddComponent<T>();
        planet.transform.position = new Vector3(0f, 0f, 5f);
        planet.ChecksFor = (SelectableObject.CheckTypes)31;
        return planet;
    }

    /// <summary>
    /// A null phase calls SetTouches with no touch; either way, one Host.Step follows.
    /// </summary>
    static void Frame(TouchPhase? touch)
    {
        if (touch.HasValue) { Host.SetTouches(new Touch { phase = touch.Value }); } else { Host.SetTouches(); }
        Host.Step();
    }

    [Fact]
    public void ClickSelectionManager_GazeAndTouchReachTheSelectable_AndClickUIRedirectObject_PassesThemToItsReceiver()
    {
        var planet = Planet<ClickUIRedirectObject>();
        var receiver = new GameObject("Info Button").AddComponent<Receiver>();
        Set(planet, "_Receiver", receiver.gameObject);
        var presses = new List<PressStates>();
        planet.OnPressEvent += state => presses.Add(state);
        // Gaze alone, then a touch that begins, stays and ends, which the assert below expects as
        // Press, Hold and Release.
        foreach (var touch in new TouchPhase?[] { null, TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended }) { Frame(touch); }
        Assert.True(planet.isVisible && planet.isHovered);
        // The planet sits at z 5 and the head at the origin.
        Assert.Equal(5f, planet.Distance);
        // A 90 degree yaw turns the view along x, at right angles to the planet, hence the
        // ViewAngle of 90.
        head.rotation = Quaternion.Euler(0f, 90f, 0f);
        Frame(null);
        Frame(null);
        Assert.False(planet.isVisible || planet.isHovered);
        Assert.Equal(90f, planet.ViewAngle, 3);
        Assert.Equal(new[] { PressStates.Press, PressStates.Hold, PressStates.Release }, presses);
        // Hover is sent on every frame the gaze stays, and the press as a click.
        Assert.Equal(new[] { "enter", "enter", "click", "enter", "enter", "exit" }, receiver.heard);
        // Deactivated and activated again, the planet is still checked for visibility.
        planet.gameObject.SetActive(false);
        planet.gameObject.SetActive(true);
        head.rotation = Quaternion.identity;
        Frame(null);
        Frame(null);
        Assert.True(planet.isVisible);
    }

    [Fact]
    public void AnimationController_PlaysItsPlayersForwardWhenEveryCheckHolds_AndBackOnItsReverseCheck()
    {
        var planet = Planet<SelectableObject>();
        var panel = new GameObject("Planet Panel", typeof(Animation));
        var clip = new AnimationClip { name = "Open" };
        panel.GetComponent<Animation>().clip = clip;
        var animation = panel.AddComponent<AnimationPlayer>();
        animation.Clip = clip;
        var fade = panel.AddComponent<UIFadeGroupPlayer>();
        fade.FadeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        var bar = new GameObject("Bar", typeof(RectTransform)).GetComponent<RectTransform>();
        bar.sizeDelta = new Vector2(300f, 20f);
        var rect = bar.gameObject.AddComponent<UIRectPercentPlayer>();
        panel.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Outlined"));
        var outline = panel.AddComponent<OutlinePlayer>();
        var played = new List<bool>();
        animation.OnPlayedEvent += played.Add;
        Host.LoadScene(() =>
        {
            var controller = new GameObject("Controller").AddComponent<AnimationController>();
            Set(controller, "_CheckController", planet);
            Set(controller, "PlayControllers", new List<MonoBehaviour> { animation, fade, rect, outline });
            // At distance 5 and angle 0, the bounds of 10 and 15 hold, so the press or hold
            // decides the forward play; after the head turns 90 degrees, the angle check fails.
            var forward = new AnimationController.CheckInfo { VisibilityRequirement = new VisibilityCheck(true), HoverRequirement = new HoverCheck(true), PressRequirement = new PressCheck(PressStates.Press | PressStates.Hold), DistanceRequirement = new DistanceCheck(10f, CompareOperators.LessThan), AngleRequirement = new AngleCheck(15f, CompareOperators.LessThan) };
            Set(forward, "_ChecksActive", (SelectableObject.CheckTypes)31);
            // Only hover is active here, so losing the gaze alone plays the players back.
            var back = new AnimationController.CheckInfo { HoverRequirement = new HoverCheck(false) };
            Set(back, "_ChecksActive", SelectableObject.CheckTypes.Hover);
            controller.PlayChecks = new List<AnimationController.CheckInfo> { forward };
            controller.ReverseChecks = new List<AnimationController.CheckInfo> { back };
        });

        Frame(null);
        Assert.Equal(new[] { false }, played);
        Frame(TouchPhase.Began);
        // FadeCurve eases from 0 at time 0 to 1 at time 1; the asserts below expect its end value
        // after this second.
        Host.Run(1f);
        Assert.Equal(new[] { false, true }, played);
        Assert.Equal(1f, fade.canvasGroup.alpha);
        // The bar reaches the 300 it was given, and it shrinks to 0 wide when played back.
        Assert.Equal(300f, bar.sizeDelta.x);
        Assert.Equal(outline.OutlineValueFull, outline.renderer.material.GetFloat("_Outline"));
        Frame(TouchPhase.Ended);
        head.rotation = Quaternion.Euler(0f, 90f, 0f);
        Host.Run(1f);
        Assert.Equal(new[] { false, true, false }, played);
        Assert.Equal(0f, fade.canvasGroup.alpha);
        Assert.Equal(0f, bar.sizeDelta.x);
        Assert.Equal(0f, outline.renderer.material.GetFloat("_Outline"));
    }
}
