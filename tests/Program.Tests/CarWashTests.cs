/*
 * Plays the CarWash scene through simulated pointer input. A car parks, and the sponge or the hose
 * is dragged across it. The tests then measure how much of the dirt or foam mask's render texture
 * has been cut, and follow the timed rinse, the foam, the spotlights, the car leaving, and the
 * Hangar scene loading. Helpers use Kit.Get to read members by name, such as the game manager's
 * currentCar and a material's props.
 */
using System.Collections.Generic;
using System.Linq;
using CarWash;
using UnityEngine;
using Xunit;

public class CarWashTests : GameTest
{
    // The car has parked, ordered and its dirt mask has started.
    static CarCarWash CarParks()
    {
        Load("CarWash");
        // After 4 s the car has parked and ordered, so currentCar is set.
        Engine.Run(4);
        return (CarCarWash)Kit.Get(Engine.Find("GameManager").GetComponent<GameManager>(), "currentCar");
    }

    // Holds the sponge and rubs along the rows of the 4 x 2 car, left to right and back.
    static void Rub(params float[] rows)
    {
        // Presses on the sponge and leaves the finger down; the caller lifts it. Each row is two
        // moves: even rows go from x -2 to 2 and odd rows go back from 2 to -2. So Rub(-0.66f, 0,
        // 0.66f) goes left to right, then right to left, then left to right.
        Host.Down(Host.Where("Sponge"));
        for (int i = 0; i < rows.Length; i++)
        {
            Host.Move(new Vector3(i % 2 == 0 ? -2 : 2, rows[i], 0));
            Host.Move(new Vector3(i % 2 == 0 ? 2 : -2, rows[i], 0));
        }
    }

    static void RubAll()
    {
        Rub(-0.66f, 0, 0.66f);
        Host.Up();
    }

    // The part of the mask cut so far.
    static float Cleaned(MaskCarWash mask)
    {
        // Makes the mask camera's target texture active so ReadPixels copies it into a 110 x 110
        // texture, then clears active again.
        RenderTexture.active = mask.GetComponent<Camera>().targetTexture;
        var read = new Texture2D(110, 110);
        read.ReadPixels(new Rect(0, 0, 110, 110), 0, 0);
        RenderTexture.active = null;
        // Pixels with any alpha count as cut, and 12100 = 110 x 110 turns the count into a share.
        return read.GetPixels().Count(c => c.a > 0) / 12100f;
    }

    static bool Watering()
    {
        return Engine.Find("Water1").GetComponent<ParticleSystem>().isPlaying;
    }

    static float DirtAlpha(CarCarWash car)
    {
        // The material's properties are read from its "props" dictionary; _Alpha is stored there
        // as a float.
        var props = (Dictionary<string, object>)Kit.Get(car.Dirt.dust.GetComponent<Renderer>().material, "props");
        return (float)props["_Alpha"];
    }

    static bool SpongeReady()
    {
        // The sponge counts as ready only when it is active and back to full scale on x.
        return Engine.Find("Sponge").activeSelf && Engine.Find("Sponge").transform.localScale.x >= 1;
    }

    [Fact]
    public void TheSpongeScrubsTheDirtOffTheRinseBringsTheFoamAndWipedOffTheCarLeavesUnderTheSpotlights()
    {
        CarCarWash car = CarParks();
        Assert.Equal(Vector3.zero, car.transform.position);
        Assert.True(SpongeReady());
        RubAll();
        Assert.True(Cleaned(car.Dirt) >= 0.7f);
        Engine.Run(1.2f);
        Assert.True(car.Dirt.IsImageShown);
        // The log must show "Tween kill" once the dirt is done.
        Assert.Contains("Tween kill", output.ToString());
        Engine.Run(1);
        // The rinse starts about 1 s after the dirt image shows. The foam stays transparent during
        // the rinse and is opaque once the water stops.
        Assert.True(Watering());
        Assert.Equal(0f, car.FoamSprite.color.a);
        Engine.Run(6);
        Assert.False(Watering());
        Assert.Equal(1f, car.FoamSprite.color.a);
        Engine.Run(3);
        Assert.True(SpongeReady());
        Assert.Equal(0f, car.FoamSprite.color.a);
        // After the rinse the sponge works on the foam mask instead of the dirt.
        Assert.Same(car.Foam, Kit.Get(Engine.Find("Sponge").GetComponent<FloorCloth>(), "curMask"));
        RubAll();
        Engine.Run(2.2f);
        Assert.True(car.Foam.IsImageShown);
        Assert.All(new[] { "SpotLight1", "SpotLight2", "SpotLight3" }, s => Assert.True(Engine.Find(s).activeSelf));
        Engine.Run(1.5f);
        Assert.False(Engine.Find("SpotLight1").activeSelf);
        // The car has moved right, away from its parking spot at the origin.
        Assert.True(car.transform.position.x > 0);
    }

