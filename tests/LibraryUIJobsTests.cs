/*
 * Tests UI components that animate rects, outlines, sprites and placement. This covers
 * UIScreenBorder with its UIRectPercent bars, UIOutlinePulse, UISpriteAnimator and UISpriteSetter,
 * UIBuildVersion, the hierarchy and viewport helpers of UIBase, and HoverSelector. Bar and
 * Animator build configured components, and Animator does so inside Host.LoadScene so that each
 * component starts up as part of a scene load. Timings are checked by stepping the host clock and
 * asserting values partway through and after each animation.
 */
using System.Collections.Generic;
using System.Linq;
using ScriptingLibrary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LibraryUIJobsTests : EngineTest
{
    /// <summary>A bar whose setup takes its full size from its rect along its axis.</summary>
    static UIRectPercent Bar(string name, RectTransform.Axis axis, Vector2 size, Transform parent)
    {
        var bar = new GameObject(name, typeof(RectTransform)).AddComponent<UIRectPercent>();
        bar.transform.SetParent(parent, false);
        bar.TransformAxis = axis;
        // This size becomes the bar's full size along its axis. The border test expects it
        // collapsed to zero along that axis after setup.
        bar.rectTransform.sizeDelta = size;
        return bar;
    }

    static UISpriteAnimator Animator(WrapMode mode, Sprite[] sprites, bool startPlaying = false)
    {
        UISpriteAnimator animator = null;
        Host.LoadScene(() =>
        {
            animator = new GameObject(mode.ToString(), typeof(Image)).AddComponent<UISpriteAnimator>();
            animator.Sprites.AddRange(sprites);
            animator.PostWrapMode = mode;
            // With no wait at either end, each 0.04 s step advances frames directly.
            animator.WaitOnStart = animator.WaitOnEnd = 0f;
            // StartPlaying is private and decides whether the animator plays without being told
            // to.
            LibraryJobs1Tests.Serialized(animator, "StartPlaying", startPlaying);
        });
        return animator;
    }

    [Fact]
    public void UIScreenBorder_EntersByGrowingItsRectPercentsWhileFadingIn_AndExitsByShrinkingThemThenHiding()
    {
        UIScreenBorder border = null;
        Host.LoadScene(() =>
        {
            border = new GameObject("Border", typeof(RectTransform), typeof(UIFadeGroup)).AddComponent<UIScreenBorder>();
            border.fadeGroup.FadeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            border.WidthRectPercent = Bar("Top", RectTransform.Axis.Horizontal, new Vector2(300f, 100f), border.transform);
            border.HeightRectPercent = Bar("Side", RectTransform.Axis.Vertical, new Vector2(100f, 200f), border.transform);
            border.EnterStyle = UIScreenBorder.BorderStyles.Both;
            border.ExitStyle = UIScreenBorder.BorderStyles.AnimateRect;
        });
        var top = border.WidthRectPercent.rectTransform;
        var side = border.HeightRectPercent.rectTransform;
        // After the load, the bars are collapsed along their axes and the canvas group is
        // invisible.
        Assert.True(top.sizeDelta.x == 0f && side.sizeDelta.y == 0f && border.canvasGroup.alpha == 0f);

        // Entering with Both grows the bars and fades in. Half a second in, the top bar is between
        // a third and two thirds of 300 and the fade state is already On; after 1.1 s both bars
        // have their full sizes.
        border.BorderEnter();
        Host.Run(0.5f);
        Assert.InRange(top.sizeDelta.x, 100f, 200f);
        Assert.Equal(UIFadeGroup.FadeStates.On, border.fadeGroup.FadeState);
        Host.Run(0.6f);
        Assert.True(top.sizeDelta.x == 300f && side.sizeDelta.Equals(new Vector2(100f, 200f)));

        // ExitStyle AnimateRect shrinks the bars first, staying active midway, and then hides the
        // object with alpha 0.
        border.BorderExit();
        Host.Run(0.5f);
        Assert.True(border.gameObject.activeSelf && top.sizeDelta.x > 0f);
        Host.Run(0.6f);
        Assert.True(top.sizeDelta.x == 0f && border.canvasGroup.alpha == 0f && !border.gameObject.activeSelf);

        // Enabled and entered again, the border returns fully shown.
        border.gameObject.SetActive(true);
        border.BorderEnter();
        Host.Run(1.1f);
        Assert.True(border.gameObject.activeSelf && border.canvasGroup.alpha == 1f && top.sizeDelta.x == 300f);
        // Set to zero by hand, the bars grow again along their curve.
        border.Percent = 0f;
        border.BorderEnter();
        Host.Run(0.5f);
        Assert.InRange(top.sizeDelta.x, 100f, 200f);
    }

    [Fact]
    public void UIOutlinePulse_FadesItsOutlineIn_PulsesItAlongItsCurves_AndFadesItOut()
    {
        var pulse = new GameObject("Glow", typeof(RectTransform)).AddComponent<UIOutlinePulse>();
        // The outline starts with a fully transparent effect colour.
        var outline = pulse.Outliner;
        Assert.Equal(0f, outline.effectColor.a);

        // Turning the pulse on takes alpha to about 0.5 in half a second and to 1 by 2 s. At 2 s
        // the distances match DistanceXCurve and DistanceYCurve evaluated at 1.
        pulse.SetPulse(true);
        Host.Run(0.5f);
        Assert.Equal(0.5f, outline.effectColor.a, 1);
        Host.Run(1.5f);
        Assert.Equal(1f, outline.effectColor.a);
        Assert.Equal(pulse.DistanceXCurve.Evaluate(1f), outline.effectDistance.x, 1);
        Assert.Equal(pulse.DistanceYCurve.Evaluate(1f), outline.effectDistance.y, 1);

        // Turning it off fades alpha to 0 within 1.1 s and leaves the distance at (1, -1).
        pulse.SetPulse(false);
        Host.Run(1.1f);
        Assert.Equal(0f, outline.effectColor.a);
        Assert.Equal(new Vector2(1f, -1f), outline.effectDistance);
    }

    [Fact]
    public void UISpriteAnimator_LoopsPingPongsOrPlaysOnce_AndUISpriteSetterShowsTheSpriteForItsPercent()
    {
        var sprites = new[] { "a", "b", "c" }.Select(name => { var s = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero); s.name = name; return s; }).ToArray();
        // There is one animator per wrap mode over sprites a, b, c, each built in its own scene
        // load.
        var animators = new[] { WrapMode.Loop, WrapMode.PingPong, WrapMode.Once }.Select(mode => Animator(mode, sprites)).ToArray();
        var shown = new string[3];
        for (int frame = 0; frame < 5; frame++)
        {
            // Switching play on already shows b, and each 0.04 s step advances one sprite. Loop
            // gives bcabc, PingPong turns at the end to give bcbab, and Once stops on c with
            // isPlaying false.
            if (frame == 0) { foreach (var animator in animators) { animator.isPlaying = true; } }
            else { Host.Step(0.04f); }
            for (int i = 0; i < 3; i++) { shown[i] += animators[i].image.sprite.name; }
        }
        Assert.Equal(new[] { "bcabc", "bcbab", "bcccc" }, shown);
        Assert.True(animators[0].isPlaying && !animators[2].isPlaying);
        // Reset on the way back, a ping-pong plays forward again; played from its last frame, a once plays from the first.
        Host.Step(0.04f);
        animators[1].ResetState();
        LibraryJobs1Tests.Serialized(animators[2], "Frame", 2);
        animators[1].isPlaying = animators[2].isPlaying = true;
        Assert.Equal("ba", animators[1].image.sprite.name + animators[2].image.sprite.name);
        // One that starts playing on its own reads so, plays on after a reset, and stops when told.
        var started = Animator(WrapMode.Loop, sprites, true);
        Assert.True(started.isPlaying);
        started.ResetState();
        Host.Step(0.04f);
        Assert.True(started.isPlaying && started.image.sprite.name == "c");
        // Immediately stops on the current sprite, so a further step leaves it unchanged.
        started.StopStyle = UISpriteAnimator.StopStyles.Immediately;
        started.isPlaying = false;
        string stopped = started.image.sprite.name;
        Host.Step(0.04f);
        Assert.Equal(stopped, started.image.sprite.name);

        var setter = new GameObject("Meter", typeof(Image)).AddComponent<UISpriteSetter>();
        setter.Sprites.AddRange(sprites);
        // A Percent of 0.8 over three sprites selects the last one, c.
        setter.Percent = 0.8f;
        Assert.Equal("c", setter.image.sprite.name);
    }

    [Fact]
    public void UIBuildVersion_ShowsTheUpdaterStatusAndVersion_OnAForcedOnScene()
    {
        UIBuildVersion version = null;
        SceneManager scenes = null;
        Host.LoadScene(() =>
        {
            scenes = new GameObject("Managers").AddComponent<SceneManager>();
            scenes.SceneLibrary.Add(new SceneManager.SceneInfoExtended(SceneManager.Scenes.Main, 0, 0, "Main", "Room"));
            // The starting scene is Main 0, which the version display lists in ForcedOn, so after
            // 0.6 s it is faded On and shows the updater-disabled text.
            LibraryJobs1Tests.Serialized(scenes, "SceneStart", new SceneManager.SceneInfo(SceneManager.Scenes.Main, 0));
            version = new GameObject("Version", typeof(Text), typeof(UIFadeGroup)).AddComponent<UIBuildVersion>();
            version.fadeGroup.FadeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            version.ForcedOn.Add(new SceneManager.SceneInfo(SceneManager.Scenes.Main, 0));
        });
        Host.Run(0.6f);
        Assert.Equal("Update Status: Updater Disabled" + System.Environment.NewLine + "v  ()", version.VersionText.text);
        Assert.Equal(UIFadeGroup.FadeStates.On, version.fadeGroup.FadeState);
        // Disabled and enabled again, it still hides on a scene that is not forced on.
        version.gameObject.SetActive(false);
        version.gameObject.SetActive(true);
        Host.RegisterScene(2, () => { });
        scenes.SceneLibrary.Add(new SceneManager.SceneInfoExtended(SceneManager.Scenes.Unknown, 0, 2, "Menu", "Menu"));
        // After the additive load of Menu, which is not in ForcedOn, the display fades Off.
        scenes.LoadSceneAdditiveAsync(SceneManager.Scenes.Unknown, 0, null, () => scenes.isAllowingSceneTransition = true, null, false);
        Host.Run(0.6f);
        Assert.Equal(UIFadeGroup.FadeStates.Off, version.fadeGroup.FadeState);
    }

    [Fact]
    public void Hierarchy_MovesAnElementAmongItsSiblings_AndUIBaseReadsAndPlacesItInTheViewport()
    {
        // The canvas is 1280 by 720 and centred at (640, 360).
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1280f, 720f);
        canvas.transform.position = new Vector3(640f, 360f, 0f);
        var items = new[] { "A", "B", "C" }.Select(name => new GameObject(name, typeof(RectTransform), typeof(CanvasGroup), typeof(Button)).AddComponent<UIBase>()).ToArray();
        foreach (var item in items) { item.transform.SetParent(canvas.transform, false); }
        var first = items[0].hierarchy;
        // With three siblings the highest order is 2. A call without an argument moves A to 1, and
        // asking for 5 gives 2, which leaves the order B, C, A.
        Assert.Equal(2, first.HierarchyOrderMax);
        Assert.Equal(1, first.HierarchyOrderChange());
        Assert.Equal(2, first.HierarchyOrderChange(5));
        Assert.Equal("BCA", string.Concat(canvas.transform.Cast<Transform>().Select(t => t.name)));

        var badge = items[1];
        badge.rectTransform.sizeDelta = new Vector2(128f, 72f);
        // The badge is 128 by 72 at the canvas centre. Its top-right corner lies 64 by 36 from the
        // centre, which is 0.05 of the canvas each way, so it reads 0.55.
        Assert.Equal(new Vector2(0.5f, 0.5f), badge.GetViewportPosition(UIBase.UIPoints.Center));
        Assert.Equal(new Vector2(0.55f, 0.55f), badge.GetViewportPosition(UIBase.UIPoints.CornerTopRight));
        // The y value of 1.5 ends at the top edge, so the anchored position is (0.25 × 1280, 720)
        // = (320, 720).
        badge.SetPositionByViewport(new Vector2(0.25f, 1.5f));
        Assert.Equal(new Vector2(320f, 720f), badge.rectTransform.anchoredPosition);
        // SetInteractable(false) turns off the canvas group's interaction and raycast blocking and
        // the button's interactable flag.
        badge.SetInteractable(false);
        Assert.False(badge.canvasGroup.interactable || badge.canvasGroup.blocksRaycasts || badge.button.interactable);
    }

    [Fact]
    public void HoverSelector_ReceiveHoverReachesItsOwnOnPointerEnter_FillsItsRing_AndSelectsOnceFull()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var ring = new GameObject("Ring").AddComponent<Image>();
        HoverSelector planet = null;
        Host.LoadScene(() =>
        {
            planet = new GameObject("Planet", typeof(BoxCollider), typeof(MeshRenderer)).AddComponent<HoverSelector>();
            planet.PercentDisplayerUI = ring;
        });
        var selected = new List<HoverSelector.SelectionEvents>();
        planet.OnSelectEvent += selection => selected.Add(selection);

        // ReceiveHover(true) begins the hover through the selector's own pointer-enter handling.
        // The ring is half full after 0.5 s, and once it is full a single Click selection fires
        // and the selector locks.
        planet.ReceiveHover(true, default);
        Host.Run(0.5f);
        Assert.Equal(0.5f, ring.fillAmount, 2);
        Assert.Empty(selected);
        Host.Run(0.6f);
        Assert.Equal(1f, ring.fillAmount, 4);
        Assert.Equal(new[] { HoverSelector.SelectionEvents.Click }, selected);
        Assert.True(planet.isLocked);
    }
}
