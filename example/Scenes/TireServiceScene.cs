// The tyre service with jack, compressor, nut-runner and worker (TireService_2.GameManager). The car comes in from
// the right facing left (front wheel at x -2.5) and stops at x 0; the back pivot lifts the front. The wheel view
// (changeWheelCamera) looks at the lifted front wheel, where the nut-runner and the panel bolts lie. The left
// side is the same car flipped. Object names: the tools "jack" and "compressor", the hold buttons "up"/"down" of
// the panel on show, the help images, "front_wheel", the wheel's bolts and the panel's bolts "bolt_1".."bolt_4"
// (the panel's are made first, so a name finds the one on show), "nut-runner", "worker".
using OBTAVEL_Prototype;
using Spine.Unity;
using UnityEngine;

public static class TireServiceScene
{
    public static void Build()
    {
        Camera main = Kit.MainCamera();
        Camera wheelView = Kit.Obj("changeWheelCamera", null, -2.3f, -0.6f, -10).AddComponent<Camera>();
        wheelView.orthographicSize = 2.5f;
        wheelView.gameObject.SetActive(false);

        SpriteRenderer backGround = Kit.Art(Kit.Obj("backGround", null, 0, 0, 5), 1780, 1000);
        FadeScreen fadeScreen = Kit.Add<FadeScreen>(Kit.Art(Kit.Obj("fadeScreen", null, 0, 0, -5), 1780, 1000).gameObject);

        // The wheel view: the panel's bolts and the nut-runner with its tip.
        var panelBolts = new SpriteTouchHandler[4];
        for (int i = 0; i < 4; i++)
        {
            panelBolts[i] = Touch("bolt_" + (i + 1), null, 1.4f, 1.2f - 0.8f * i, 40, 40, "cameraMain", wheelView, "dragOnTouch", true, "turnBack", true);
            panelBolts[i].gameObject.SetActive(false);
        }
        SpriteTouchHandler runnerHandler = Touch("nut-runner", null, -5.5f, 1, 60, 120, "cameraMain", wheelView, "turn_off", true, "positionZ", -1f);
        runnerHandler.transform.position = new Vector3(-5.5f, 1, -1);
        var nutRunner = Kit.Add<Screwdriver_2>(runnerHandler.gameObject, "handler", runnerHandler, "TimeFinished", 2f,
            "anim", runnerHandler.gameObject.AddComponent<Animator>(), "screwdriverHelper", Kit.Obj("tip", runnerHandler.transform, 0, -0.5f).transform);

        // The car: start -> parking -> finish along x; pivots at the back and front wheels, the body inside both.
        GameObject carObj = Kit.Obj("car", null, 14, 0);
        Transform pivotBack = Kit.Obj("pivotBackWheel", carObj.transform, 2.5f, -2).transform;
        Transform pivotFront = Kit.Obj("pivotFrontWheel", pivotBack, -5, 0).transform;
        Transform body = Kit.Obj("body", pivotFront, 2.5f, 2).transform;
        SkeletonAnimation fa = Kit.Skeleton(body.gameObject, "Idle", true);
        GameObject driverObj = Kit.Obj("driver", body, 0, 1);
        Kit.Skeleton(driverObj, "Sad", true, "HandWaveShort", 1);
        Driver driver = driverObj.AddComponent<Driver>();
        var fingers = new FingerSwipe[2];
        var bolts = new GameObject[2][];
        for (int w = 0; w < 2; w++)
        {
            string side = w == 0 ? "front" : "back";
            float x = w == 0 ? -2.5f : 2.5f;
            SpriteTouchHandler wheel = Touch(side + "_wheel", body, x, -1.5f, 150, 150, "turn_off", true);
            bolts[w] = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                bolts[w][i] = Kit.Obj("bolt_" + (i + 1), body, x + (i % 2 == 0 ? -0.35f : 0.35f), i < 2 ? -1.15f : -1.85f, -0.1f);
                Kit.Art(bolts[w][i], 20, 20);
                GameObject blink = Kit.Obj("blink", bolts[w][i].transform);
                Kit.Art(blink, 24, 24);
                blink.AddComponent<Blinking>();
            }
            GameObject finger = Kit.Obj("finger_" + side, body, x, -0.5f, -0.2f);
            Kit.Art(finger, 40, 60);
            fingers[w] = Kit.Add<FingerSwipe>(finger, "touchHandler", wheel);
            finger.SetActive(false);
        }
        var car = Kit.Add<TireService_2.Car>(carObj, "fa", fa, "driver", driver, "speed", 2f,
            "parking", Kit.Obj("parking").transform, "start", Kit.Obj("start", null, 14).transform, "finish", Kit.Obj("finish", null, -14).transform,
            "boltsFrontWheel", bolts[0], "boltsBackWheel", bolts[1], "jackSpeed", 10f,
            "pivotFrontWheel", pivotFront, "pivotBackWheel", pivotBack, "fingers", fingers);

        // The tools panel: the tools come up to y -4 and turn back to their slots on the panel.
        GameObject panelObj = Kit.Obj("toolsPanel", null, -6, -7);
        Kit.Art(panelObj, 400, 120);
        var tools = new SpriteTouchHandler[2];
        for (int i = 0; i < 2; i++)
        {
            string name = i == 0 ? "jack" : "compressor";
            Transform slot = Kit.Obj(name + " slot", panelObj.transform, i == 0 ? -1 : 1).transform;
            tools[i] = Touch(name, null, i == 0 ? -7 : -5, -7, 100, 100, "ReturnPosition", slot);
        }
        Panel toolsPanel = Kit.Add<Panel>(panelObj, "hidePosition", Kit.Obj("tools hidden", null, -6, -7).transform,
            "showPosition", Kit.Obj("tools shown", null, -6, -4).transform, "speed", 10f, "panelItems", tools);

