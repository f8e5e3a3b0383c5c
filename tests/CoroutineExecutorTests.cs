/*
 * A coroutine started through the executor runs its first step at once and survives a scene load.
 * Its 0.5 s wait has not ended after 0.4 s, and has ended after 0.6 s.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class CoroutineExecutorTests
{
    [Fact]
    public void RunsACoroutineOnTheFrameLoopAcrossASceneLoad()
    {
        Fresh.World();
        Engine.RegisterScene("Next", () => { });
        int steps = 0;
        IEnumerator Routine()
        {
            steps++;
            yield return new WaitForSeconds(0.5f);
            steps++;
        }
        CoroutineExecutor.Instance.ExecuteCoroutine(Routine());
        Assert.Equal(1, steps);
        Engine.LoadSceneNow("Next");
        Engine.RunFor(0.4f);
        Assert.Equal(1, steps);
        Engine.RunFor(0.2f);
        Assert.Equal(2, steps);
    }
}
