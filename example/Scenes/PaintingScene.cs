// The Painting scene (Painting.GameManager). Random.value picks the job: a car comes to be repainted in the colour
// of its driver's cloud, or a broken car comes to have its broken parts ground off, replaced from the top panel and
// painted in its own colour. Placeholder art: car and part textures of 110 x 110 pixels (the size MaskCamera reads),
// cut lines of 64 x 64; the buttons are named after what they do ("up", "down", "red".."purple"), a broken car's
// part objects "<car> <part> line|spot|broken|border" and its replacement in the top panel "new <car> <part>".
using System;
using System.Collections.Generic;
using Painting;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every object of the scene and wires each component's fields by name through Kit.Add.
/// Objects are created before the components that reference them, so each value already exists when
/// it is passed.
/// </summary>
public static class PaintingScene
{
    /// <summary>
    /// Index order matters. Colour i is paired with buttons[i] and the matching TutorialManager
    /// button field. The names also form field names: "&lt;colour&gt;Color" on CarInfo, and the
    /// bare colour on ColorsInfo.
    /// </summary>
    public static readonly string[] Colors = { "red", "yellow", "green", "orange", "purple" };
    /// <summary>
    /// Parts[i] pairs with partAt[i]. Top-panel item i is part Parts[i % 5] of car i / 5 + 1.
    /// </summary>
    public static readonly string[] Parts = { "bottom", "trunk", "hood", "roof", "door" };
    /// <summary>
    /// Model index m becomes CarType m (0 to 2). The broken cars take CarType 3 to 6.
    /// </summary>
    static readonly string[] models = { "miniCar", "pickup", "sedan" };
    static readonly Vector2[] partAt = { new Vector2(0, -0.6f), new Vector2(-1.6f, 0.3f), new Vector2(1.6f, 0.3f), new Vector2(0, 1.2f), new Vector2(0, 0.3f) };
    /// <summary>
    /// carPpu is 110 / 3, about 36.7 pixels per unit, so a 110-pixel car texture spans 3 units.
    /// lift is how far the platform raises the car.
    /// </summary>
    const float carY = -2, lift = 3, carPpu = 110 / 3f;