        ControlPanel jackControls = Controls("jack controls");
        GameObject jackObj = tools[0].gameObject;
        var jack = Kit.Add<Jack>(jackObj, "element_1", Art("element_1", jackObj.transform, 0, 0.2f), "element_2", Art("element_2", jackObj.transform, 0, 0.4f),
            "controlPanel", jackControls, "speed", 2f, "handler", tools[0]);

        ControlPanel compressorControls = Controls("compressor controls");
        GameObject manometerObj = Kit.Obj("manometer", null, 4, 7);
        Kit.Art(manometerObj, 150, 150);
        GameObject arrow = Art("arrow", manometerObj.transform, 0, 0);
        Panel manometerPanel = Kit.Add<Panel>(manometerObj, "hidePosition", Kit.Obj("manometer hidden", null, 4, 7).transform,
            "showPosition", Kit.Obj("manometer shown", null, 4, 3).transform, "speed", 10f, "panelItems", new SpriteTouchHandler[0]);
        var manometer = Kit.Add<TireService_2.Manometer>(manometerObj, "arrow", arrow.transform, "step", 1f, "panel", manometerPanel,
            "arrowTremble", arrow.AddComponent<Animator>());
        var compressor = Kit.Add<TireService_2.Compressor>(tools[1].gameObject, "controlPanel", compressorControls,
            "compressorSkeleton", Kit.Skeleton(tools[1].gameObject, "Idle", true), "manometer", manometer);

        // The help images, named as GameManager.ShowTask builds them.
        var images = new[]
        {
            Art("jack_rightSide", null, -2.5f, -3.2f), Art("compressor_leftSide_frontWheel", null, 3.8f, -2.8f), Art("bolt_rightSide", null, -2.3f, -0.6f)
        };
        foreach (GameObject image in images) image.SetActive(false);
        var helpImages = Kit.Add<HelpImageManager>(Kit.Obj("helpImages"), "images", images);

        var screwManager = Kit.Add<ScrewManager>(Kit.Obj("screwManager"), "screwdriver2", nutRunner, "controllers", panelBolts, "helpImageManager", helpImages);

        GameObject workerObj = Kit.Obj("worker", null, -10, -1.5f);
        SkeletonAnimation workerSkeleton = Kit.Skeleton(workerObj, "Idle", true, "Walk", 1, "Walk2", 1, "TakeTheWheel", 1, "PutTheWheel", 1);
        workerSkeleton.skeletonDataAsset.AddEvent("TakeTheWheel", "TakeTheWheel", 0.5f).AddEvent("PutTheWheel", "PutTheWheel", 0.5f);
        var worker = Kit.Add<TireService_2.Worker>(workerObj, "worker", workerSkeleton, "walkTime", 1f,
            "WaitingPosition", Kit.Obj("worker waiting", null, -10, -1.5f).transform, "PositionToChangeWheel", Kit.Obj("worker at wheel", null, -4.3f, -1.5f).transform);

        Kit.Add<TireService_2.GameManager>(Kit.Obj("GameManager"), "car", car, "controllers", new System.Collections.Generic.List<SpriteTouchHandler>(tools),
            "mainCamera", main, "changeWheelCamera", wheelView, "jack", jack, "compressor", compressor, "toolsPanel", toolsPanel,
            "fadeScreen", fadeScreen, "helpImageManager", helpImages, "backGround", backGround, "backGround_1", backGround.sprite,
            "backGround_2", Kit.Sprite("backGround_2", 1780, 1000), "boltsOnPanel", panelBolts, "screwManager", screwManager,
            "worker", worker, "jackControlPanel", jackControls, "compressorControlPanel", compressorControls);
    }

    // A touchable sprite (SpriteTouchHandler with its collider) and its inspector values.
    static SpriteTouchHandler Touch(string name, Transform parent, float x, float y, int width, int height, params object[] values)
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        Kit.Art(go, width, height);
        go.AddComponent<BoxCollider2D>();
        SpriteTouchHandler handler = Kit.Add<SpriteTouchHandler>(go, "speed", 20f);
        for (int i = 0; i < values.Length; i += 2) Kit.Set(handler, (string)values[i], values[i + 1]);
        return handler;
    }

    static GameObject Art(string name, Transform parent, float x, float y)
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        Kit.Art(go, 60, 60);
        return go;
    }

    // The hold-down buttons "up" and "down" with their hint fingers, hidden until a tool is in place.
    static ControlPanel Controls(string name)
    {
        GameObject go = Kit.Obj(name, null, 7, 0);
        ControlPanel panel = Kit.Add<ControlPanel>(go, "up", Touch("up", go.transform, 0, 1.2f, 120, 120), "down", Touch("down", go.transform, 0, -1.2f, 120, 120),
            "fingerTop", Art("finger top", go.transform, -1.2f, 1.2f), "fingerBottom", Art("finger bottom", go.transform, -1.2f, -1.2f));
        go.SetActive(false);
        return panel;
    }
}
