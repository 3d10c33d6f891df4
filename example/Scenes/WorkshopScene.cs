// The Workshop scene: the car with the broken motor (CarRepairsManager), the engine bay (BrokenMotorManager with
// the engine parts, their panel and the water/oil bottles), the gear puzzle (CogwheelManager with a level prefab)
// and the wiring puzzle (PipingManager with a level prefab), each under its own parent as Workshop.GameManager
// switches them.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Workshop;

/// <summary>
/// Builds the Workshop scene in code. Each puzzle's objects go under its own parent, and the
/// managers are wired by field name into Workshop.GameManager at the end.
/// </summary>
public static class WorkshopScene
{
    /// <summary>
    /// parts and partPlaces are index-aligned, one place per part, six entries each. Every per-part
    /// array in Build is sized by parts.Length and filled by the same index.
    /// </summary>
    static readonly string[] parts = { "motor", "battery", "filter1", "filter2", "water1", "water2" };
    static readonly Vector2[] partPlaces = { new Vector2(-3, 0), new Vector2(3, 0), new Vector2(-1, 1.5f), new Vector2(1, 1.5f), new Vector2(-1, -1.5f), new Vector2(1, -1.5f) };

    public static void Build()
    {
        Camera cam = Kit.MainCamera();
        GameObject tutorial = Kit.Obj("TutorialManager");
        // Scaled to 20 x 12 at z -5. Its renderer is tinted black and passed to GameManager as
        // blackScreen.
        GameObject blackScreen = Kit.Obj("BlackScreen", null, 0, 0, -5);
        blackScreen.transform.localScale = new Vector3(20, 12, 1);
        SpriteRenderer black = Kit.Art(blackScreen);
        black.color = Color.black;

        // The engine bay.
        Transform bay = Parent("BrokenMotor");
        GameObject hood = Kit.Obj("Hood", bay, 0, 3.5f, 0.5f);
        Kit.Art(hood, 300, 100);
        Animator hoodAnimator = hood.AddComponent<Animator>();
        var details = new DetailController[parts.Length];
        var lights = new SpriteRenderer[parts.Length];
        var lightImages = new Sprite[parts.Length];
        var buttons = new ChooseDetail[parts.Length];
        GameObject newDetail = Kit.Obj("NewDetail", bay, 0, -6);
        newDetail.AddComponent<SpriteRenderer>();
        NewDetail newPart = Kit.Add<NewDetail>(newDetail);
        newDetail.SetActive(false);
        PanelController panel = Panel("DetailsPanel", bay);
        // The row's 0.01 scale turns local units into hundredths. A button at local x 1180
        // therefore sits 11.8 units to the right of the row.
        Transform row = Kit.Obj("Buttons", panel.transform, -2.5f).transform;
        row.localScale = new Vector3(0.01f, 0.01f, 1);
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject part = Kit.Obj(parts[i] + "Part", bay, partPlaces[i].x, partPlaces[i].y);
            Kit.Art(part, 150, 150);
            // Sprite names are built from the part name, e.g. "new motor" and "broken motor".
            details[i] = Kit.Add<DetailController>(part, "detailName", parts[i], "newDetail", Kit.Sprite("new " + parts[i]), "brokenDetail", Kit.Sprite("broken " + parts[i]), "cameraMain", cam, "speed", 10f);
            // The highlight renderer shares the part's place and sits at z 0.1. Its sprite is
            // given separately in lightImages, at 170 pixels against the part's 150.
            lights[i] = Kit.Obj(parts[i], bay, partPlaces[i].x, partPlaces[i].y, 0.1f).AddComponent<SpriteRenderer>();
            lightImages[i] = Kit.Sprite(parts[i], 170, 170);
            // The field name is derived from the part name: "filter1" becomes "filter_1", "water2"
            // becomes "water_2", and "motor" stays unchanged. Every "1" or "2" in a name is
            // rewritten.
            Kit.Set(newPart, parts[i].Replace("1", "_1").Replace("2", "_2"), Kit.Sprite("new " + parts[i]));
            GameObject button = Kit.Obj(parts[i] + "Button", row, 1180);
            Kit.Art(button, 100, 100);
            // The collider is set to 130 x 130, larger than the 100 x 100 art.
            button.AddComponent<BoxCollider2D>().size = new Vector2(130, 130);
            // buttonID is the index into parts, so a button and its DetailController share one
            // index.
            buttons[i] = Kit.Add<ChooseDetail>(button, "buttonID", i, "DetailID", parts[i]);
        }
        SpriteTouchHandler fixMotor = Button("FixMotor", bay, -2, 3.5f);
        SpriteTouchHandler fixWire = Button("FixWire", bay, 2, 3.5f);

