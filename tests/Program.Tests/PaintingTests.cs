/*
 * Plays the Painting scene as the player would, using simulated clicks, holds and drags.
 * PaintingTest loads the scene with a seed that decides the job and sets car. Its helpers then
 * pick the colour, hold the up and down buttons, spray rows, grind cut lines and fit replacement
 * parts. PaintingJobs runs whole jobs through to payment, and also tests two components built by
 * hand. PaintingRules checks the conditions and the mistakes.
 */
using System.Collections.Generic;
using System.Linq;
using Painting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Painting scene as the player meets it: the seeds pick the job (Random.value) and what it asks for.
public abstract class PaintingTest : GameTest
{
    /// <summary>
    /// Random.InitState seeds, each named by the job it leads to in this scene.
    /// </summary>
    protected const int MiniCar = 3, TwoBrokenParts = 2, OneBrokenPart = 5;
    protected CarPainting car;

    // The Painting task is the current one; the car has driven in and ordered.
    protected void Arrive(int seed)
    {
        GameSettings.TaskIsComplete((int)TaskSequence.Painting_1);
        Random.InitState(seed);
        Load("Painting");
        // 4 s is enough for the car to drive in and for the order to appear.
        Engine.Run(4);
        car = Engine.Find("Car").GetComponent<CarPainting>();
    }

    protected string Ordered
    {
        // The enum name in lower case is also the name of the colour button to click and of the
        // order sprite.
        get { return car.PaintingColor.ToString().ToLower(); }
    }

    protected static void Hold(string button)
    {
        Hold(button, 1.2f);
    }

    // Takes the spray and moves its nozzle along these rows, one way and back.
    protected static void Spray(float x0, float x1, params float[] rows)
    {
        // The offset from the grip to the nozzle is subtracted from every target, so the nozzle,
        // not the grip, passes over each point.
        Vector3 nozzle = Host.Where("Nozzle") - Host.Where("Spray");
        Host.Down(Host.Where("Spray"));
        // The spray is held for 0.2 s before the first move. Even rows then go from x0 to x1 and
        // odd rows from x1 back to x0.
        Engine.Run(0.2f);
        for (int i = 0; i < rows.Length; i++)
        {
            Host.Move(new Vector3(i % 2 == 0 ? x0 : x1, rows[i], 0) - nozzle);
            Host.Move(new Vector3(i % 2 == 0 ? x1 : x0, rows[i], 0) - nozzle);
        }
        Host.Up();
    }

    // Sprays the rows of the car that lie at these heights of its 110 texture rows.
    protected static void SprayCar(params float[] textureRows)
    {
        Bounds b = Engine.Find("PaintingColor").GetComponent<SpriteRenderer>().bounds;
        // A texture row becomes a world height. Row 55 of 110, for example, is b.min.y + 0.5 *
        // b.size.y. Each row stops 0.05 short of both sides of the sprite.
        Spray(b.min.x + 0.05f, b.min.x + b.size.x - 0.05f, textureRows.Select(r => b.min.y + r / 110 * b.size.y).ToArray());
        Engine.Run(1.5f);
    }

    // The parts of the broken cars: "car1 bottom" .. "car4 door".
    protected static IEnumerable<string> Ids()
    {
        // Gives four cars times PaintingScene.Parts, each written as "car<n> <part>".
        return Enumerable.Range(1, 4).SelectMany(c => PaintingScene.Parts.Select(part => "car" + c + " " + part));
    }

    // The broken part the car shows now, or null.
    protected static string Shown()
    {
        return Ids().FirstOrDefault(id => Engine.Find(id + " line").activeSelf);
    }

    // Drags the grinder along that share of the part's cut line, from where it is.
    protected static void Grind(string part, float from, float to)
    {
        Vector3 at = Host.Where(part + " line");
        // The line is taken as 0.9 wide around its centre. Grind(part, 0, 0.5f), for example,
        // drags from 0.45 left of the centre to 0.05 right of it.
        Host.Down(at + new Vector3(from - 0.45f, 0, 0));
        Host.Move(at + new Vector3(to - 0.45f, 0, 0));
        Host.Up();
        Engine.Run(1);
    }

    // Drags the replacement from the top panel to where that part goes.
    protected static void Fit(string part, string to)
    {
        Host.Down(Host.Where("new " + part));
        Host.Move(Host.Where(to + " spot"));
        Host.Up();
        Engine.Run(0.6f);
    }
}