    public static void Build()
    {
        Camera cam = Kit.MainCamera(5);
        // Rows 10–59 are opaque across the full width as the body. Rows 60–94 are opaque only in
        // columns 25–84, a narrower cabin. Everything else is clear.
        Texture2D carTex = Tex(110, 110, (x, y) => y >= 10 && y < 60 || y >= 60 && y < 95 && x >= 25 && x < 85);
        Texture2D partTex = Tex(110, 110, (x, y) => true);
        // line is a 4-pixel band (rows 30–33) and border a single row. At 64 pixels per unit, each
        // is a 1 × 1 unit sprite.
        Sprite line = Pic("line", Tex(64, 64, (x, y) => y >= 30 && y < 34), 64), border = Pic("border", Tex(64, 64, (x, y) => y == 32), 64);
        // shape is the upper half of a 64-pixel square. piece is the fully opaque part texture at
        // 110 pixels per unit, also one unit square.
        Sprite shape = Pic("part", Tex(64, 64, (x, y) => y >= 32), 64), piece = Pic("broken part", partTex, 110);

        // At z = 1 and 6 × 4 units (600 × 400 pixels at 100 per unit), the door sits behind
        // objects at z = 0 as seen from the camera at z = -10.
        Transform door = Kit.Art(Kit.Obj("Door", null, 0, 0, 1), 600, 400).transform;
        // The platform is 0.8 units below the road line and 4 × 0.2 units in size.
        Transform platform = Kit.Art(Kit.Obj("Platform", null, 0, carY - 0.8f), 400, 20).transform;
        GameObject grinder = Kit.Art(Kit.Obj("Grinder", null, 5, -3.5f), 60, 30).gameObject;
        Art("Spark", grinder.transform, Vector2.zero, Kit.Sprite("Spark", 20, 20), false);
        SkeletonAnimation grinderSkeleton = Kit.Skeleton(Kit.Obj("GrinderSkeleton", grinder.transform), "Idle", true, "Idle", 1, "Idle2", 0.3f);

        // The car root starts off-screen at the start point. Every model and broken car is a child
        // of it and starts inactive.
        GameObject car = Kit.Obj("Car", null, -14, carY);
        var infos = new List<CarInfo>();
        for (int m = 0; m < 3; m++)
        {
            GameObject go = Kit.Obj(models[m], car.transform);
            SkeletonAnimation skeleton = Kit.Skeleton(go, null, false, "Riding", 1, "Stoping", 0.5f, "Idle", 1, "RidingBack", 1);
            SkeletonAnimation driver = Kit.Skeleton(Kit.Obj(models[m] + " driver", go.transform, 0.5f, 0.3f), null, false, "Walk", 1, "HandWaveShort", 1);
            // Name and value pairs for Kit.Add. They must alternate, and the colour sprites are
            // appended as "redColor", "yellowColor" and so on.
            var values = new List<object> { "pointToBorn", Body(models[m], car), "carModel", (CarType)m, "carSkeletonAnimation", skeleton, "driver", driver,
                "contour", Pic(models[m] + " contour", carTex, carPpu) };
            foreach (string color in Colors)
            {
                values.Add(color + "Color");
                values.Add(Pic(models[m] + " " + color, carTex, carPpu));
            }
            infos.Add(Kit.Add<CarInfo>(go, values.ToArray()));
            go.SetActive(false);
        }

        // Four broken cars, car1 to car4, whose names match the ids of the top-panel items.
        var brokenCars = new GameObject[4];
        for (int b = 0; b < 4; b++)
        {
            string name = "car" + (b + 1);
            GameObject go = brokenCars[b] = Kit.Obj(name, car.transform);
            SkeletonAnimation skeleton = Kit.Skeleton(go, null, false, "Riding", 1, "Stopping", 0.5f, "RidingBack", 1);
            var ids = new string[5];
            GameObject[] lines = new GameObject[5], pieces = new GameObject[5], borders = new GameObject[5], spots = new GameObject[5];
            Vector2[] at = new Vector2[5], scale = new Vector2[5];
            var details = new Sprite[5];
            for (int p = 0; p < 5; p++)
            {
                // An id such as "car2 hood" prefixes the part's object names and goes into
                // DetailsIdList. The replacement "new car2 hood" in the top panel has the same
                // m_DetailID.
                ids[p] = name + " " + Parts[p];
                pieces[p] = Art(ids[p] + " broken", go.transform, partAt[p], piece, false);
                spots[p] = Art(ids[p] + " spot", go.transform, partAt[p], shape, false);
                borders[p] = Art(ids[p] + " border", go.transform, partAt[p], border, false);
                lines[p] = Art(ids[p] + " line", go.transform, partAt[p], line, false);
                // Only the line object gets a collider. The Test component on it is wired to the
                // same part's border, spot and broken piece.
                lines[p].AddComponent<BoxCollider2D>();
                Kit.Add<Test.Test>(lines[p], "m_Grinder", grinder, "m_Border", borders[p], "m_Example", spots[p], "m_Broken", pieces[p],
                    "GrinderAnimation", grinderSkeleton, "value", 4);
                // The replacement's target is the part's offset raised to the lifted car. For the
                // hood, (1.6, 0.3) becomes (1.6, -2 + 3 + 0.3) = (1.6, 1.3).
                at[p] = partAt[p] + new Vector2(0, carY + lift);
                scale[p] = new Vector2(1, 1);
                details[p] = Pic(ids[p], partTex, 110);
            }
            // One empty array serves as all five slot lists.
            string[] none = new string[0];
            Kit.Add<InitBrokenCar>(go, "DetailsIdList", ids, "DetailsGO", lines, "BrokenDetailsGO", pieces, "DetailsContourGO", borders, "DetailsExampleGO", spots,
                "m_BottomSlots", none, "m_TrunkSlots", none, "m_HoodSlots", none, "m_RoofSlots", none, "m_DoorSlots", none, "m_Grinder", grinder, "currentSkeletonCar", skeleton);
            infos.Add(Kit.Add<CarInfo>(go, "pointToBorn", Body(name, car), "pointToBornDetsils", at, "scaleDetsils", scale,
                "carModel", (CarType)(b + 3), "carSkeletonAnimation", skeleton, "details", details));
            go.SetActive(false);
        }

        GameObject cloudObject = Kit.Obj("Cloud", null, 2.5f, 1.5f);
        Cloud cloud = Kit.Add<Cloud>(cloudObject, "cloud", Kit.Skeleton(Kit.Obj("CloudSkeleton", cloudObject.transform), null, false, "Idle", 0.5f, "Idle3", 0.5f),
            "spriteRendererOrderImage", Kit.Obj("OrderImage", cloudObject.transform).AddComponent<SpriteRenderer>());
        // Alternating field name and sprite: ("red", red sprite), ("yellow", yellow sprite) and so
        // on.
        var colorSprites = new List<object>();
        foreach (string color in Colors)
        {
            colorSprites.Add(color);
            colorSprites.Add(Kit.Sprite(color, 40, 40));
        }
        // infos holds seven entries in CarType order: the three models (0 to 2), then the four
        // broken cars (3 to 6).
        CarPainting painting = Kit.Add<CarPainting>(car, "differentCarType", infos, "prefObjectToPaint", ObjectToPaint(carTex, partTex), "cloud", cloud,
            "colorsInfo", Kit.Add<ColorsInfo>(Kit.Obj("ColorsInfo"), colorSprites.ToArray()), "ListOfBrokenCar", brokenCars,
            "parking", Point("parking", 0, carY), "start", Point("start", -14, carY), "finish", Point("finish", 14, carY), "speed", 2f);

        // The spray starts at its own invisible point, (12, -0.5). Its visible point is 8 units to
        // the left.
        GameObject sprayObject = Kit.Obj("Spray", null, 12, -0.5f);
        Kit.Art(sprayObject, 40, 80);
        GameObject stream = Kit.Obj("Stream", sprayObject.transform, 0, 0.5f);
        SpriteRenderer streamColor = stream.AddComponent<SpriteRenderer>();
        Spray spray = stream.AddComponent<Spray>();
        Animator streamAnimator = stream.AddComponent<Animator>();
        streamAnimator.AddEvent("On", true, 0.1f, "StartPainting");
        streamAnimator.AddEvent("On", false, 0, "StopPainting");
        // "greenStrem" is the field name as the component declares it. Kit.Set throws
        // MissingFieldException for any other spelling.
        SprayController sprayController = Kit.Add<SprayController>(sprayObject, "streamAnimator", streamAnimator, "streamColor", streamColor, "spray", spray,
            "invisiblePoint", Point("spray out", 12, -0.5f), "visiblePoint", Point("spray in", 4, -0.5f), "pointToPaint", Kit.Obj("Nozzle", sprayObject.transform, 0, 1).transform,
            "redStream", Kit.Sprite("red stream", 20, 60), "yellowStream", Kit.Sprite("yellow stream", 20, 60), "greenStrem", Kit.Sprite("green stream", 20, 60),
            "orangeStream", Kit.Sprite("orange stream", 20, 60), "purpleStream", Kit.Sprite("purple stream", 20, 60));

        // Up and down sit 0.8 units above and below the panel centre, with a hint finger one unit
        // to the right of each.
        GameObject controls = Kit.Obj("ControlPanel", null, -6.5f, -1.5f);
        ControlPanel controlPanel = Kit.Add<ControlPanel>(controls, "up", Button("up", controls, 0.8f), "down", Button("down", controls, -0.8f),
            "fingerTop", Art("finger top", controls.transform, new Vector2(1, 0.8f), Kit.Sprite("finger", 50, 50), false),
            "fingerBottom", Art("finger bottom", controls.transform, new Vector2(1, -0.8f), Kit.Sprite("finger", 50, 50), false));
        // The control panel is built complete but starts hidden.
        controls.SetActive(false);
        // The platform travels from y = -2.8 to y = 0.2, a rise of exactly lift, 3 units.
        PlatformManager platformManager = Kit.Add<PlatformManager>(Kit.Obj("PlatformManager"), "controlPanel", controlPanel, "platform", platform, "car", car.transform,
            "lowestPoint", Point("platform lowest", 0, carY - 0.8f), "highestPoint", Point("platform highest", 0, carY - 0.8f + lift), "speed", 3f);

        GameObject colorPanel = Kit.Obj("ColorPanel", null, 0, -7);
        // The colour panel starts at its hide point, y = -7, and is shown at y = -4.
        PanelController panel = Kit.Add<PanelController>(colorPanel, "showPoint", Point("color panel in", 0, -4), "hidePoint", Point("color panel out", 0, -7));
        var buttons = new RectTransform[5];
        for (int i = 0; i < 5; i++)
        {
            // The local copy gives each listener its own colour. Capturing i instead would make
            // every button see its final value, 5.
            string color = Colors[i];
            GameObject button = Kit.Obj(color, colorPanel.transform, -4 + 2 * i, 0);
            button.AddComponent<Button>().onClick.AddListener(() => panel.ButtonPress(color));
            buttons[i] = (RectTransform)button.transform;
        }

        Kit.Add<TutorialManager>(Kit.Obj("TutorialManager"), "rangeButtonScale", 1.3f, "timeWait", 5f, "controlPanel", controlPanel, "car", painting,
            "fingerSwipe", Finger("finger spray", 4, 0.5f), "fingerPlatformSwipe", Finger("finger platform", -5.5f, -0.7f),
            "redButton", buttons[0], "yellowButton", buttons[1], "greenButton", buttons[2], "orangeButton", buttons[3], "purpleButton", buttons[4]);
        Kit.Obj("AnimationManager").AddComponent<Painting.AnimationManager>();

        GameObject canvas = Kit.Obj("Canvas");
        // At scale 0.01, 100 canvas units make one world unit, so the top panel at 800 sits 8
        // units up.
        canvas.transform.localScale = Vector3.one * 0.01f;
        GameObject topPanel = Kit.Obj("TopPanel", canvas.transform, 0, 800);
        SnapScrollRect scrollRect = Kit.Add<SnapScrollRect>(topPanel, "scrollRect", topPanel.AddComponent<ScrollRect>());
        GameObject content = Kit.Obj("Content", topPanel.transform, -350, 0);
        content.AddComponent<RectTransform>();
        var items = new RectTransform[20];
        for (int i = 0; i < items.Length; i++)
        {
            // Five parts per car: i = 7 gives "car2 trunk".
            string id = "car" + (i / 5 + 1) + " " + Parts[i % 5];
            GameObject item = Kit.Obj("new " + id, content.transform);
            item.AddComponent<Image>().sprite = shape;
            items[i] = (RectTransform)item.transform;
            items[i].sizeDelta = new Vector2(100, 100);
            // The collider matches the 100 × 100 item, one world unit after the canvas scale.
            item.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            Kit.Add<DetailsControllerInPanel>(item, "m_CanvasTransform", canvas.transform, "m_PanelTransform", content.transform, "m_DetailID", id);
        }

        GameObject money = Kit.Obj("Money", null, 7, 4.5f);
        // The camera point is carY + lift + 0.5 = 1.5, just above the raised car. The bin slides
        // in from x = 12 to x = 6.5, and the top panel drops from y = 8 to y = 4.2.
        Kit.Add<Painting.GameManager>(Kit.Obj("GameManager"), "cameraMain", cam, "panel", panel, "sprayController", sprayController, "platformManager", platformManager,
            "moneyCounter", Kit.Add<Counter>(money, "money", money.AddComponent<Text>()), "controlPanel", controlPanel, "car", painting, "reward", 10, "audioPlay", true,
            "m_Bin", Art("Bin", null, new Vector2(12, -3), Kit.Sprite("Bin", 100, 120), false), "m_Grinder", grinder, "m_TopPanel", topPanel,
            "m_ScrollRect", scrollRect, "m_DetailsRT", items, "door", door, "pointOpenDoor", Point("door open", 0, 7), "pointCloseDoor", Point("door closed", 0, 0),
            "cameraPoint", Point("camera point", 0, carY + lift + 0.5f), "startPointCamera", Point("camera start", 0, 0),
            "m_BinFinishPosition", Point("bin in", 6.5f, -3), "m_BinStartPosition", Point("bin out", 12, -3),
            "m_TopPanelFinishPosition", Point("top panel in", 0, 4.2f), "m_TopPanelStartPosition", Point("top panel out", 0, 8));
    }