        GameObject waterOil = Kit.Obj("WaterOilManager", bay);
        Transform bottles = Kit.Obj("WaterOilPanel", bay, 0, -7).transform;
        // Each place is used three times: for the pour skeleton, for the image, and as the
        // bottle's start position.
        Vector3 oilPlace = new Vector3(-5, 2, 0), waterPlace = new Vector3(5, 2, 0);
        // The bottle panel moves between WaterOilHidden at y -7 and WaterOilShown at y -4.
        // BottlesGone at y -8 is a separate point below both.
        WaterOilManager waterOilManager = Kit.Add<WaterOilManager>(waterOil, "waterOilPanel", bottles,
            "visiblePositionWaterOilPanel", Point("WaterOilShown", bay, 0, -4), "invisiblePositionWaterOilPanel", Point("WaterOilHidden", bay, 0, -7),
            "oil", Pour("oil", bay, oilPlace), "water", Pour("water", bay, waterPlace),
            "newOil", Bottle("NewOil", bottles, -1, 0.5f, WaterOil.oil), "newWater", Bottle("NewWater", bottles, 1, 0.45f, WaterOil.water),
            "imageOil", Image("OilImage", bay, oilPlace), "imageWater", Image("WaterImage", bay, waterPlace),
            "HideOilWaterBottles", Point("BottlesGone", bay, 0, -8), "startOilPosition", oilPlace, "startWaterPosition", waterPlace);

        // The gear puzzle: the level prefab (three axes, each with the four gears it can take) and the panel gears.
        Transform cogParent = Parent("Cogwheel");
        // teeth and radius are index-aligned per gear size. Art is radius x 200 pixels, so the
        // largest gear is (int)(2.4 x 200) = 480 pixels across.
        int[] teeth = { 18, 14, 10, 8 };
        float[] radius = { 2.4f, 1.95f, 1.3f, 1.05f };
        float[] axisX = { -4, 0, 3 };
        var gearArt = new Sprite[teeth.Length];
        var panelGears = new List<CogwheelController>();
        for (int i = 0; i < teeth.Length; i++)
        {
            gearArt[i] = Kit.Sprite("gear_" + i, (int)(radius[i] * 200), (int)(radius[i] * 200));
            // The panel gears stack at x 7.5, at y 3, 1, -1 and -3, shown at 0.3 scale.
            GameObject gear = Kit.Obj("gear_" + i, cogParent, 7.5f, 3 - 2 * i);
            gear.AddComponent<SpriteRenderer>().sprite = gearArt[i];
            gear.AddComponent<BoxCollider2D>();
            gear.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            panelGears.Add(gear.AddComponent<CogwheelController>());
        }
        GameObject cogLevel = Engine.Prefab(Kit.Obj("CogLevel"));
        var axes = new List<AxisController>();
        for (int a = 0; a < axisX.Length; a++)
        {
            GameObject axis = Kit.Obj("Axis" + (a + 1), cogLevel.transform, axisX[a]);
            Kit.Art(axis, 60, 60);
            axis.AddComponent<BoxCollider2D>();
            var gears = new List<TorqueScript>();
            for (int i = 0; i < teeth.Length; i++)
            {
                // Every axis gets all four gear sizes at its own x, each inactive. The "point"
                // child sits radius units to the right of the centre.
                GameObject gear = Kit.Obj("gear_" + i, cogLevel.transform, axisX[a]);
                gear.AddComponent<SpriteRenderer>().sprite = gearArt[i];
                gears.Add(Kit.Add<TorqueScript>(gear, "point", Kit.Obj("point", gear.transform, radius[i]), "CogQuantity", teeth[i]));
                gear.SetActive(false);
            }
            // axisNumber counts from 1. mainAxis is true only for the first axis, at x -4.
            axes.Add(Kit.Add<AxisController>(axis, "list", gears, "axisNumber", a + 1, "mainAxis", a == 0));
        }
        Kit.Add<LevelInfoCogwheel>(cogLevel, "axis", axes);
        CogwheelManager cogwheelManager = Kit.Add<CogwheelManager>(Kit.Obj("CogwheelManager", cogParent), "cameraMain", cam,
            "levelPosition", Point("LevelPosition", cogParent, 0, 0), "cogwheelsControllers", panelGears, "levels", new List<GameObject> { cogLevel },
            "wellDone", Particles("CogWellDone", cogParent), "stars", Particles("CogStars", cogParent));

