// Refill (gas station): the jobs as the player plays them, then the branches they rest on.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class RefillTest : GameTest
{
    // The fuel type the cloud shows once the car has ordered.
    protected static string Order()
    {
        Load("Refill");
        Engine.Run(7);
        return Engine.Find("FuelType").GetComponent<SpriteRenderer>().sprite.name;
    }

    // The ordered pistol to the tank; the worker brings it and the machine opens. Returns the ordered quantity.
    protected static int OpenMachine()
    {
        Drag("Pistol_" + Order(), Host.Where("Tank"));
        Engine.Run(9);
        return int.Parse(Text("Fuel"));
    }

    // Fills the tank; the price is 2 x quantity + 1.
    protected static string Fill()
    {
        int fuel = OpenMachine();
        Hold("Start", 5);
        Engine.Run(1);
        return (2 * fuel + 1).ToString();
    }
}

public class RefillJobTests : RefillTest
{
    [Fact]
    public void TheTerminalTakesTheCardAndTheTypedPrice()
    {
        GameSettings.TaskIsComplete((int)TaskSequence.Refill_terminal);
        string price = Fill();
        Assert.Equal("$ " + price, Text("TaskDisplay"));
        Drag("Card", Host.Where("CardSlot"));
        foreach (char digit in price) Host.Click("Key" + digit);
        Host.Click("TerminalStart");
        Engine.Run(2.9f);
        Assert.DoesNotContain("Well done!!!", output.ToString());
        Engine.Run(0.2f);
        Assert.Contains("Well done!!!", output.ToString());
    }

