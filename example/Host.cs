// The host's input: the lines the example reads, as calls the tests use too.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps one pointer position across calls, so a Move starts where the last Down or Move left the
/// pointer.
/// </summary>
public static class Host
{
    /// <summary>
    /// This is the world position last sent to the engine. Down and each Move step set it, and Up
    /// leaves it as it is.
    /// </summary>
    static Vector3 pointer;

    // Every class named <Scene>Scene with a static Build() is the setup of the scene <Scene>.
    public static void RegisterScenes()
    {
        foreach (Type type in typeof(Host).Assembly.GetTypes())
        {
            MethodInfo build = type.GetMethod("Build", BindingFlags.Public | BindingFlags.Static);
            // GetMethod returns null when a type has no public static Build, so such types are
            // skipped. CreateDelegate then needs Build to take no arguments and return void.
            if (type.Name.EndsWith("Scene") && build != null)
            {
                // Strips the five-letter suffix, so CarWashScene registers as "CarWash".
                Engine.RegisterScene(type.Name.Substring(0, type.Name.Length - 5), (Action)build.CreateDelegate(typeof(Action)));
            }
        }
    }

    public static bool Command(string line)
    {
        // Returns false only for an unknown first word. Blank lines and lines starting with # are
        // accepted and do nothing.
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        // The argument is everything after the command word, trimmed, so names with spaces stay
        // whole: "tap Character run" gives "Character run".
        string arg = line.Trim().Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "tap": Tap(arg); return true;
            case "down": Down(At(w)); return true;
            case "move": Move(At(w)); return true;
            case "up": Up(); return true;
            case "click": Click(arg); return true;
            // An invariant-culture parse reads "0.5" the same in every locale. A malformed number
            // throws out of Command.
            case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
            case "show": Console.WriteLine(Show(arg)); return true;
            // One Step after loading runs the new scene's first frame, as Program does at startup.
            case "scene": Engine.LoadScene(arg); Engine.Step(); return true;
        }
        return false;
    }

    static Vector3 At(string[] w)
    {
        float x, y;
        // Exactly two numeric words are coordinates: "down 1.5 -2" gives (1.5, -2, 0). Anything
        // else is rejoined with single spaces and looked up as an object name.
        if (w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return new Vector3(x, y, 0);
        return Where(string.Join(" ", w, 1, w.Length - 1));
    }

    public static Vector3 Where(string name)
    {
        GameObject go = Engine.Find(name);
        // Unlike Show, an unknown name is an error here.
        if (go == null) throw new ArgumentException("no object " + name);
        return go.transform.position;
    }

    public static void Tap(string name)
    {
        Down(Where(name));
        // The press is held for 0.1 s of engine time before release.
        Engine.Run(0.1f);
        Up();
    }

    public static void Down(Vector3 world)
    {
        pointer = world;
        Engine.PointerDown(world);
        Engine.Step();
    }

    // Drags the pointer there over a few frames.
    public static void Move(Vector3 world)
    {
        Vector3 from = pointer;
        // Ten equal steps, one frame each. From (0,0) to (10,0), the pointer visits 1, 2, …, 10,
        // and the last step lands exactly on the target.
        for (int i = 1; i <= 10; i++)
        {
            pointer = Vector3.Lerp(from, world, i / 10f);
            Engine.PointerMove(pointer);
            Engine.Step();
        }
    }

    public static void Up()
    {
        Engine.PointerUp();
        Engine.Step();
    }

    public static void Click(string name)
    {
        Button button = Engine.Find(name).GetComponent<Button>();
        // Invokes the listeners directly, without any pointer events, and only when the button is
        // active, enabled and interactable. The frame is stepped either way.
        if (button.isActiveAndEnabled && button.interactable) button.onClick.Invoke();
        Engine.Step();
    }

    public static string Show(string name)
    {
        GameObject go = Engine.Find(name);
        if (go == null) return name + ": none";
        Transform t = go.transform;
        // Position is world space, while rotation and scale are local. A SpriteRenderer and an
        // Image can each append their own color.
        string s = name + ": active=" + go.activeSelf + " position=" + t.position + " rotation=" + t.localRotation.eulerAngles + " scale=" + t.localScale;
        SpriteRenderer r = go.GetComponent<SpriteRenderer>();
        if (r != null) s += " sprite=" + (r.sprite != null ? r.sprite.name : "none") + " color=" + r.color;
        Image image = go.GetComponent<Image>();
        if (image != null) s += " color=" + image.color;
        Text text = go.GetComponent<Text>();
        if (text != null) s += " text=" + text.text;
        return s;
    }
}