    [Fact]
    public void LeftAloneTheDirtEndsAfter30SecondsAndAfterTwoCarsTheHangarLoads()
    {
        GameSettings.TaskIsComplete((int)TaskSequence.CarWash_1);
        CarCarWash car = CarParks();
        // At 28 s nothing is washing yet. By 31 s the 30 s limit has passed and the rinse starts,
        // even though the dirt was never rubbed off.
        Engine.Run(28);
        Assert.False(Watering());
        Engine.Run(3);
        Assert.True(Watering());
        Assert.False(car.Dirt.IsImageShown);
        Engine.Run(9);
        Assert.Equal(0f, DirtAlpha(car));
        Assert.True(SpongeReady());
        RubAll();
        Engine.Run(11);
        // The scene change is checked through the "[scene] Hangar" line in the log, which must not
        // appear until the last rub.
        Assert.DoesNotContain("[scene] Hangar", output.ToString());
        Assert.True(SpongeReady());
        RubAll();
        Engine.Run(12);
        Assert.True(SpongeReady());
        RubAll();
        Engine.Run(8);
        Assert.Contains("[scene] Hangar", output.ToString());
        // Finishing moves the task on to Workshop_motor and clears the firstCarWash flag.
        Assert.Equal(TaskSequence.Workshop_motor, GameSettings.GetCurrentTask());
        Assert.False(GameSettings.FirstGameState(firstGame.firstCarWash));
    }

    // The leftover hose: handed the dirt and shown, its stream's animation events switch the mask on and off.
    [Fact]
    public void TheHoseGivenTheDirtWashesItWhileItsStreamRuns()
    {
        CarCarWash car = CarParks();
        var hose = Engine.Find("Hose").GetComponent<WaterController>();
        hose.SetCleaningPosition(car.Dirt);
        hose.ShowTube();
        Engine.Run(2.1f);
        // After 2.1 s the hose has reached the HoseShown spot.
        Assert.Equal(Host.Where("HoseShown"), Host.Where("Hose"));
        Host.Down(Host.Where("Hose"));
        Host.Move(new Vector3(-2, 0, 0));
        Host.Move(new Vector3(2, 0, 0));
        float washed = Cleaned(car.Dirt);
        Assert.True(washed > 0.2f);
        // Hiding the hose in the middle of the drag must stop all cutting. The moves along the top
        // row leave the cut share exactly as it was.
        hose.HideTube();
        Host.Move(new Vector3(2, 0.66f, 0));
        Host.Move(new Vector3(-2, 0.66f, 0));
        Host.Up();
        Assert.Equal(washed, Cleaned(car.Dirt));
        Assert.DoesNotContain("mask null", output.ToString());
    }

    // Only the finger over the car cuts; what was cut stays when the sponge is let go; the dirt goes at 70 %.
    [Fact]
    public void RubbingCleansOnlyTheCarKeepsWhatIsDoneAndEndsAt70Percent()
    {
        CarCarWash car = CarParks();
        Host.Down(Host.Where("Sponge"));
        // These points lie outside the car, and the press starts off the car, so nothing is cut.
        Host.Move(new Vector3(5, 3, 0));
        Host.Move(new Vector3(-5, 3, 0));
        Host.Move(new Vector3(-5, -3, 0));
        Host.Up();
        Assert.Equal(0f, Cleaned(car.Dirt));
        Rub(-0.66f, 0);
        Host.Up();
        // Two of the three rows cut between 40 % and 69 %. That is below the 70 % limit, so the
        // dirt image stays hidden and the finger hint is active.
        Assert.InRange(Cleaned(car.Dirt), 0.4f, 0.69f);
        Engine.Run(3.1f);
        Assert.False(car.Dirt.IsImageShown);
        Assert.True(Engine.Find("Finger").activeSelf);
        Rub(0.66f);
        Host.Up();
        Assert.True(Cleaned(car.Dirt) >= 0.7f);
        Engine.Run(1.2f);
        Assert.True(car.Dirt.IsImageShown);
    }
}