        // The wiring puzzle: the level prefab (tiles in their right rotation) and the lamp.
        Transform pipeParent = Parent("Piping");
        GameObject lamp = Kit.Obj("Lamp", pipeParent, 5, 2);
        Kit.Art(lamp, 80, 120);
        GameObject finger = Kit.Obj("FingerPiping", pipeParent);
        Kit.Art(finger, 60, 60);
        finger.SetActive(false);
        GameObject pipeLevel = Engine.Prefab(Kit.Obj("PipeLevel"));
        var infos = new List<PipingInfo>();
        var tiles = new List<PipingController>();
        // types and tilePlaces are index-aligned. The z of each place holds a rotation in degrees,
        // not a depth: tile 3 is an angle at (0, 0) turned 90 degrees, and tile 4 is turned 270.
        PipingType[] types = { PipingType.start_end, PipingType.pipe, PipingType.angle, PipingType.start_end };
        Vector3[] tilePlaces = { new Vector3(-3, 0, 0), new Vector3(-1.5f, 0, 0), new Vector3(0, 0, 90), new Vector3(0, 1.5f, 270) };
        for (int i = 0; i < types.Length; i++)
        {
            GameObject tile = Kit.Obj("Tile" + (i + 1), pipeLevel.transform, tilePlaces[i].x, tilePlaces[i].y);
            tile.transform.localRotation = Quaternion.Euler(0, 0, tilePlaces[i].z);
            Kit.Art(tile, 150, 150);
            infos.Add(Kit.Add<PipingInfo>(tile, "type", types[i]));
            tiles.Add(tile.AddComponent<PipingController>());
        }
        LevelInfo pipingLevel = Kit.Add<LevelInfo>(pipeLevel, "levelNumber", 1, "fon", Kit.Sprite("fon_1"), "lampPosition", new Vector3(3, -2, 0),
            "pipingInfoList", infos, "pipingListControllers", tiles);
        PipingManager pipingManager = Kit.Add<PipingManager>(Kit.Obj("PipingManager", pipeParent), "cameraMain", cam,
            "levels", new List<LevelInfo> { pipingLevel }, "wellDone", Particles("PipeWellDone", pipeParent), "stars", Particles("PipeStars", pipeParent),
            "fon", Kit.Obj("PipingFon", pipeParent, 0, 0, 1).AddComponent<SpriteRenderer>(), "fingerPipingTouch", finger,
            "lamp", Kit.Add<Lamp>(lamp, "lampTransform", lamp.transform, "spark", Particles("Spark", lamp.transform), "lampAnimator", lamp.AddComponent<Animator>()),
            "angle", Kit.Sprite("angle"), "triangle", Kit.Sprite("triangle"), "pipe", Kit.Sprite("pipe"), "start_end", Kit.Sprite("start_end"), "cross", Kit.Sprite("cross"));

