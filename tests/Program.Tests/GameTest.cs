using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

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

    // Presses on the named object, drags it there and lets go.
    protected static void Drag(string name, Vector3 to)
    {
        Host.Down(Host.Where(name));
        Host.Move(to);
        Host.Up();
    }

    protected static void Hold(string name, float seconds)
    {
        Host.Down(Host.Where(name));
        Engine.Run(seconds);
        Host.Up();
    }

    protected static string Text(string name)
    {
        return Engine.Find(name).GetComponent<Text>().text;
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
