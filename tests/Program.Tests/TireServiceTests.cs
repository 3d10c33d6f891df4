/*
 * Tests the TireService scene, where a jack, a compressor and a nut-runner are used on the car's
 * wheels. Begin puts the sequence on one damage set and waits for the first job. The class's Drag
 * hides GameTest.Drag and adds a 0.5 s settle to every drag in these classes. Lift, Screw and
 * PutBolts follow the order of play: jack up, bolts, car down, and then the left side. They must
 * be called in that order, because PutBolts ends with the car lowered and the left side shown
 * after a fade. BoltsOnWheel and Active read the resulting state.
 */
using System;
using UnityEngine;
using Xunit;

// The tyre service with jack, compressor and nut-runner (scene TireService). Damage sets of
// GameSettings.GetNewTaskTireService: 0 = right front broken, left front flat; 1 = right front 2 bolts missing,
// left front over-pumped; 2 = right front 3 bolts missing, left front flat.
public abstract class TireServiceTest : GameTest
{
    // The task sequence on the tyre task with that damage set; the car has parked and the first job is asked.
    protected static void Begin(int damages)
    {
        // The member name is built from the number: 1 becomes TireService_1. Enum.Parse throws for
        // a number that has no such member.
        GameSettings.TaskIsComplete((int)Enum.Parse<TaskSequence>("TireService_" + damages));
        Load("TireService");
        Engine.Run(5);
    }

    protected static new void Drag(string from, Vector3 to)
    {
        GameTest.Drag(from, to);
        Engine.Run(0.5f);
    }

    // The jack under the front wheel lifts the car: the wheel view comes after the fade.
    protected static void Lift()
    {
        Drag("jack", Host.Where("jack_rightSide"));
        // 1.2 s on "up" raises the car, and the next 2 s cover the fade to the wheel view.
        Hold("up", 1.2f);
        Engine.Run(2);
    }

    /// <summary>
    /// Holding the nut-runner over a bolt for the given time works the bolt. On the lifted wheel it
    /// takes a bolt off, and on a bolt just put on it tightens it. The test with 1 s shows the
    /// default 2.2 s is needed.
    /// </summary>
    protected static void Screw(string bolt, float seconds = 2.2f)
    {
        Host.Down(Host.Where("nut-runner"));
        Host.Move(Host.Where(bolt));
        Engine.Run(seconds);
        Host.Up();
        Engine.Run(0.5f);
    }

    // The panel's first bolts put on the wheel and screwed; fade back, the car down, the left side after a fade.
    protected static void PutBolts(int count)
    {
        // Bolts are dragged from bolt_1 upwards. Each drop adds one to BoltsOnWheel before any
        // screwing; set 2, for example, has 1 bolt, and 3 more make 4.
        for (int i = 1; i <= count; i++) Drag("bolt_" + i, Host.Where("bolt_rightSide"));
        for (int i = 1; i <= count; i++) Screw("bolt_" + i);
        Engine.Run(2);
        Hold("down", 1.2f);
        Engine.Run(4);
    }

    protected static int BoltsOnWheel()
    {
        // Only the active entries of the car's Bolts array count.
        return Array.FindAll(Engine.Find("car").GetComponent<TireService_2.Car>().Bolts, b => b.activeSelf).Length;
    }

    protected static bool Active(string name)
    {
        return Engine.Find(name).activeSelf;
    }
}

public class TireServiceJobTests : TireServiceTest
{
    [Fact]
    public void BrokenWheelIsUnscrewedChangedByTheWorkerScrewedAndTheLeftSideComes()
    {
        Begin(0);
        Lift();
        // Lifting tilts the pivot to 350°, and after PutBolts lowers the car it is back at 0°.
        Assert.Equal(350, Engine.Find("pivotBackWheel").transform.localRotation.eulerAngles.z, 1);
        Assert.True(Active("changeWheelCamera"));
        for (int i = 1; i <= 4; i++) Screw("bolt_" + i);
        Assert.Equal(0, BoltsOnWheel());
        // Tapping the emptied wheel lets the worker change it; 5 s later the body shows the new
        // wheel attachment.
        Host.Tap("front_wheel");
        Engine.Run(5);
        Assert.Equal("koleso per zdute", Engine.Find("body").GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.FindSlot("koleso per zdute").Attachment);
        PutBolts(4);
        Assert.Equal(4, BoltsOnWheel());
        Assert.Equal(0, Engine.Find("pivotBackWheel").transform.localRotation.eulerAngles.z, 1);
        Assert.Equal("backGround_2", Engine.Find("backGround").GetComponent<SpriteRenderer>().sprite.name);
        // The left side is shown by mirroring the car to an x scale of -1, along with the
        // backGround_2 sprite.
        Assert.Equal(-1, Engine.Find("car").transform.localScale.x);
        Assert.True(Active("compressor_leftSide_frontWheel"));
    }

