using System;
using UnityEngine;
using Xunit;
public class RefillScratchTests : RefillTest
{
    [Fact]
    public void Scratch()
    {
        string type = Order();
        string other = type == "red" ? "Pistol_blue" : "Pistol_red";
        Vector3 otherHome = Host.Where(other), home = Host.Where("Pistol_" + type);
        Drag(other, Host.Where("Tank"));
        Engine.Run(1.5f);
        string a = type + " " + other + " " + otherHome + " " + Host.Where(other) + " home " + home + " " + Host.Where("Pistol_" + type);
        Drag("Pistol_" + type, Host.Where("Tank") + new Vector3(3.05f, 0, 0));
        a += " after far " + Host.Where("Pistol_" + type);
        Engine.Run(1.5f);
        a += " -> " + Host.Where("Pistol_" + type);
        Assert.True(Host.Where("Pistol_" + type) == home, a + output);
    }
}
