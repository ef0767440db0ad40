/*
 * Exercises the utility classes through the test player: a counting worker run by bsThread, seeded
 * bsRandom draws, the bsPlayTime frame clock and its format, the bsFps limiter, named bsDebug
 * timers, and bsGame helpers for texture lookup, time, sleep and deferred scene loads. The static
 * constructor registers two extra scenes before any test runs. Most tests first play a scene so
 * engine state starts fresh. Thread tests judge a worker only through a counter that it increments
 * and the test thread reads.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>F31 bsThread, F32 bsRandom, F34 bsPlayTime, F36 bsFps (frame limiter), F40 bsDebug.SetDebugTimer, F41 bsGame (texture settings lookup, time, sleep, scene load).</summary>
public class UtilTests
{
    static UtilTests()
    {
        // Builds a 64 by 32 texture in group Icons with counts 2 and 1; the lookup test reads the
        // 2 back as TextureCountX and the 32 as the height.
        Engine.RegisterScene("UtilTests.Textures", () =>
        {
            Scenes.Root(Scenes.Width, Scenes.Height);
            Texture2D star = new Texture2D(64, 32);
            star.name = "star";
            bsPackingTextureScript.CreateGroup("Icons").CreateTextureSetting(star, "star", 2, 1);
        });
        // An empty root, used only as the target of the deferred load test.
        Engine.RegisterScene("UtilTests.Next", () => Scenes.Root(Scenes.Width, Scenes.Height));
    }

    /// <summary>A thread body that counts until it is stopped.</summary>
    class Counter
    {
        /// <summary>
        /// Public so Interlocked and Volatile can take a ref to it, since the worker thread writes
        /// it while the test thread reads it.
        /// </summary>
        public int Count;

        public void Run()
        {
            // The loop never ends by itself, so a count that stops moving shows that the thread
            // was stopped from outside.
            while (true)
            {
                Interlocked.Increment(ref Count);
                // The 1 ms pause keeps the loop from spinning a core, yet a live loop still adds
                // many counts inside the 50 ms window of Stopped.
                Thread.Sleep(1);
            }
        }

        /// <summary>True when the count no longer moves.</summary>
        public bool Stopped()
        {
            // The first pause lets a thread that was just told to stop wind down; after that, a
            // live loop would change the count within the following 50 ms.
            Thread.Sleep(20);
            int count = Volatile.Read(ref Count);
            Thread.Sleep(50);
            return count == Volatile.Read(ref Count);
        }
    }

    [Fact]
    public void ThreadRunsUntilDeleted()
    {
        Play.Scene("Framework");
        Counter counter = new Counter();
        bsThread thread = new bsThread(counter.Run);

        Assert.True(thread.isRun);
        // Waits up to 2000 ms for the first increment, so thread start-up delay cannot fail the
        // test.
        Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref counter.Count) > 0, 2000));
        Assert.True(thread.Delete());
        Assert.False(thread.isRun);
        Assert.True(counter.Stopped());
        // A second Delete finds nothing running and returns false.
        Assert.False(thread.Delete());
    }

    [Fact]
    public void ThreadIsStoppedWhenReplacedOrWhenAScenesRootStarts()
    {
        Play.Scene("Framework");
        Counter first = new Counter(), second = new Counter();
        bsThread thread = new bsThread(first.Run);

        // Starting a new body on a running bsThread must stop the first one.
        thread.CreateThread(second.Run);
        Assert.True(first.Stopped());
        Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref second.Count) > 0, 2000));
        // Playing the scene again stops the thread without any call to Delete.
        Play.Scene("Framework");
        Assert.False(thread.isRun);
        Assert.True(second.Stopped());
    }

    [Fact]
    public void RandomRepeatsFromASeedAndStaysInRange()
    {
        bsRandom a = new bsRandom(), b = new bsRandom();
        a.SetSeed(12345);
        b.SetSeed(12345);

        // With the same seed both generators must give the same 200 draws, and the draws must
        // include both 3 and 8, so both bounds are inclusive.
        int[] values = Enumerable.Range(0, 200).Select(i => a.rand(3, 8)).ToArray();
        Assert.Equal(values, Enumerable.Range(0, 200).Select(i => b.rand(3, 8)).ToArray());
        Assert.Equal(new[] { 3, 4, 5, 6, 7, 8 }, values.Distinct().OrderBy(v => v).ToArray());
        Assert.True(Enumerable.Range(0, 200).All(i => bsRandom.GetRand() >= 0));
    }

    [Fact]
    public void RandomFromSeedZeroStillVaries()
    {
        bsRandom random = new bsRandom();
        random.SetSeed(0);

        // Seed zero must still give at least two different values in 100 draws.
        Assert.True(Enumerable.Range(0, 100).Select(i => random.rand()).Distinct().Count() > 1);
    }

    [Fact]
    public void PlayTimeCountsFramesAndFormats()
    {
        Play.Scene("Framework");
        bsPlayTime time = new bsPlayTime();
        time.Update();
        time.Update();
        time.Update();
        Assert.Equal(3, time.GetTimeValue());

        // The expected string fits 60 frames a second: 223290 = 60 × 3721 + 30, and 3721 s is 1 h
        // 2 min 1 s, with 30 frames making the 50.
        time.SetTime("223290");
        Assert.Equal("001:02:01:50", time.GetString());
        time.isDrawH = false;
        time.isDrawMS = false;
        Assert.Equal("02:01", time.GetString());
        // Taking away more than the total leaves 0, not a negative time.
        time.AddTime(-300000);
        Assert.Equal(0, time.GetTimeValue());
    }

    [Fact]
    public void FrameLimiterHoldsEachFrameToItsTime()
    {
        Play.Scene("Framework");
        // At 10 fps each frame lasts 100 ms, so three frames take about 300 ms; the range allows
        // for timer slack.
        bsFps.FpsValue = 10;
        try
        {
            // One frame first, so time left over from before the limit changed is not counted.
            Player.Frames(1);
            Stopwatch clock = Stopwatch.StartNew();
            Player.Frames(3);
            Assert.InRange(clock.ElapsedMilliseconds, 280, 1000);
            Assert.Equal(10 / 30f, bsFps.speed);
        }
        finally
        {
            // Restored so later tests run at the usual rate.
            bsFps.FpsValue = 30;
        }
    }

    [Fact]
    public void DebugTimerMeasuresEachNameApart()
    {
        // The first call for a name starts its timer and returns -1; a later call returns the
        // elapsed seconds.
        Assert.Equal(-1f, bsDebug.SetDebugTimer("UtilTests.load"));
        Assert.Equal(-1f, bsDebug.SetDebugTimer("UtilTests.draw"));
        Thread.Sleep(50);

        Assert.InRange(bsDebug.SetDebugTimer("UtilTests.load"), 0.045f, 1f);
        Assert.Equal(-1f, bsDebug.SetDebugTimer("UtilTests.load"));
        Assert.InRange(bsDebug.SetDebugTimer("UtilTests.draw", false), 0.045f, 1f);
        // The load timer was restarted by the -1 call just before, so it reads under 0.045.
        Assert.InRange(bsDebug.SetDebugTimer("UtilTests.load"), 0f, 0.045f);
    }

    [Fact]
    public void GameFindsTextureSettingsByGroupAndName()
    {
        Play.Scene("UtilTests.Textures");

        bsTextureSettingScript star = bsGame.GetTextureSetting("Icons", "star");
        Assert.Equal(2, star.TextureCountX);
        Assert.Equal(32, star.texture.height);
        // A wrong name or a wrong group both give null.
        Assert.Null(bsGame.GetTextureSetting("Icons", "moon"));
        Assert.Null(bsGame.GetTextureSetting("Weapons", "star"));
        Play.NoErrors();
    }

    [Fact]
    public void GameSleepsTellsTimeAndLoadsAScene()
    {
        Play.Scene("Framework");
        long start = bsGame.timeGetTime();
        bsGame.Sleep(50);
        // The lower bound of 45 allows for timer granularity.
        Assert.InRange(bsGame.timeGetTime() - start, 45, 1000);

        bsGame.LoadScene("UtilTests.Next");
        // The load is deferred, so the old scene stays loaded until the next frame runs.
        Assert.Equal("Framework", Engine.LoadedScene);
        Assert.True(Player.Frames(1));
        Assert.Equal("UtilTests.Next", Engine.LoadedScene);
        Play.NoErrors();
    }
}