    [Fact]
    public void OverPumpedWheelLetDownToTheBandIsTheLastJobAndTheCarLeavesForTheHangar()
    {
        Begin(1);
        Lift();
        PutBolts(2);
        Drag("compressor", Host.Where("compressor_leftSide_frontWheel"));
        // Letting the over-pumped wheel down for 2.4 s ends the last job and closes the compressor
        // controls. 6 s later the hangar loads with CarWash_2 and firstTireService cleared.
        Hold("down", 2.4f);
        Assert.False(Active("compressor controls"));
        Engine.Run(6);
        Assert.Contains("[scene] Hangar", output.ToString());
        Assert.Equal(TaskSequence.CarWash_2, GameSettings.GetCurrentTask());
        Assert.False(GameSettings.FirstGameState(firstGame.firstTireService));
    }
}

public class TireServiceBranchTests : TireServiceTest
{
    [Fact]
    public void WrongToolOrFarDropGoesBackToThePanel()
    {
        Begin(0);
        // The compressor on the jack's point and the jack dropped at (0, -1, 0) both go back to
        // their slots. The jack controls appear only after the right drop.
        Drag("compressor", Host.Where("jack_rightSide"));
        Assert.Equal(Host.Where("compressor slot"), Host.Where("compressor"));
        Drag("jack", new Vector3(0, -1, 0));
        Assert.Equal(Host.Where("jack slot"), Host.Where("jack"));
        Assert.False(Active("jack controls"));
        Drag("jack", Host.Where("jack_rightSide"));
        Assert.True(Active("jack controls"));
    }

    [Fact]
    public void NutRunnerReleasedEarlyGoesBackAndTheBoltStays()
    {
        Begin(0);
        Lift();
        Vector3 runner = Host.Where("nut-runner");
        // One second is too short: the runner goes back to its place and all 4 bolts stay. A
        // second try at 2.2 s takes one off.
        Screw("bolt_1", 1);
        Assert.Equal(runner, Host.Where("nut-runner"));
        Assert.Equal(4, BoltsOnWheel());
        Screw("bolt_1");
        Assert.Equal(3, BoltsOnWheel());
    }

    [Fact]
    public void PanelBoltDroppedFarGoesBackAndIsNotPutOn()
    {
        Begin(1);
        Lift();
        Vector3 bolt = Host.Where("bolt_1");
        // In set 1 the wheel already has 2 bolts. A drop at (-5, 1.5, 0) sends bolt_1 back, and a
        // drop on the wheel makes 3.
        Drag("bolt_1", new Vector3(-5, 1.5f, 0));
        Assert.Equal(bolt, Host.Where("bolt_1"));
        Assert.Equal(2, BoltsOnWheel());
        Drag("bolt_1", Host.Where("bolt_rightSide"));
        Assert.Equal(3, BoltsOnWheel());
    }

    [Fact]
    public void MissingBoltsArePutOnAndTheCompressorReleasedOutsideTheBandChangesNothing()
    {
        Begin(2);
        Lift();
        // Set 2 leaves 1 bolt on the wheel, and bolt_3 waits on the panel at (1.4, -0.4, 0).
        Assert.Equal(1, BoltsOnWheel());
        Assert.True(Host.Where("bolt_3") == new Vector3(1.4f, -0.4f, 0));
        PutBolts(3);
        Assert.Equal(4, BoltsOnWheel());
        Assert.True(Active("Main Camera"));
        Drag("compressor", Host.Where("compressor_leftSide_frontWheel"));
        // Releasing after 1 s on "up", and again after 3.8 s in total, leaves the controls open.
        // Then 1.2 s on "down" closes them.
        Hold("up", 1);
        Engine.Run(2);
        Assert.True(Active("compressor controls"));
        Hold("up", 2.8f);
        Engine.Run(2);
        Assert.True(Active("compressor controls"));
        Hold("down", 1.2f);
        Assert.False(Active("compressor controls"));
    }
}
