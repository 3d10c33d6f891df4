/*
 * Tests the Workshop scene, from the car arriving to the engine-bay puzzles and part swaps and the
 * car leaving. ToEngineBay sets the task, waits 6 s for the car, taps FixMotorButton and waits 1.5
 * s for the hood. ToGears adds the FixMotor tap that opens the gear puzzle, and ReplacePart
 * trashes the broken part and fits the new one. This file's Active walks up through the parents,
 * so inactivity inherited from a parent counts. This file's Count counts matches anywhere in the
 * log, not whole lines. Gear returns an axis's ActiveCogwheel, which the tests expect to be null
 * when the axis is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Spine.Unity;
using UnityEngine;
using Workshop;
using Xunit;

// The Workshop scene: the broken-motor car through the engine bay's games (example/Scenes/WorkshopScene.cs).
public abstract class WorkshopTest : GameTest
{
    // The task gives the broken engine detail; the car arrives, the fix-motor button is tapped, the hood opens.
    protected static void ToEngineBay(TaskSequence task)
    {
        GameSettings.TaskIsComplete((int)task);
        Load("Workshop");
        Engine.Run(6);
        Host.Tap("FixMotorButton");
        Engine.Run(1.5f);
    }

    protected static void Drag(string from, string to)
    {
        // The name is turned into a position with Host.Where, and the call goes to the inherited
        // Drag(string, Vector3).
        Drag(from, Host.Where(to));
    }

    protected static T Get<T>(string name) where T : Component
    {
        return Engine.Find(name).GetComponent<T>();
    }

    protected static bool Active(string name)
    {
        // Stops at the first level, the object itself or any parent, whose activeSelf is false.
        for (Transform t = Engine.Find(name).transform; t != null; t = t.parent)
        {
            if (!t.gameObject.activeSelf) return false;
        }
        return true;
    }

    protected static TorqueScript Gear(string axis)
    {
        return Get<AxisController>(axis).ActiveCogwheel;
    }

    protected static void ToGears()
    {
        ToEngineBay(TaskSequence.Workshop_motor);
        Host.Tap("FixMotor");
        Engine.Run(1.5f);
    }

    // The trashcan comes 1 s after the puzzles, the panel 1 s after the last broken part is trashed.
    protected static void ReplacePart(string part)
    {
        // The caller must already be in the engine bay, with any puzzle for the part already
        // solved.
        Engine.Run(2);
        Drag(part + "Part", "Trashcan");
        Engine.Run(2.2f);
        Drag(part + "Button", part);
        Engine.Run(1.2f);
    }

    protected int Count(string line)
    {
        // Regex.Escape makes the brackets in "[audio]" match literally. A line counts once for
        // each time the text appears anywhere, even inside a longer line.
        return Regex.Matches(output.ToString(), Regex.Escape(line)).Count;
    }
}

public class WorkshopJobTests : WorkshopTest
{
    [Fact]
    public void TheWiringIsFixedWithThePipingPuzzle()
    {
        ToEngineBay(TaskSequence.Workshop_battery);
        Assert.False(Active("FixMotor"));
        Host.Tap("FixWire");
        Engine.Run(1.5f);

        Host.Tap("Tile3");
        // Turning Tile3 once and Tile2 three times completes the wiring. The spark starts within
        // 0.1 s and stops by 3.2 s.
        for (int i = 0; i < 3; i++) Host.Tap("Tile2");
        Engine.Run(0.1f);
        Assert.True(Get<ParticleSystem>("Spark").isPlaying);
        Engine.Run(3.1f);
        Assert.False(Get<ParticleSystem>("Spark").isPlaying);
        Engine.Run(1);
        Assert.True(Active("BrokenMotorManager"));
        // A second later the motor manager is back, and the battery part is marked as having had
        // its puzzle.
        Assert.True(Get<DetailController>("batteryPart").PlayPazleGame);
    }

    [Fact]
    public void TheBrokenPartIsTrashedAndTheNewOneFitted()
    {
        ToEngineBay(TaskSequence.Workshop_filter1);
        Assert.False(Active("FixMotor") || Active("FixWire"));
        Assert.Equal("broken filter1", Get<SpriteRenderer>("filter1Part").sprite.name);

        ReplacePart("filter1");
        // Trashing the broken part and fitting the new one switches the sprite. The part sits back
        // at (-1, 1.5, 0), NewOil rises from y -7 to y -4, and n-47 plays.
        Assert.Equal("new filter1", Get<SpriteRenderer>("filter1Part").sprite.name);
        Assert.Equal(new Vector3(-1, 1.5f, 0), Host.Where("filter1Part"));
        Assert.Equal(-4, Host.Where("NewOil").y, 3);
        Assert.Contains("[audio] n-47", output.ToString());
    }

    // The car arrives smoking, its motor is fixed with the gear puzzle and replaced; water and oil close the hood.
    [Fact]
    public void TheSmokingCarsMotorIsFixedAndReplacedThenWaterAndOilCloseTheHoodAndTheCarLeavesOnce()
    {
        GameSettings.TaskIsComplete((int)TaskSequence.Workshop_motor);
        Load("Workshop");
        Engine.Run(6);
        Assert.Equal(0, Host.Where("Car").x, 3);
        Assert.True(Get<ParticleSystem>("Smoke").isPlaying);
        Host.Tap("FixMotorButton");
        Engine.Run(1.5f);
        Assert.False(Active("CarRepairsManager"));
        // Kit.Get reads the hood Animator's "parameters" member, and its keys show which triggers
        // have been set.
        Assert.True(((IDictionary)Kit.Get(Get<Animator>("Hood"), "parameters")).Contains("open"));
        Assert.Contains("[audio] OpenOldBrokenHood", output.ToString());
        Assert.False(Active("FixWire"));
        Host.Tap("FixMotor");
        Engine.Run(1.5f);

        Drag("gear_0", "Axis1");
        Drag("gear_1", "Axis2");
        // The main axis turns at 10. Axis2 turns at 10 × 18 / 14 ≈ 12.857 and Axis3 at 10 × 18 /
        // 10 = 18, and the direction alternates from axis to axis. CogStars start only when all
        // three gears are placed.
        Assert.Equal(10, Gear("Axis1").speed, 3);
        Assert.Equal(10 * 18 / 14f, Gear("Axis2").speed, 3);
        Assert.NotEqual(Gear("Axis1").turnLeft, Gear("Axis2").turnLeft);
        Assert.False(Get<ParticleSystem>("CogStars").isPlaying);
        Drag("gear_2", "Axis3");
        Assert.Equal(10 * 18 / 10f, Gear("Axis3").speed, 3);
        Assert.Equal(Gear("Axis1").turnLeft, Gear("Axis3").turnLeft);
        Assert.True(Get<ParticleSystem>("CogStars").isPlaying);
        Engine.Run(3.1f);
        Assert.False(Active("CogwheelManager"));
        Assert.True(Get<DetailController>("motorPart").PlayPazleGame);
        ReplacePart("motor");
        var driver = new List<string>();
        // Listening starts after the part swap, so only the driver's later animations are
        // recorded: Happy and then HandWaveShort.
        Get<SkeletonAnimation>("Driver").state.Start += entry => driver.Add(entry.Animation.Name);

        // Oil, and then water 0.2 s later, set the hood's close trigger within 4.5 s. After 10 s
        // more there is one CloseHood, one hangar load and the next task.
        Drag("NewOil", "oilPlace");
        Engine.Run(0.2f);
        Drag("NewWater", "waterPlace");
        Engine.Run(4.5f);
        Assert.True(((IDictionary)Kit.Get(Get<Animator>("Hood"), "parameters")).Contains("close"));
        Engine.Run(10);
        Assert.Equal(new[] { "Happy", "HandWaveShort" }, driver);
        Assert.Equal(1, Count("[audio] CloseHood"));
        Assert.Equal(1, Count("[scene] Hangar"));
        Assert.Equal(TaskSequence.Workshop_motor + 1, GameSettings.GetCurrentTask());
    }
}

public class WorkshopGearTests : WorkshopTest
{
    // A gear meshing with a placed neighbour's is refused once, and goes all the way back to its panel place.
    [Fact]
    public void AGearOverlappingANeighbourIsRefusedAndGoesBack()
    {
        ToGears();
        Drag("gear_0", "Axis2");
        // Axis2 takes gear_0 by itself. Moved to Axis1, gear_0 would mesh with nothing placed, and
        // yet it is refused with one wrong_2 and Axis1 stays empty.
        Assert.Equal("gear_0", Gear("Axis2").name);
        Drag("gear_0", "Axis1");
        Assert.Equal(1, Count("[audio] wrong_2"));
        Assert.Null(Gear("Axis1"));
        Engine.Run(6.5f);
        // After 6.5 s the gear is back at its panel place, (7.5, 3, 0), at a scale of 0.3.
        Assert.Equal(new Vector3(7.5f, 3, 0), Host.Where("gear_0"));
        Assert.Equal(new Vector3(0.3f, 0.3f, 1), Engine.Find("gear_0").transform.localScale);

        Drag("gear_0", new Vector3(3, 2.5f, 0));
        // A drop away from every axis plays no second wrong_2 and leaves Axis3 empty.
        Assert.Equal(1, Count("[audio] wrong_2"));
        Assert.Null(Gear("Axis3"));
    }

    [Fact]
    public void TappingAnAxisDropsItsGearAndStopsTheGearsAfterIt()
    {
        ToGears();
        Drag("gear_0", "Axis1");
        Drag("gear_1", "Axis2");
        TorqueScript dropped = Gear("Axis1");
        Host.Tap("Axis1");
        Assert.Null(Gear("Axis1"));
        // Tapping Axis1 empties it and stops Axis2, which depends on the drive through Axis1.
        // Within 1.5 s the removed gear is inactive.
        Assert.Equal(0, Gear("Axis2").speed);
        Engine.Run(1.5f);
        Assert.False(dropped.gameObject.activeSelf);

        Drag("gear_0", "Axis1");
        // Dragging gear_0 back reuses the same object, and Axis2 returns to 10 × 18 / 14.
        Assert.Same(dropped, Gear("Axis1"));
        Assert.Equal(10 * 18 / 14f, Gear("Axis2").speed, 3);
    }

    // The main axis turns a smaller gear faster, by 18 over its teeth.
    [Fact]
    public void TheMainAxisTurnsASmallerGearFaster()
    {
        ToGears();
        Drag("gear_1", "Axis1");
        // Alone on the main axis, gear_1 turns at 10 × 18 / 14 ≈ 12.857.
        Assert.Equal(10 * 18 / 14f, Gear("Axis1").speed, 3);
    }
}

public class WorkshopWiringTests : WorkshopTest
{
    [Fact]
    public void ATileLocksInARightPositionAndThenOnlyWiggles()
    {
        ToEngineBay(TaskSequence.Workshop_battery);
        Host.Tap("FixWire");
        Engine.Run(1.5f);
        // Tile3 starts at 180°, and a tap turns it 90° to 270°, its right position. A further tap
        // leaves it there and plays "detali no" once.
        Assert.Equal(180, Engine.Find("Tile3").transform.localRotation.eulerAngles.z, 3);

        Host.Tap("Tile3");
        Engine.Run(0.2f);
        Assert.Equal(270, Engine.Find("Tile3").transform.localRotation.eulerAngles.z, 3);
        Host.Tap("Tile3");
        Engine.Run(0.3f);
        Assert.Equal(270, Engine.Find("Tile3").transform.localRotation.eulerAngles.z, 3);
        Assert.Equal(1, Count("[audio] detali no"));

        Host.Tap("Tile2");
        Host.Tap("Tile2");
        // Two taps on Tile2 do not bring it to its right position, so no spark plays.
        Assert.False(Get<PipingInfo>("Tile2").RightPosition);
        Assert.False(Get<ParticleSystem>("Spark").isPlaying);
    }
}

public class WorkshopPartTests : WorkshopTest
{
    [Fact]
    public void FarDropsGoBack()
    {
        ToEngineBay(TaskSequence.Workshop_filter1);
        Engine.Run(2);
        // A part dropped at (-3, -2.5, 0) goes back to (-1, 1.5, 0) and stays shown. Only the
        // trashcan hides it.
        Drag("filter1Part", new Vector3(-3, -2.5f, 0));
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(-1, 1.5f, 0), Host.Where("filter1Part"));
        Assert.False(Get<DetailController>("filter1Part").Hide);

        Drag("filter1Part", "Trashcan");
        Engine.Run(2.2f);
        Drag("filter1Button", new Vector3(0, 0, 0));
        // A button dropped at the origin returns at a scale of 1.
        Assert.Equal(Vector3.one, Engine.Find("filter1Button").transform.localScale);
        Assert.True(Get<DetailController>("filter1Part").Hide);

        Drag("filter1Button", "filter1");
        Engine.Run(1.2f);
        Drag("NewOil", new Vector3(0, 0, 0));
        Engine.Run(1);
        // NewOil dropped at the origin goes back to (-1, -4, 0), and oilPlace stays inactive.
        Assert.Equal(new Vector3(-1, -4, 0), Host.Where("NewOil"));
        Assert.False(Active("oilPlace"));
    }

    [Fact]
    public void APartThatIsNotBrokenIsAMistakeAndItsReleaseIsIgnored()
    {
        ToEngineBay(TaskSequence.Workshop_filter1);
        Engine.Run(2);
        Drag("filter1Part", "Trashcan");
        Engine.Run(2.2f);
        Drag("motorButton", "filter1");
        // Dropping the motor's button on the filter slot plays one of mistake_1 to mistake_3.
        // Nothing is fitted, filter1 stays broken, and NewOil stays at y -7.
        Assert.Matches(@"\[audio\] mistake_[123]", output.ToString());
        Assert.Equal(Vector3.one, Engine.Find("motorButton").transform.localScale);
        Assert.False(Active("NewDetail"));
        Assert.Equal("broken filter1", Get<SpriteRenderer>("filter1Part").sprite.name);
        Engine.Run(1.2f);
        Assert.Equal(-7, Host.Where("NewOil").y, 3);
    }
}
