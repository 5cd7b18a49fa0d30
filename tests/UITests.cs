/*
 * Runs a UIFadeGroup through Host.Run and checks that its CanvasGroup alpha follows FadeCurve,
 * with the callback firing only at the end.
 */
using ScriptingLibrary;
using UnityEngine;
using Xunit;

public class UITests : EngineTest
{
    [Fact]
    public void UIFadeGroup_FadesItsCanvasGroupAlongFadeCurve_AndCallsBackWithSuccess()
    {
        var fade = new GameObject("Panel").AddComponent<UIFadeGroup>();
        fade.FadeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        var group = fade.GetComponent<CanvasGroup>();
        Assert.Equal(0f, group.alpha);

        bool? success = null;
        fade.SetVisible(true, false, ok => success = ok);
        Host.Run(0.2f);
        // At 0.2 s alpha matches the curve at 0.4, so the fade covers the curve in 0.5 s, and 0.55
        // s in total completes it.
        Assert.Equal(fade.FadeCurve.Evaluate(0.4f), group.alpha, 3);
        Assert.Equal(UIFadeGroup.FadeStates.FadingIn, fade.FadeState);
        Assert.Null(success);

        Host.Run(0.35f);
        Assert.Equal(1f, group.alpha);
        Assert.True(success);
    }
}
