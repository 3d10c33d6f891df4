/*
 * Tests the Tuning scene: a dragged panel item follows the pointer, returns to its place within 1
 * s after release and prints its name, and tapping Back loads the hangar.
 */
using System;
using UnityEngine;
using Xunit;

public class TuningTests : GameTest
{
    [Fact]
    public void AReleasedPanelItemGoesBackAndPrintsItsNameAndTheBackButtonLoadsTheHangar()
    {
        Load("Tuning");
        Assert.True(Engine.Find("GamePanel").activeSelf);
        Vector3 home = Host.Where("Wheels");
        Host.Down(home);
        Host.Move(new Vector3(0, 1, 0));
        Assert.True(Host.Where("Wheels") == new Vector3(0, 1, 0));
        Host.Up();
        Engine.Run(1);
        Assert.True(Host.Where("Wheels") == home);
        // Empty entries are dropped, so the log must hold exactly the scene line and then the
        // item's name.
        Assert.Equal(new[] { "[scene] Tuning", "Wheels" }, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        Host.Tap("Back");
        Assert.EndsWith("[scene] Hangar" + Environment.NewLine, output.ToString());
    }
}