        // Besides its own parts, this manager receives the gear and wiring managers and the
        // water/oil manager. Both help arrays are passed empty.
        BrokenMotorManager brokenMotorManager = Kit.Add<BrokenMotorManager>(Kit.Obj("BrokenMotorManager", bay),
            "brokenMotorCarColor", Kit.Obj("HoodColor", bay, 0, 0, 1).AddComponent<SpriteRenderer>(),
            "smoke", Particles("EngineSmoke", bay), "sparks_rain", Particles("Sparks", bay), "stars", Particles("Stars", bay), "wellDone", Particles("WellDone", bay),
            "details", details, "newDetail", newPart, "trashcan", Trash("Trashcan", bay), "panel", panel, "buttons", buttons,
            "fixMotor", fixMotor, "fixWire", fixWire, "hood", hoodAnimator, "cog", cogwheelManager, "piping", pipingManager,
            "helpDetailsSpriteRenderer", new SpriteRenderer[0], "lightBrokenDetailSpriteRenderer", lights, "helpDetailImage", new Sprite[0],
            "lightBrokenDetailImage", lightImages, "waterOilManager", waterOilManager);

        // The car with the broken motor.
        Transform repair = Parent("CarRepair");
        // Switched back on right away, so the car repair part is active from the start while the
        // other parents stay inactive.
        repair.gameObject.SetActive(true);
        GameObject car = Kit.Obj("Car", repair, -14, -1);
        GameObject driver = Kit.Obj("Driver", car.transform, -0.5f, 0.6f);
        Kit.Skeleton(driver, "Sad", true, "HandWaveShort", 1f);
        // The renderer is created but disabled. The object keeps a box and a polygon collider.
        GameObject hoodPart = Kit.Obj("HoodPart", car.transform, 1.5f, 0.3f);
        Kit.Art(hoodPart, 150, 60).enabled = false;
        hoodPart.AddComponent<BoxCollider2D>();
        hoodPart.AddComponent<PolygonCollider2D>();
        // The car starts at (-14, -1), the same as its Start point, and parks at (0, -1). Its kit
        // and button are keyed by "car1".
        Workshop.Car workshopCar = Kit.Add<Workshop.Car>(car, "carrId", "car1", "smoke", Particles("Smoke", car.transform), "brokenHoodColorSprite", Kit.Sprite("car1 hood"),
            "hoodAnimator", hoodAnimator, "fa", Kit.Skeleton(car, "Riding", true, "Stopping", 1f), "driver", driver.AddComponent<Driver>(),
            "parking", Point("Parking", repair, 0, -1), "start", Point("Start", repair, -14, -1), "finish", Point("Finish", repair, 14, -1), "speed", 2f,
            "brokenDetails", new[] { Kit.Add<DetailsController>(hoodPart, "type", DetailType.hood, "speed", 10f) });
        PanelController bodyPanel = Panel("BodyPanel", repair);
        GameObject bodyButton = Kit.Obj("Car1HoodButton", bodyPanel.transform);
        Kit.Art(bodyButton, 130, 130);
        bodyButton.AddComponent<BoxCollider2D>();
        GameObject bodyPart = Kit.Obj("NewBodyDetail", repair, 0, -8);
        bodyPart.AddComponent<SpriteRenderer>();
        GameObject money = Kit.Obj("Money", repair, -7, 4);
        Text moneyText = Kit.Add<Text>(money);
        // The Counter is added to the same Money object and shares moneyText with the manager. The
        // reward is 10.
        CarRepairsManager carRepairsManager = Kit.Add<CarRepairsManager>(Kit.Obj("CarRepairsManager", repair), "cars", new List<Workshop.Car> { workshopCar },
            "trashcan", Trash("BodyTrashcan", repair), "radiusTrashcan", 2f, "money", moneyText, "panel", bodyPanel, "newDetail", bodyPart.AddComponent<NewDetailController>(),
            "kits", new[] { Kit.Add<KitDetails>(Kit.Obj("Kit", repair), "kitId", "car1", "hood", Kit.Sprite("car1 new hood")) },
            "ButtonsDetails", new[] { Kit.Add<ChooseDetail>(bodyButton, "DetailID", "car1-hood") }, "ButtonFixMotor", Button("FixMotorButton", repair, 0, 2.5f),
            "counter", Kit.Add<Counter>(money, "money", moneyText), "reward", 10, "audioPlay", true);

