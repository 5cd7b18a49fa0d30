/*
 * Exercises CoroutineManager, AutoDestroy and FollowObject by stepping the engine and checking
 * frame counts, elapsed time and positions. CoroutineManager is reached through its static
 * Instance and its static coroutine helpers, and CountFrames is the coroutine it runs.
 */
using System.Collections;
using ScriptingLibrary;
using UnityEngine;
using Xunit;

public class LibraryBehaviourTests : EngineTest
{
    /// <summary>
    /// Sits beside a second CoroutineManager, so the test can see the OnIsDuplicate message sent to
    /// its GameObject.
    /// </summary>
    class Counter : MonoBehaviour
    {
        public bool duplicateSeen;
        void OnIsDuplicate() { duplicateSeen = true; }
    }

    /// <summary>
    /// The counter is a one-element array, so the coroutine can raise a count the test reads. It
    /// adds one per frame until stopped.
    /// </summary>
    static IEnumerator CountFrames(int[] counter)
    {
        while (true)
        {
            counter[0]++;
            yield return null;
        }
    }

    [Fact]
    public void CoroutineManager_IsFoundOrCreated_RemovesOnlyADuplicateComponent_AndRunsCoroutinesAcrossFrames()
    {
        var created = CoroutineManager.Instance;
        Assert.NotNull(created);
        Assert.Same(created, CoroutineManager.Instance);

        var other = new GameObject("Other", typeof(Counter));
        var duplicate = other.AddComponent<CoroutineManager>();
        // After a step the extra manager is gone, while its GameObject and Counter remain and the
        // Counter has received the duplicate message.
        Host.Step();
        Assert.True(duplicate == null);
        Assert.True(other.GetComponent<Counter>().duplicateSeen);
        Assert.True(other != null);

        var counter = new int[1];
        var routine = CoroutineManager.StartCoroutine(CountFrames(counter));
        // Starting the coroutine runs its first step at once, so the count is 1 before any frame.
        // Three 1/60 s frames then raise it to 4.
        Assert.Equal(1, counter[0]);
        Host.Run(3f / 60f);
        Assert.Equal(4, counter[0]);
        CoroutineManager.StopCoroutine(routine);
        Host.Step();
        Assert.Equal(4, counter[0]);
    }

    [Fact]
    public void AutoDestroy_DestroysAfterDestroyTime_AndUpdateDestroyTimeMovesIt()
    {
        var doomed = new GameObject("Doomed").AddComponent<AutoDestroy>();
        doomed.DestroyTime = 1f;
        var moved = new GameObject("Moved").AddComponent<AutoDestroy>();
        moved.DestroyTime = 1f;
        Host.Run(0.5f);
        // At 0.5 s the moved object gets 2 s. It must still exist at 1.1 s and be gone by 2.1 s,
        // so the test passes only if the 2 s counts from creation rather than from this call.
        moved.UpdateDestroyTime(2f);
        Host.Run(0.6f);
        Assert.True(doomed.gameObject == null);
        Assert.True(moved.gameObject != null);
        Host.Run(1f);
        Assert.True(moved == null);
    }

    [Fact]
    public void FollowObject_TrailsItsTargetByFollowRatio()
    {
        var target = new GameObject("Target").transform;
        var follower = new GameObject("Follower").AddComponent<FollowObject>();
        follower.transform.position = new Vector3(0f, 1f, 0f);
        follower.ObjectToFollow = target;
        follower.FollowRatio = 0.5f;
        Host.Step();
        target.position = new Vector3(4f, 0f, 0f);
        Host.Step();
        // Halfway from x 0 to x 4 gives 2, while the height stays 1 even though the target sits at
        // 0.
        Assert.Equal(new Vector3(2f, 1f, 0f), follower.transform.position);
    }
}