public class PaintingJobs : PaintingTest
{
    [Fact]
    public void ACarIsRepaintedInTheColourOfItsCloudAndPays()
    {
        Arrive(MiniCar);
        string ordered = Ordered;
        // The order cloud shows the sprite named after the ordered colour.
        Assert.Equal(ordered, Engine.Find("OrderImage").GetComponent<SpriteRenderer>().sprite.name);
        Host.Click(ordered);
        Engine.Run(4.5f);
        Hold("up");
        Engine.Run(3.5f);
        SprayCar(85, 55, 25);
        // The skin name is the colour with a capital first letter plus "Car", so an order of
        // "green" would expect "GreenCar".
        Assert.Equal(char.ToUpper(ordered[0]) + ordered.Substring(1) + "Car", car.CurrentSkeletonCar.skeleton.Skin);
        Engine.Run(1);
        Hold("down");
        Engine.Run(10);
        // Payment is 10 money, the task moves on to Refill_terminal, and the log shows the Hangar
        // loading.
        Assert.Equal(10, GameSettings.GetGameMoney());
        Assert.Equal(TaskSequence.Refill_terminal, GameSettings.GetCurrentTask());
        Assert.Contains("[scene] Hangar", output.ToString());
    }

    [Fact]
    public void ABrokenCarGetsNewPartsInItsOwnColourAndPays()
    {
        Arrive(TwoBrokenParts);
        var parts = new List<string>();
        // Grinds whatever part is shown and waits 1 s after each, until no cut line is active.
        for (string part; (part = Shown()) != null; Engine.Run(1))
        {
            parts.Add(part);
            Grind(part, 0, 0.9f);
        }
        Assert.Equal(2, parts.Count);
        Assert.All(parts, part => Assert.False(Engine.Find(part + " broken").activeSelf));
        // The broken piece's colour is the car's own. After spraying, all five attached slots must
        // match it.
        Color own = Engine.Find(parts[0] + " broken").GetComponent<SpriteRenderer>().color;
        foreach (string part in parts) Fit(part, part);
        Host.Click(Ordered);
        Hold("up");
        Engine.Run(3.5f);
        foreach (string part in parts)
        {
            Vector3 at = Host.Where(part + " spot");
            // One row is sprayed 0.9 wide across each part's spot.
            Spray(at.x - 0.45f, at.x + 0.45f, at.y);
            Engine.Run(1.5f);
        }
        var shown = car.CurrentSkeletonCar.skeleton.Slots.Where(slot => slot.Attachment != null).ToList();
        Assert.Equal(5, shown.Count);
        Assert.All(shown, slot => Assert.Equal(own, slot.Color));
        Engine.Run(1);
        Hold("down");
        Engine.Run(6);
        Assert.Equal(10, GameSettings.GetGameMoney());
        Assert.Equal(TaskSequence.Refill_terminal, GameSettings.GetCurrentTask());
        Assert.Contains("[scene] Hangar", output.ToString());
    }

    [Fact]
    public void APaintingTexturePaintsAndTheOtherErasesUnderTheMouse()
    {
        Kit.MainCamera();
        GameObject picture = Kit.Obj("Picture", null, -2, 0);
        picture.transform.localScale = new Vector3(2, 2, 1);
        Texture2D art = Kit.Art(picture, 64, 64).sprite.texture;
        Kit.Add<global::PaintingTexture>(picture, "radius", 5, "paintColor", Color.red);
        GameObject stencil = Kit.Obj("Stencil", Kit.Obj("Board").transform, 2, 0), loose = Kit.Obj("Loose stencil", null, 2, -2);
        Kit.Art(stencil, 64, 64);
        Kit.Art(loose, 64, 64);
        stencil.AddComponent<Painting.PaintingTexture>().Init(Color.green);
        loose.AddComponent<Painting.PaintingTexture>().Init(Color.green);
        Engine.Step();
        // The press lands 0.32 right of the picture's centre. The radius-5 dot covers pixel 47 but
        // not pixel 39, and the original art texture stays white, so the painting goes onto a
        // different texture.
        Host.Down(Host.Where("Picture") + new Vector3(0.32f, 0, 0));
        Host.Up();
        // Tapping erases the centre of both stencils, the one under Board and the loose one, while
        // a stencil's corner keeps full alpha.
        Host.Tap("Stencil");
        Host.Tap("Loose stencil");
        Texture2D painted = picture.GetComponent<SpriteRenderer>().sprite.texture, erased = stencil.GetComponent<SpriteRenderer>().sprite.texture;
        Assert.Equal(new[] { Color.red, Color.white, Color.white }, new[] { painted.GetPixel(47, 31), painted.GetPixel(39, 31), art.GetPixel(47, 31) });
        Assert.True(erased.GetPixel(31, 31).a == 0 && erased.GetPixel(0, 0).a == 1);
        Assert.Equal(0, loose.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(31, 31).a);
    }