        // The tutorial object was created at the start. Its component is added only now, because
        // it needs the managers built above.
        Kit.Add<Workshop.TutorialManager>(tutorial, "timeWait", 5f, "brokenMotorManager", brokenMotorManager, "waterOilManager", waterOilManager);
        Kit.Add<Workshop.GameManager>(Kit.Obj("GameManager"), "carRepairsManager", carRepairsManager, "cogwheelManager", cogwheelManager,
            "pipingManager", pipingManager, "brokenMotorManager", brokenMotorManager, "blackScreen", black);
    }

    // A manager's parent, inactive until Workshop.GameManager switches to it.
    static Transform Parent(string name)
    {
        // Returns the transform, so callers can parent objects to it directly.
        GameObject go = Kit.Obj(name);
        go.SetActive(false);
        return go.transform;
    }

    static Transform Point(string name, Transform parent, float x, float y)
    {
        return Kit.Obj(name, parent, x, y).transform;
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Kit.Obj(name, parent).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// A 150-pixel touch button that starts inactive.
    /// </summary>
    static SpriteTouchHandler Button(string name, Transform parent, float x, float y)
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        Kit.Art(go, 150, 150);
        go.SetActive(false);
        return go.AddComponent<SpriteTouchHandler>();
    }

    // A panel that slides up from below the screen.
    static PanelController Panel(string name, Transform parent)
    {
        // The panel is created at y -7, the same as its hidden point, so it starts off screen. It
        // rises to y -4.
        return Kit.Add<PanelController>(Kit.Obj(name, parent, 0, -7), "showPoint", Point(name + "Shown", parent, 0, -4), "hidePoint", Point(name + "Hidden", parent, 0, -7));
    }

    static Trashcan Trash(string name, Transform parent)
    {
        // Created at its hidden point (-11, -3). It moves to (-6.5, -3) to be seen, at speed 1.
        GameObject go = Kit.Obj(name, parent, -11, -3);
        Kit.Art(go, 120, 160);
        return Kit.Add<Trashcan>(go, "VisiblePosition", Point(name + "Shown", parent, -6.5f, -3), "InvisiblePosition", Point(name + "Hidden", parent, -11, -3), "speed", 1f);
    }

    static OilWaterController Bottle(string name, Transform panel, float x, float scale, WaterOil type)
    {
        GameObject go = Kit.Obj(name, panel, x, 0);
        Kit.Art(go, 100, 200);
        // Only x and y are scaled. The oil bottle at 0.5 is slightly larger than the water bottle
        // at 0.45.
        go.transform.localScale = new Vector3(scale, scale, 1);
        return Kit.Add<OilWaterController>(go, "type", type);
    }

    // The pouring bottle: a skeleton under the pour place, which WaterOilManager shows when a bottle is dropped there.
    static SkeletonAnimation Pour(string name, Transform parent, Vector3 place)
    {
        GameObject at = Kit.Obj(name + "Place", parent, place.x, place.y);
        // The skeleton is a child of the place object, so it can be moved without losing the
        // place.
        return Kit.Skeleton(Kit.Obj(name, at.transform), null, false, "Idle2", 2f, "Idle", 1f);
    }

    static GameObject Image(string name, Transform parent, Vector3 place)
    {
        // Placed at z 0.2 on the pour place and kept inactive until shown.
        GameObject go = Kit.Obj(name, parent, place.x, place.y, 0.2f);
        Kit.Art(go, 100, 100);
        go.SetActive(false);
        return go;
    }
}