    [Fact]
    public void TheOrderedPistolFillsTheTankAndPaidAtTheCheckOutTheCarLeavesAndTheTaskIsComplete()
    {
        string type = Order();
        // footsteps longer than a walk: they stop when the worker arrives
        Kit.Add<OBTAVEL_Prototype.LanguageAudio>(new GameObject("Clips"), "clips", new[] { AudioClip.Create("shagi 2", 441000, 1, 44100, false) });
        Drag("Pistol_" + type, Host.Where("Tank"));
        Assert.True(Engine.Find("Stars").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(9);
        Assert.Equal("pistol" + char.ToUpper(type[0]) + type.Substring(1) + "1",
            Engine.Find("Worker").GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.FindSlot("WeaponL1").Attachment);
        Assert.True(Host.Where("Worker") == Host.Where("CarPoint"));
        var streams = (Dictionary<string, AudioSource>)Kit.Get(Engine.Find("AudioController").GetComponent<AudioController>(), "streams");
        Assert.False(streams["shagi 2"].isPlaying);
        Assert.True(Host.Where("Machine") == Host.Where("MachineShown"));
        int fuel = int.Parse(Text("Fuel"));
        Assert.InRange(fuel, 10, 39);
        Hold("Start", 5);
        Assert.Equal("0.0", Text("Fuel"));
        Engine.Run(4);
        Assert.Equal((2 * fuel + 1).ToString(), Text("Money"));
        Assert.False(Engine.Find("Machine").activeSelf);
        Assert.True(Engine.Find("CheckOut").activeSelf);
        Assert.Equal(Text("Money"), Text("Price"));
        Host.Tap("Pay");
        Assert.Contains("Well done!!!", output.ToString());
        Engine.Run(14);
        Assert.Equal(TaskSequence.TireService_0, GameSettings.GetCurrentTask());
        Assert.Contains("Game Over" + Environment.NewLine + "[scene] Hangar", output.ToString());
    }

    [Fact]
    public void ThePistolButtonDraggedOntoTheTankIsPutThere()
    {
        Load("Refill");
        Engine.Run(5);
        Host.Down(Host.Where("PistolButton"));
        Host.Move(Host.Where("Tank"));
        Engine.Run(0.5f);
        Host.Up();
        Assert.True(Host.Where("PistolButton") == Host.Where("Tank"));
        Assert.Equal(0.7f, Engine.Find("PistolButton").GetComponent<SpriteRenderer>().color.r, 3);
    }
}

public class RefillBranchTests : RefillTest
{
    [Fact]
    public void APistolOfAnotherTypeOrDroppedThreeUnitsAwayGoesBack()
    {
        string type = Order();
        string other = type == "red" ? "Pistol_blue" : "Pistol_red";
        Vector3 otherHome = Host.Where(other), home = Host.Where("Pistol_" + type);
        Drag(other, Host.Where("Tank"));
        Engine.Run(1.5f);
        Assert.Contains("[audio] mistake_", output.ToString());
        Assert.True(Host.Where(other) == otherHome);
        Drag("Pistol_" + type, Host.Where("Tank") + new Vector3(3.05f, 0, 0));
        Engine.Run(1.5f);
        Assert.True(Host.Where("Pistol_" + type) == home);
        Assert.False(Engine.Find("Stars").GetComponent<ParticleSystem>().isPlaying);
        Drag("Pistol_" + type, Host.Where("Tank") + new Vector3(2.95f, 0, 0));
        Assert.True(Engine.Find("Stars").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void ReleasingStartPausesClearOnlyClearsTheDisplayAndStartResumes()
    {
        int fuel = OpenMachine();
        Hold("Start", 0.5f);
        string left = Text("Fuel"), paid = Text("Money");
        Engine.Run(1);
        Assert.Equal(left, Text("Fuel"));
        Assert.Equal(paid, Text("Money"));
        Assert.InRange(float.Parse(left), 1, fuel - 1);
        Host.Tap("Clear");
        Assert.Equal("0", Text("Fuel"));
        Assert.Equal("0", Text("Money"));
        Assert.Equal("StartRed", Engine.Find("Start").GetComponent<Image>().sprite.name);
        Hold("Start", 0.1f);
        Assert.InRange(float.Parse(Text("Fuel")), 0.1f, float.Parse(left) - 0.1f);
        Hold("Start", 5);
        Assert.Contains("Filling End", output.ToString());
    }

    [Fact]
    public void TheTerminalRefusesAFarCardAndAWrongAmount()
    {
        GameSettings.TaskIsComplete((int)TaskSequence.Refill_terminal);
        string price = Fill();
        Vector3 home = Host.Where("Card");
        Drag("Card", Host.Where("CardSlot") + new Vector3(1.05f, 0, 0));
        Engine.Run(1.5f);
        Assert.True(Host.Where("Card") == home);
        Host.Click("Key" + price[0]);
        Assert.Equal("", Text("Display"));
        Drag("Card", Host.Where("CardSlot"));
        Assert.False(Engine.Find("Card").activeSelf);
        string wrong = price[0] + (price[1] == '9' ? "7" : "9");
        foreach (char digit in "0" + wrong + "5") Host.Click("Key" + digit);
        Assert.Equal(wrong, Text("Display"));
        Host.Click("TerminalStart");
        Assert.Equal("ERROR", Text("Display"));
        Assert.Equal(Color.red, Engine.Find("Screen").GetComponent<Image>().color);
        Host.Click("Key" + price[0]);
        Assert.Equal(price.Substring(0, 1), Text("Display"));
        Host.Click("Key" + price[1]);
        Host.Click("TerminalStart");
        Engine.Run(3.1f);
        Assert.Contains("[audio] wrong_2", output.ToString());
        Assert.Contains("Well done!!!", output.ToString());
    }

    [Fact]
    public void ThePistolButtonReleasedElsewhereGoesBack()
    {
        Load("Refill");
        Engine.Run(5);
        Drag("PistolButton", new Vector3(3, 3, 0));
        Assert.True(Host.Where("PistolButton") == Host.Where("PistolButtonSlot"));
        Assert.True(Engine.Find("PistolButton").transform.localScale == Vector3.one * 0.8f);
        Assert.Equal(Color.white, Engine.Find("PistolButton").GetComponent<SpriteRenderer>().color);
    }
}
