/*
 * Checks library extension helpers against known values: curve inversion by round trip, combined
 * PlayChanges flags read as a nullable bool, and FloatComparator with combined operator flags.
 */
using ScriptingLibrary;
using UnityEngine;
using Xunit;

public class LibraryRuleTests : EngineTest
{
    [Fact]
    public void Extensions_InvertCurvesAndReadCombinedFlags()
    {
        // PauseManager's fast-forward curve and UIRectPercent's movement curve, found again from their values.
        var fastForward = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1f), new Keyframe(0.6f, 3));
        // Sample times fall on both curve segments, and each must survive Evaluate then
        // ReverseEvaluate to three decimals.
        foreach (float time in new[] { 0.05f, 0.3f, 0.55f })
        {
            Assert.Equal(time, fastForward.ReverseEvaluate(fastForward.Evaluate(time), 6), 3);
        }
        Assert.Equal(0.5f, AnimationCurve.EaseInOut(0, 0, 1, 1).GetTimeFromValue(0.5f, 8), 4);

        // With true the Forward flag decides (false); with false the Backward flag decides (true).
        Assert.False((PlayChanges.ForwardFalse | PlayChanges.BackwardTrue).ToNullableBool(true));
        Assert.True((PlayChanges.ForwardFalse | PlayChanges.BackwardTrue).ToNullableBool(false));
        var comparator = new FloatComparator();
        Assert.True(comparator.Compare(1f, CompareOperators.LessThan | CompareOperators.Equal, 1f));
        Assert.False(comparator.Compare(2f, CompareOperators.LessThan | CompareOperators.Equal, 1f));
        // With no operator flags the result is false, even for equal values.
        Assert.False(comparator.Compare(1f, 0, 1f));
    }
}
