// The start: does the host's part of Unity and no more. Registers the scene setups, loads the scene named on
// the command line (MainMenu by default), then reads input lines from stdin and runs frames (see README).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.RegisterScenes();
        Engine.PlayerPrefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        Engine.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Command(line)) Console.WriteLine("? " + line);
        }
    }
}