    // The prefab CarPainting paints: the car (or a part) in its colour and in the new one, which the mask camera's
    // render texture uncovers where the spray has been.
    static GameObject ObjectToPaint(Texture2D carTex, Texture2D partTex)
    {
        // The paint layer (dust) and colour layers are separate renderers, so the mask camera can
        // uncover one over the other.
        GameObject go = Kit.Obj("ObjectToPaint");
        SpriteRenderer carColor = Kit.Obj("CarColor", go.transform).AddComponent<SpriteRenderer>();
        SpriteRenderer paint = Kit.Obj("PaintingColor", go.transform).AddComponent<SpriteRenderer>();
        SpriteRenderer contour = Kit.Obj("Contour", go.transform).AddComponent<SpriteRenderer>();
        GameObject pulse = Art("Pulse", go.transform, Vector2.zero, null, false);
        var masks = new RenderTexture[5];
        // Five masks of 110 × 110, the size of the car and part textures.
        for (int i = 0; i < masks.Length; i++) masks[i] = new RenderTexture(110, 110, 0);
        // The same part texture stands for all five parts of every broken car, and likewise one
        // outline serves as every contour.
        Texture2D[] parts = { partTex, partTex, partTex, partTex, partTex };
        Sprite outline = Pic("part contour", partTex, 110);
        Sprite[] contours = { outline, outline, outline, outline, outline };
        // Two brushes, 80 and 30 pixels wide, feed eraser_material and eraser_materialpainting.
        MaskCamera mask = Kit.Add<MaskCamera>(Kit.Obj("MaskCamera", go.transform), "m_SpriteContur", pulse.GetComponent<SpriteRenderer>(), "dust", paint.gameObject,
            "eraser_material", Brush(80), "eraser_materialpainting", Brush(30), "m_MinicarTexture", carTex, "m_PickupTexture", carTex, "m_SedanTexture", carTex,
            "m_Car1", parts, "m_Car2", parts, "m_Car3", parts, "m_Car4", parts,
            "m_CarContur1", contours, "m_CarContur2", contours, "m_CarContur3", contours, "m_CarContur4", contours, "Masks", masks);
        Kit.Add<ObjectToPaint>(go, "mask", mask, "paintingColor", paint, "carColor", carColor, "contour", contour);
        return Engine.Prefab(go);
    }

