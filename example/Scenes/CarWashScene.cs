// The car wash (CarWash.GameManager): a car drives in from the left and parks at x = 0 with its dirt (4 x 2 units
// round the car's centre), each mask drawn by its own camera into a 110 x 110 RenderTexture; the sponge waits at
// (5, -3.5), the tube comes in from the right. The hose (WaterController) is a leftover nothing calls: it waits at
// its hidden point, top left.
using CarWash;
using UnityEngine;

public static class CarWashScene
{
    public static void Build()
    {
        Camera cam = Kit.MainCamera();
        Transform start = Kit.Obj("CarStart", null, -14, 0).transform;
        Transform parking = Kit.Obj("CarParking").transform;
        Transform finish = Kit.Obj("CarFinish", null, 14, 0).transform;
        var eraser = new Material(Shader.Find("Eraser")) { mainTexture = Kit.Sprite("Eraser", 32, 32).texture };

        var cars = new CarCarWash[2];
        for (int i = 0; i < cars.Length; i++)
        {
            string name = "Car" + (i + 1);
            GameObject carObj = Kit.Obj(name, null, -14, 0);
            cars[i] = Kit.Add<CarCarWash>(carObj, "carAnimation", Kit.Skeleton(carObj, "Riding", true, "Stopping", 0.5f),
                "dirt", Mask(name + " Dirt", carObj.transform, MaskCarWash.maskType.dirt, cam, eraser),
                "dirtSprite", Layer(name + " DirtSprite", carObj.transform),
                "foam", Mask(name + " Foam", carObj.transform, MaskCarWash.maskType.foam, cam, eraser),
                "foamSprite", Layer(name + " FoamSprite", carObj.transform),
                "parking", parking, "start", start, "finish", finish, "speed", 2f);
        }

        GameObject spongeObj = Kit.Obj("Sponge", null, 5, -3.5f);
        Kit.Art(spongeObj, 64, 64);
        FloorCloth sponge = Kit.Add<FloorCloth>(spongeObj);

        GameObject tube = Kit.Obj("Tube", null, 12, 3);
        Kit.Art(tube, 64, 32);
        var water = new ParticleSystem[3];
        for (int i = 0; i < water.Length; i++) water[i] = Kit.Obj("Water" + (i + 1), tube.transform, i - 1, -1).AddComponent<ParticleSystem>();

        var spotLights = new GameObject[3];
        for (int i = 0; i < spotLights.Length; i++)
        {
            spotLights[i] = Kit.Obj("SpotLight" + (i + 1), null, 3 * i - 3, 4);
            spotLights[i].SetActive(false);
        }

        GameObject finger = Kit.Obj("Finger");
        finger.SetActive(false);
        Kit.Add<TutorialManager>(Kit.Obj("TutorialManager"), "finger", finger.AddComponent<FingerSwipe>(), "sponge", spongeObj.transform, "timeWait", 3f);

        Kit.Add<GameManager>(Kit.Obj("GameManager"), "cars", cars, "spotLights", spotLights, "sponge", sponge, "tube", tube.transform,
            "water_1", water[0], "water_2", water[1], "water_3", water[2], "startPointTube", Kit.Obj("TubeStart", null, 12, 3).transform,
            "endPointTube", Kit.Obj("TubeEnd", null, 0, 3).transform, "speedTube", 12f, "countQuest", 2, "audioPlay", true);

        GameObject hose = Kit.Obj("Hose", null, -7, 6.5f);
        Kit.Art(hose, 64, 64);
        GameObject stream = Kit.Obj("Stream", hose.transform, 0, -0.5f);
        Animator animator = stream.AddComponent<Animator>();
        animator.AddEvent("On", true, 0.1f, "StartPainting");
        animator.AddEvent("On", false, 0f, "StopPainting");
        Kit.Add<WaterController>(hose, "streamAnimator", animator, "water", stream.AddComponent<Water>(),
            "invisiblePoint", Kit.Obj("HoseHidden", null, -7, 6.5f).transform, "visiblePoint", Kit.Obj("HoseShown", null, -5, 3).transform,
            "pointToPaint", Kit.Obj("HosePoint", stream.transform).transform);
    }

    // A mask: its camera draws the cleaned part into a 110 x 110 texture that the dust's material shows through.
    static MaskCarWash Mask(string name, Transform car, MaskCarWash.maskType type, Camera main, Material eraser)
    {
        GameObject maskObj = Kit.Obj(name + "Mask", car);
        var mask = Kit.Add<MaskCarWash>(maskObj, "type", type, "camera", main, "dust", Layer(name, car).gameObject, "eraser_material", eraser);
        Camera maskCamera = maskObj.GetComponent<Camera>();
        maskCamera.targetTexture = new RenderTexture(110, 110, 0);
        maskCamera.enabled = false;
        return mask;
    }

    // A 4 x 2 unit layer over the car.
    static SpriteRenderer Layer(string name, Transform car)
    {
        GameObject go = Kit.Obj(name, car);
        go.transform.localScale = new Vector3(4, 4, 1);
        return Kit.Art(go, 100, 50);
    }
}
