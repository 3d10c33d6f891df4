/*
 * Checks that the Hangar street animates by itself, with no input, over 1500 steps counted as 0.02
 * s each (30 s). The test watches the passing car, the waving character, the runner, the clouds,
 * the sign and the windmill, and asserts the durations and counts at the end. It reads animation
 * state through the Playing helper.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class AmbienceTests : GameTest
{
    /// <summary>
    /// Gives the name of the animation on track 0 of the object's SkeletonAnimation, or null when
    /// that track is empty.
    /// </summary>
    static string Playing(string character)
    {
        var entry = Engine.Find(character).GetComponent<SkeletonAnimation>().state.GetCurrent(0);
        return entry == null ? null : entry.Animation.Name;
    }

    // 30 s of frames: the car's absences and the waver's pauses last 1-4 s, the runner stops and runs again.
    [Fact]
    public void TheHangarStreetLivesOnItsOwn()
    {
        // A fixed seed makes the random absences, pauses and stops the same on every run.
        UnityEngine.Random.InitState(5);
        Load("Hangar");
        Transform sign = Engine.Find("Sign").transform;
        Assert.NotEqual(Vector3.one, sign.localScale);
        GameObject car = Engine.Find("PassingCar");
        Animator runner = Engine.Find("Character run").GetComponent<Animator>();
        Transform clouds = Engine.Find("Clouds").transform;
        var carHidden = new List<float>();
        var waveGaps = new List<float>();
        int stops = 0, runsAgain = 0, wraps = 0;
        float hiddenFor = 0, stillFor = 0;
        bool running = true;
        float cloudX = clouds.position.x;
        for (int frame = 0; frame < 1500; frame++)
        {
            Engine.Step();
            // Time builds up while the car is inactive and is recorded when the car comes back. An
            // absence still running at frame 1500 is never recorded.
            if (!car.activeSelf) hiddenFor += 0.02f;
            else if (hiddenFor > 0) { carHidden.Add(hiddenFor); hiddenFor = 0; }
            if (Playing("Character handWaveShort") == null) stillFor += 0.02f;
            else if (stillFor > 0) { waveGaps.Add(stillFor); stillFor = 0; }
            // Stops are counted on the frame the runner goes from enabled to disabled. Runs again
            // are counted on a frame where it was disabled before and is now enabled with "Run"
            // playing.
            if (running && !runner.enabled) stops++;
            if (!running && runner.enabled && Playing("Character run") == "Run") runsAgain++;
            running = runner.enabled;
            // A drop in x means the clouds jumped back to their start.
            if (clouds.position.x < cloudX) wraps++;
            cloudX = clouds.position.x;
        }
        Assert.True(carHidden.Count >= 3);
        // The 0.03 margin around 1–4 s covers the 0.02 s frame steps.
        Assert.All(carHidden, s => Assert.InRange(s, 0.97f, 4.03f));
        Assert.True(waveGaps.Count >= 3);
        Assert.All(waveGaps, s => Assert.InRange(s, 0.97f, 4.03f));
        Assert.True(stops >= 1 && runsAgain >= 1);
        Assert.True(wraps >= 2);
        Assert.Equal("Idle2", Playing("Character stand"));
        Assert.Equal(Vector3.one, sign.localScale);
        Assert.NotEqual(0f, Engine.Find("Windmill").transform.rotation.eulerAngles.z);
    }
}