    static Material Brush(int size)
    {
        return new Material(Shader.Find("Mask/Brush")) { mainTexture = Kit.Sprite("Brush", size, size).texture };
    }

    static Transform Body(string name, GameObject car)
    {
        // The body is 3 × 1.5 units (300 × 150 pixels), half a unit above the car root and
        // inactive. Its transform becomes the car's pointToBorn.
        return Art(name + " body", car.transform, new Vector2(0, 0.5f), Kit.Sprite(name + " body", 300, 150), false).transform;
    }

    static SpriteTouchHandler Button(string name, GameObject parent, float y)
    {
        // A one-unit square sprite that reports touches through SpriteTouchHandler.
        return Kit.Art(Kit.Obj(name, parent.transform, 0, y), 100, 100).gameObject.AddComponent<SpriteTouchHandler>();
    }

    static FingerSwipe Finger(string name, float x, float y)
    {
        // Finger hints are hidden sprites carrying FingerSwipe.
        return Art(name, null, new Vector2(x, y), Kit.Sprite("finger", 50, 50), false).AddComponent<FingerSwipe>();
    }

    static GameObject Art(string name, Transform parent, Vector2 at, Sprite sprite, bool active)
    {
        GameObject go = Kit.Obj(name, parent, at.x, at.y);
        go.AddComponent<SpriteRenderer>().sprite = sprite;
        // Every call in this scene passes false, so all objects made here start hidden. The sprite
        // may be null, as for Pulse.
        go.SetActive(active);
        return go;
    }

    static Transform Point(string name, float x, float y)
    {
        return Kit.Obj(name, null, x, y).transform;
    }

    // White where opaque, clear elsewhere.
    static Texture2D Tex(int width, int height, Func<int, int, bool> opaque)
    {
        var texture = new Texture2D(width, height);
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // SetPixel counts x and y from the bottom-left, so a higher y is higher on screen.
                // Apply uploads all pixels once, after the loop.
                texture.SetPixel(x, y, opaque(x, y) ? Color.white : Color.clear);
            }
        }
        texture.Apply();
        return texture;
    }

    static Sprite Pic(string name, Texture2D texture, float pixelsPerUnit)
    {
        // Uses the whole texture with a centred pivot. The size in units is pixels divided by
        // pixelsPerUnit: 64 / 64 = 1, and 110 / carPpu = 3.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
        sprite.name = name;
        return sprite;
    }
}
