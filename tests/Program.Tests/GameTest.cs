using System;
using System.IO;
using UnityEngine;

// Each test starts from a fresh engine with the example's scene setups, and reads what the game prints.
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        Host.RegisterScenes();
        Console.SetOut(output);
    }

    protected static void Load(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Step();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
