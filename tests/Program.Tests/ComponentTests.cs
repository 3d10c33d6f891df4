/*
 * Builds objects by hand instead of loading a scene, using Kit to create objects and to add
 * components with name-value pairs for their fields. The tests cover the screwdriver driven by its
 * animation events, the RandomNumbers and RandomNumbers_2 ranges and their warnings, and
 * HelpImageManager. Objects are created inactive so their components are filled in before
 * activation.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests : GameTest
{
    static GameObject Inactive(string name, float x = 0, float y = 0)
    {
        GameObject go = Kit.Obj(name, null, x, y);
        go.SetActive(false);
        return go;
    }

    // Where the dragged object is before the finger is lifted.
    static Vector3 Drag(GameObject go, Vector3 to)
    {
        // The position is read while the finger is still down, because releasing may send the
        // object back.
        Host.Down(go.transform.position);
        Host.Move(to);
        Vector3 at = go.transform.position;
        Host.Up();
        return at;
    }

    [Fact]
    public void ScrewdriverScrewsABoltThroughItsAnimationEventsAndComesBack()
    {
        Kit.MainCamera();
        GameObject go = Inactive("Screwdriver", 3, -2);
        // SetParent keeps the world position here, so the screwdriver stays at (3, -2) under the
        // Toolbox at (1, 1).
        go.transform.SetParent(Kit.Obj("Toolbox", null, 1, 1).transform);
        Kit.Art(go);
        SpriteTouchHandler handler = Kit.Add<SpriteTouchHandler>(go, "speed", 10f, "positionZ", 0f);
        GameObject body = Kit.Obj("Body", go.transform);
        Animator anim = body.AddComponent<Animator>();
        // Events on the "Vibration" clip at 0.2 and 1 call Working and StopWorking.
        anim.AddEvent("Vibration", null, 0.2f, "Working");
        anim.AddEvent("Vibration", null, 1, "StopWorking");
        Screwdriver screwdriver = Kit.Add<Screwdriver>(go, "handler", handler, "speed", 10f, "anim", anim,
            "screwdriverHelper", body.AddComponent<ScrewdriverHelper>());
        go.SetActive(true);
        int screwed = 0;
        screwdriver.ScrewedBolt += () => screwed++;
        Engine.Step();

        // When switched on, the drag carries the screwdriver to the origin, and 1 s after release
        // it is back at (3, -2). When switched off, the drag does not move it.
        screwdriver.Switch(true);
        Assert.True(Drag(go, Vector3.zero) == Vector3.zero);
        Engine.Run(1);
        Assert.True(go.transform.position == new Vector3(3, -2, 0));
        screwdriver.Switch(false);
        Assert.True(Drag(go, Vector3.zero) == new Vector3(3, -2, 0));

        // After 0.8 s it sits on the bolt at (-2, 1) with z -1, and the bolt is not counted yet.
        // After 1.5 s more, ScrewedBolt has fired once and the screwdriver is home again.
        screwdriver.Working(Kit.Obj("Bolt", null, -2, 1));
        Engine.Run(0.8f);
        Assert.True(go.transform.position == new Vector3(-2, 1, -1));
        Assert.Contains("[audio] Screwdriver", output.ToString());
        Assert.Equal(0, screwed);
        Engine.Run(1.5f);
        Assert.Equal(1, screwed);
        Assert.True(go.transform.position == new Vector3(3, -2, 0));
    }

    [Fact]
    public void RandomNumbersGiveEachNumberOfTheRangeOnceAndMinusOneOutside()
    {
        // For (2, 7) each of 2 to 6 comes out once, so the upper bound is excluded. An index
        // outside 0 to Count - 1 gives -1.
        var numbers = new RandomNumbers(2, 7);
        int[] got = Enumerable.Range(0, numbers.Count).Select(i => numbers[i]).ToArray();
        Assert.Equal(new[] { 2, 3, 4, 5, 6 }, got.OrderBy(n => n));
        Assert.Equal(-1, numbers[-1]);
        Assert.Equal(-1, numbers[5]);
        // For (-3, 4) the negative values are dropped, which leaves 0 to 3.
        var below = new RandomNumbers(-3, 4);
        Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, below.Count).Select(i => below[i]).OrderBy(n => n));
    }

    [Fact]
    public void RandomNumbers2GiveCountDistinctNumbersOfTheRange()
    {
        // For (-5, 6, 4) the result is four distinct values, all in 0 to 5.
        var numbers = new RandomNumbers_2(-5, 6, 4);
        int[] got = Enumerable.Range(0, numbers.Count).Select(i => numbers[i]).ToArray();
        Assert.Equal(4, got.Distinct().Count());
        Assert.All(got, n => Assert.InRange(n, 0, 5));
        Assert.Equal(-1, numbers[4]);
        Assert.Equal(-1, numbers[-1]);
        // Asking for 5 from a range of 3 runs on a task so that a hang fails after 1 s instead of
        // blocking the test run. The result must be all three values.
        var all = System.Threading.Tasks.Task.Run(() => new RandomNumbers_2(1, 4, 5));
        Assert.True(all.Wait(1000));
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, all.Result.Count).Select(i => all.Result[i]).OrderBy(n => n));
    }

    [Theory]
    [InlineData(5, 5)]
    [InlineData(-4, 0)]
    public void ABadRangeLogsTheWarningAndGivesNothing(int min, int max)
    {
        var numbers = new RandomNumbers(min, max);
        var numbers2 = new RandomNumbers_2(min, max, 1);
        Assert.Equal(0, numbers.Count + numbers2.Count);
        Assert.Equal(-1, numbers[0]);
        Assert.Equal(-1, numbers2[0]);
        // Each constructor prints exactly one warning line for an empty or negative range, and
        // nothing else is printed.
        Assert.Equal(new[] { "Warning! Mistake in RandomNumbers", "Warning! Mistake in RandomNumbers_2" },
            output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void HelpImageManagerShowsOneImageByNameAndHidesTheOthers()
    {
        GameObject go = Inactive("HelpImages");
        GameObject[] images = { Kit.Obj("Jack", go.transform), Kit.Obj("Compressor", go.transform), Kit.Obj("Bolt", go.transform) };
        HelpImageManager manager = Kit.Add<HelpImageManager>(go, "images", images);
        go.SetActive(true);
        Engine.Step();
        Assert.Same(images[1], manager.ShowImage("Compressor"));
        Assert.Equal(new[] { false, true, false }, images.Select(i => i.activeSelf));
        manager.HideImage("Compressor");
        Assert.False(images[1].activeSelf);
        // With "Wheel" unknown, ShowImage returns null and still leaves Jack hidden, so every
        // image ends inactive.
        manager.ShowImage("Jack");
        Assert.Null(manager.ShowImage("Wheel"));
        Assert.DoesNotContain(images, i => i.activeSelf);
    }
}
