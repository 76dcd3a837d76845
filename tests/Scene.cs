using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the engine stand-in's state is static, as Unity's is: every test starts from an empty host
public abstract class SceneTest
{
    protected SceneTest()
    {
        // These statics persist between tests, so each test resets them first.
        PlayerLoop.Reset();
        LD_sceneManager.m_level = 1;
        LD_sceneManager.m_adultTotalCount = 0;
    }

    protected static void Frames(float seconds) { Example.Program.Frames(seconds); }

    protected static void Frame() { PlayerLoop.Step(Example.Program.FrameTime); }

    // steps frames until the condition holds, failing after the given time
    protected static void Until(Func<bool> condition, float seconds = 5f)
    {
        // The condition is checked before each frame, so one already true returns without
        // stepping.
        for (float t = 0f; !condition(); t += Example.Program.FrameTime)
        {
            Assert.True(t < seconds, "the scene did not get there in time");
            Frame();
        }
    }
}