    [Fact]
    public void TheGrinderKeepsToASlantedCutLine()
    {
        Kit.MainCamera();
        var slant = new Texture2D(64, 64);
        // Only the diagonal pixels are white. With the pivot at the centre and 10 pixels per unit,
        // the origin lies on that line.
        for (int i = 0; i < 64; i++) slant.SetPixel(i, i, Color.white);
        Sprite cut = Sprite.Create(slant, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 10);
        GameObject grinder = Kit.Obj("Grinder", null, 3, -3), border = Kit.Obj("Border"), line = Kit.Obj("Line", Kit.Obj("Car").transform);
        Kit.Obj("Spark", grinder.transform);
        border.AddComponent<SpriteRenderer>().sprite = line.AddComponent<SpriteRenderer>().sprite = cut;
        line.AddComponent<BoxCollider2D>();
        Kit.Add<Test.Test>(line, "m_Grinder", grinder, "m_Border", border, "m_Example", border, "m_Broken", Kit.Obj("Broken"), "value", 4,
            "GrinderAnimation", Kit.Skeleton(Kit.Obj("GrinderSkeleton", grinder.transform), "Idle", true, "Idle", 1, "Idle2", 0.3f));
        Engine.Step();
        Host.Down(Vector3.zero);
        Host.Up();
        Engine.Run(0.5f);
        // After 0.5 s the grinder has moved from (3, -3) to the pressed point on the line.
        Assert.True(Host.Where("Grinder") == Vector3.zero);
    }
}

public class PaintingRules : PaintingTest
{
    [Fact]
    public void AColourPickedWhileTheCloudOpensClearsTheOrder()
    {
        GameSettings.TaskIsComplete((int)TaskSequence.Painting_1);
        Random.InitState(MiniCar);
        Load("Painting");
        while (!output.ToString().Contains("MakeOrder")) Engine.Step();
        car = Engine.Find("Car").GetComponent<CarPainting>();
        Host.Click(Ordered);
        Engine.Run(1);
        Assert.Null(Engine.Find("OrderImage").GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void AnotherColourThanTheCloudsIsAMistake()
    {
        Arrive(MiniCar);
        Vector3 driver = Host.Where("miniCar driver");
        Host.Click(PaintingScene.Colors.First(c => c != Ordered));
        Engine.Run(4.5f);
        // A wrong colour plays a mistake sound, leaves the driver where he is, and keeps the
        // control panel hidden.
        Assert.Contains("[audio] mistake_", output.ToString());
        Assert.True(Host.Where("miniCar driver") == driver);
        Assert.False(Engine.Find("ControlPanel").activeSelf);
    }

    [Fact]
    public void AMiniCarIsRepaintedOnlyOnceNinetyPercentOfItIsPainted()
    {
        Arrive(MiniCar);
        string before = car.CurrentSkeletonCar.skeleton.Skin;
        Host.Click(Ordered);
        Engine.Run(4.5f);
        Hold("up");
        Engine.Run(3.5f);
        // Rows 85, 55 and 33 fall short of 90 %, so the skin stays unchanged and PaintingColor is
        // still shown. Row 20 then pushes the share over 90 %.
        SprayCar(85, 55, 33);
        Assert.Equal(before, car.CurrentSkeletonCar.skeleton.Skin);
        Assert.True(Engine.Find("PaintingColor").activeSelf);
        SprayCar(20);
        Assert.NotEqual(before, car.CurrentSkeletonCar.skeleton.Skin);
    }

    [Fact]
    public void APartComesOffOnlyOnceNinetyPercentOfItsLineIsCut()
    {
        Arrive(OneBrokenPart);
        string part = Shown();
        Vector3 piece = Host.Where(part + " broken");
        // Half the line leaves the part shown and the broken piece in place. Going on from 0.5 to
        // 0.9 finishes the cut.
        Grind(part, 0, 0.5f);
        Assert.Equal(part, Shown());
        Assert.True(Host.Where(part + " broken") == piece);
        Grind(part, 0.5f, 0.9f);
        Engine.Run(1);
        Assert.Null(Shown());
        Assert.False(Engine.Find(part + " broken").activeSelf);
    }

    [Fact]
    public void AWrongPartOrAWrongSpotSlidesBack()
    {
        Arrive(OneBrokenPart);
        string part = Shown();
        Grind(part, 0, 0.9f);
        Engine.Run(2);
        // The decoy is another part whose replacement is shown, and elsewhere is another part of
        // the same car. Both wrong fits must slide back home, and each plays one "detali no"
        // sound.
        string decoy = Ids().First(id => id != part && Engine.Find("new " + id).activeSelf);
        string elsewhere = Ids().First(id => id != part && id.Split(' ')[0] == part.Split(' ')[0]);
        Vector3 home = Host.Where("new " + part), decoyHome = Host.Where("new " + decoy);
        Fit(decoy, part);
        Fit(part, elsewhere);
        Assert.True(Host.Where("new " + decoy) == decoyHome && Host.Where("new " + part) == home);
        Assert.Equal(2, output.ToString().Split("[audio] detali no").Length - 1);
        // The right fit hides the replacement's image after 0.5 s and brings the colour panel in.
        Assert.True(Engine.Find("new " + part).GetComponent<Image>().enabled);
        Fit(part, part);
        Engine.Run(0.5f);
        Assert.False(Engine.Find("new " + part).GetComponent<Image>().enabled);
        Assert.True(Host.Where("ColorPanel") == Host.Where("color panel in"));
    }
}
