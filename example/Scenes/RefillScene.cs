// The gas station (Refill.GameManager): the car parks at x = -2 with its tank at (-0.5, -1.7); the pistols slide in
// at the bottom right, the worker walks from the station (right) to the car; the fuel machine slides in at the
// centre; the check-out or the card terminal (task "terminal") opens over it. Fuel 10-39 at 2 a unit: the price
// (2 x fuel + 1) fits the terminal's two digits. The pistol button (FuelPistolBtnController) waits at the top left,
// its target is the car's tank.
using System.Collections.Generic;
using Refill;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the refill scene in one pass: each object is created in code and wired into its component
/// by field name. The Refill.GameManager added near the end receives references to almost
/// everything made above it.
/// </summary>
public static class RefillScene
{
    public static void Build()
    {
        // Kept so it can be passed to GameManager as mainCamera.
        Camera camera = Kit.MainCamera();

        // The car starts at x -14, the same point as CarStart. It drives to CarParking at (-2, -2)
        // and later to CarFinish at x 16.
        GameObject carObj = Kit.Obj("Car", null, -14, -2);
        // Parented to the car so it travels with it. The offset (1.5, 0.3) only reaches the tank
        // point once the car stands at CarParking: -2 + 1.5 = -0.5 and -2 + 0.3 = -1.7.
        GameObject tank = Kit.Obj("Tank", carObj.transform, 1.5f, 0.3f);
        var tankColl = tank.AddComponent<BoxCollider2D>();
        GameObject driverObj = Kit.Obj("Driver", carObj.transform, 0, 0.5f);
        // SkeletonOf takes name and seconds in pairs, so the driver gets a single 1-second
        // HandWaveShort.
        SkeletonOf(driverObj, "HandWaveShort", 1f);
        // Kit.Add takes alternating field names and values after the object. fuelCountMin 10 and
        // fuelCountMax 39 bound the fuel asked for. With the machine's coefficient of 2, the
        // smallest order of 10 prices at 2 x 10 + 1 = 21.
        var car = Kit.Add<Refill.Car>(carObj, "fa", SkeletonOf(carObj, "Stopping", 0.5f), "driver", driverObj.AddComponent<Driver>(),
            "parking", Kit.Obj("CarParking", null, -2, -2).transform, "start", Kit.Obj("CarStart", null, -14, -2).transform,
            "finish", Kit.Obj("CarFinish", null, 16, -2).transform, "speed", 3f, "fuelCountMin", 10, "fuelCountMax", 39,
            "Tank", tank.transform);

        GameObject cloudObj = Kit.Obj("Cloud", null, -3, 2.5f);
        GameObject fuelType = Kit.Obj("FuelType", cloudObj.transform);
        Kit.Art(fuelType, 80, 80);
        // The four sprite fields are named after the four FuelType values, so each fuel kind has
        // its own picture.
        var cloud = Kit.Add<Cloud>(cloudObj, "cloud", SkeletonOf(Kit.Obj("CloudSkeleton", cloudObj.transform), "Idle", 0.5f, "Idle3", 0.5f),
            "spriteRendererTypeFuelType", fuelType.GetComponent<SpriteRenderer>(), "textFuelCountUI", Ui<Text>("FuelCount", cloudObj.transform, 0, 1),
            "red", Kit.Sprite("red"), "blue", Kit.Sprite("blue"), "yellow", Kit.Sprite("yellow"), "green", Kit.Sprite("green"));

        // The panel starts at y -8. GameManager receives PistolPanelShown at (4, -4) as the
        // position to move it to.
        GameObject panel = Kit.Obj("PistolPanel", null, 4, -8);
        var pistols = new List<PistolController>();
        // The array order fixes each pistol's slot through pistols.Count * 1.2 - 1.8. Red lands at
        // -1.8, blue at -0.6, yellow at 0.6 and green at 1.8, centred on the panel.
        foreach (FuelType type in new[] { FuelType.red, FuelType.blue, FuelType.yellow, FuelType.green })
        {
            GameObject p = Kit.Obj("Pistol_" + type, panel.transform, pistols.Count * 1.2f - 1.8f, 0);
            Kit.Art(p, 60, 100);
            pistols.Add(Kit.Add<PistolController>(p, "type", type, "speed", 10f));
        }
        // Kept inactive and handed to GameManager as its "pistol" object.
        GameObject sign = Kit.Obj("PistolSign", null, 4, -2.8f);
        sign.SetActive(false);

        // Placed exactly at StartPoint (6, -1), so the worker begins at the start of its route.
        GameObject workerObj = Kit.Obj("Worker", null, 6, -1);
        workerObj.AddComponent<SpriteRenderer>();
        workerObj.AddComponent<UnityToolbag.SortingLayerExposed>();
        var anim = Kit.Add<AnimationManager>(Kit.Obj("AnimationManager"), "worker", workerObj.transform, "workerSpeed", 2f,
            "StartPoint", Kit.Obj("StartPoint", null, 6, -1).transform, "CarPoint", Kit.Obj("CarPoint", null, 0.5f, -1.5f).transform,
            "GasStationPointRed", Kit.Obj("GasStationPointRed", null, 4.5f, 0).transform,
            "GasStationPointBlue", Kit.Obj("GasStationPointBlue", null, 5.5f, 0).transform,
            "GasStationPointYellow", Kit.Obj("GasStationPointYellow", null, 6.5f, 0).transform,
            "GasStationPointGreen", Kit.Obj("GasStationPointGreen", null, 7.5f, 0).transform);
        // Both skeletons were created by SkeletonOf above and are fetched back with GetComponent
        // instead of being kept in locals.
        anim.Car = carObj.GetComponent<Spine.Unity.SkeletonAnimation>();
        anim.Driver = driverObj.GetComponent<Spine.Unity.SkeletonAnimation>();
        anim.Worker = SkeletonOf(workerObj, "AssistantForGasStationUp", 0.8f, "AssistantForGasStationDown", 0.8f,
            "AssistantForCarUp", 0.8f, "AssistantForCarDown", 0.8f, "Idle1", 1f);
        anim.GasStation = SkeletonOf(Kit.Obj("GasStation", null, 6, 1.5f));
        // The list holds all four skeletons in the order Car, Driver, Worker, GasStation.
        anim.animations = new List<Spine.Unity.SkeletonAnimation> { anim.Car, anim.Driver, anim.Worker, anim.GasStation };

        // The machine is created at (0, -12, -3), the same position as its MachineHidden point, so
        // it starts off screen. MachineShown at (0, 0, -3) is where it slides in.
        GameObject machine = Kit.Obj("Machine", null, 0, -12, -3);
        // This one lamp is used three times: as startButton (its RectTransform), as
        // startButtonImage, and, with an added SpriteTouchHandler, as StartButton.
        RectTransform startLamp = Ui<Image>("Start", machine.transform, 1, -1.5f).transform as RectTransform;
        // The "buttons" array is passed empty. Only Start at (1, -1.5) and Clear at (-1, -1.5) get
        // touch handlers.
        var gasStation = Kit.Add<GasStationManager>(machine, "money", Ui<Text>("Money", machine.transform, 0, 1.5f),
            "fuel", Ui<Text>("Fuel", machine.transform, 0, 0.5f), "slider", Ui<Slider>("Slider", machine.transform, 0, -0.5f),
            "coefficient", 2f, "speed", 10f, "startButton", startLamp, "startButtonImage", startLamp.GetComponent<Image>(),
            "greenStartButton", Kit.Sprite("StartGreen"), "redStartButton", Kit.Sprite("StartRed"),
            "panel", Kit.Add<PanelController>(machine, "showPoint", Kit.Obj("MachineShown", null, 0, 0, -3).transform,
                "hidePoint", Kit.Obj("MachineHidden", null, 0, -12, -3).transform),
            "buttons", new SpriteTouchHandler[0], "StartButton", startLamp.gameObject.AddComponent<SpriteTouchHandler>(),
            "ClearButton", Kit.Add<SpriteTouchHandler>(Ui<Image>("Clear", machine.transform, -1, -1.5f).gameObject));

        GameObject fade = Kit.Obj("FadeScreen", null, 0, 0, -8);
        Kit.Art(fade, 2000, 1200).color = Color.black;

        GameObject checkOut = Kit.Obj("CheckOut");
        GameObject pay = Kit.Obj("Pay", checkOut.transform, 0, -2, -5);
        Kit.Art(pay, 200, 100);
        Kit.Add<CheckOutController>(checkOut, "price", Ui<Text>("Price", checkOut.transform, 0, 1), "payButton", pay.AddComponent<SpriteTouchHandler>());
        // Deactivated after its fields are set, so it stays hidden until switched on.
        checkOut.SetActive(false);

        GameObject term = Kit.Obj("Terminal");
        GameObject card = Kit.Obj("Card", term.transform, -4, -2, -5);
        Kit.Art(card, 120, 80);
        GameObject cardSlot = Kit.Obj("CardSlot", term.transform, 3, 2, -5);
        // Scaled to 0.8 and handed to TerminalManager as its help image.
        cardSlot.transform.localScale = Vector3.one * 0.8f;
        GameObject finger = Kit.Obj("Finger", term.transform, -4, -3, -6);
        finger.SetActive(false);
        // One Text object is shared: both TerminalManager and the Terminal keypad receive it as
        // "DisplayTask".
        Text task = Ui<Text>("TaskDisplay", term.transform, 0, 4);
        var terminal = Kit.Add<TerminalManager>(term, "card", Kit.Add<SpriteTouchHandler>(card, "dragOnTouch", true, "turnBack", true,
            "speed", 10f, "positionZ", -5f), "helpImage", cardSlot.transform, "finger", finger.AddComponent<FingerSwipe>(), "DisplayTask", task);
        RectTransform tStart = Ui<Image>("TerminalStart", term.transform, 2, -3).transform as RectTransform;
        tStart.gameObject.AddComponent<Animator>();
        var keypad = Kit.Add<Terminal>(term, "DisplayTask", task, "DisplayMashine", Ui<Text>("Display", term.transform, 0, 2),
            "DisplayImage", Ui<Image>("Screen", term.transform, 0, 2), "startButton", tStart, "startButtonImage", tStart.GetComponent<Image>(),
            "greenStartButton", Kit.Sprite("TerminalGreen"), "redStartButton", Kit.Sprite("TerminalRed"));
        // This is set only now because the keypad is added after TerminalManager, so it did not
        // exist when TerminalManager was built.
        Kit.Set(terminal, "terminal", keypad);
        // Keys are laid out by i % 5 - 2 across (columns -2 to 2) and -1 - i / 5 down, using
        // integer division for two rows. For example, key 7 sits at (0, -2).
        for (int i = 0; i < 10; i++)
        {
            // A fresh copy is made for each pass. All lambdas would otherwise share the single
            // loop variable i and each would see 10 after the loop ends.
            int digit = i;
            Ui<Button>("Key" + i, term.transform, i % 5 - 2, -1 - i / 5).onClick.AddListener(() => keypad.Button(digit));
        }
        // The same object serves as the keypad's startButton RectTransform and as this clickable
        // Button.
        tStart.gameObject.AddComponent<Button>().onClick.AddListener(keypad.StartButton);
        Ui<Button>("TerminalClear", term.transform, -2, -3).onClick.AddListener(keypad.ClearButton);
        term.SetActive(false);

        Kit.Add<Refill.TutorialManager>(Kit.Obj("TutorialManager"), "timeWait", 10f);

        Kit.Add<Refill.GameManager>(Kit.Obj("GameManager"), "car", car, "pistolControllers", pistols, "gasStationManager", gasStation,
            "mainCamera", camera, "startCameraPoint", Kit.Obj("CameraStart", null, 0, 3, -10).transform,
            "endCameraPoint", Kit.Obj("CameraEnd", null, 0, 0, -10).transform, "pistolPanalPosition", Kit.Obj("PistolPanelShown", null, 4, -4).transform,
            "pistolPanel", panel.transform, "stars", Kit.Obj("Stars").AddComponent<ParticleSystem>(), "pistol", sign, "cloud", cloud,
            "audioPlay", true, "fadeScreen", fade.AddComponent<OBTAVEL_Prototype.FadeScreen>(), "gasStation", machine, "checkOut", checkOut,
            "terminalManager", terminal);

        // The button is a child of a slot at (-7, 4, -5), so it sits at the slot's position.
        GameObject button = Kit.Obj("PistolButton", Kit.Obj("PistolButtonSlot", null, -7, 4, -5).transform);
        Kit.Art(button, 60, 100);
        // Scaled to 0.8 of its 60 x 100 art. The BoxCollider2D gives it a touchable area.
        button.AddComponent<BoxCollider2D>();
        button.transform.localScale = Vector3.one * 0.8f;
        button.AddComponent<FuelPistolBtnController>().pistol_coll = tankColl;
    }

    // A skeleton with no starting animation: the animations the scene waits on, name and seconds.
    static Spine.Unity.SkeletonAnimation SkeletonOf(GameObject go, params object[] animations)
    {
        // The params array is passed on unchanged, so callers must alternate an animation name
        // with its seconds.
        return Kit.Skeleton(go, null, false, animations);
    }

    /// <summary>
    /// Creates a child at the given local position, adds the component T and returns it. The caller
    /// reaches the object through .gameObject or .transform.
    /// </summary>
    static T Ui<T>(string name, Transform parent, float x, float y) where T : Component
    {
        return Kit.Obj(name, parent, x, y).AddComponent<T>();
    }
}
