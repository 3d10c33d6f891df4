// The tyre service, pump version (TireService.GameManager): the car parks at x = 0, the pump waits at the left;
// dragged within 2 units of the back wheel's marker it snaps to the wheel and the manometer slides in.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the pump-version tyre scene in code. Components are filled by field-name/value pairs and
/// handed to TireService.GameManager.
/// </summary>
public static class TireServicePumpScene
{
    public static void Build()
    {
        Kit.MainCamera();
        // CarStart at x -14 matches the car's own creation point. CarParking is left at the
        // origin, and CarFinish is at x 14.
        Transform start = Kit.Obj("CarStart", null, -14, 0).transform;
        Transform parking = Kit.Obj("CarParking").transform;
        Transform finish = Kit.Obj("CarFinish", null, 14, 0).transform;

        GameObject carObj = Kit.Obj("Car", null, -14, 0);
        Kit.Art(carObj, 500, 250);
        GameObject driverObj = Kit.Obj("Driver", carObj.transform);
        Kit.Skeleton(driverObj, null, false);
        var car = Kit.Add<TireService.Car>(carObj, "fa", Kit.Skeleton(carObj, null, false, "Stopping", 0.5f),
            "driver", driverObj.AddComponent<Driver>(), "parking", parking, "start", start, "finish", finish, "speed", 2f);

        // Both wheel markers are kept inactive. GameManager receives them as the front and back
        // pump positions, at x 2.5 and -2.5.
        GameObject front = Kit.Obj("FrontWheelMarker", null, 2.5f, -2);
        GameObject back = Kit.Obj("BackWheelMarker", null, -2.5f, -2);
        front.SetActive(false);
        back.SetActive(false);

        GameObject manometerObj = Kit.Obj("Manometer", null, 6, 8);
        Kit.Art(manometerObj, 150, 150);
        GameObject arrow = Kit.Obj("Arrow", manometerObj.transform);
        // The arrow starts turned 90 degrees. The Manometer receives a step of 25.
        arrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
        var manometer = Kit.Add<Manometer>(manometerObj, "arrow", arrow.transform, "step", 25);

        GameObject pumpObj = Kit.Obj("Pump", null, -6.5f, -3);
        Kit.Art(pumpObj, 100, 200);
        GameObject skeleton = Kit.Obj("PumpSkeleton", pumpObj.transform);
        // The "front" and "back" vectors at (±3, -1.5) are plain positions, separate from the
        // wheel marker objects at (±2.5, -2).
        var pump = Kit.Add<Pump>(pumpObj, "pump", Kit.Skeleton(skeleton, null, false, "TurnOn", 0.5f), "manometer", manometer,
            "front", new Vector3(3, -1.5f, 0), "back", new Vector3(-3, -1.5f, 0), "speed", 10f);

        GameObject money = Kit.Obj("Money", null, -7, 4);
        Kit.Add<Text>(money);
        // The Counter shows its value through the Text on the Money object at (-7, 4).
        var counter = Kit.Add<Counter>(Kit.Obj("Counter"), "money", money.GetComponent<Text>());

        Kit.Add<TireService.TutorialManager>(Kit.Obj("TutorialManager"), "fingerSwipeTutorial", Finger("FingerSwipe"),
            "fingerTouchTutorial", Finger("FingerTouch"), "pump", skeleton.transform, "timeWait", 5f);

        // ManometerInvisible at (6, 8) equals the manometer's creation point, so it starts hidden.
        // It slides to (6, 3) to be seen. The reward is 50.
        Kit.Add<TireService.GameManager>(Kit.Obj("GameManager"), "car", car, "pump", pump, "manometer", manometerObj.transform,
            "frontWheelPumpPosition", front.transform, "backWheelPumpPosition", back.transform,
            "visiblePointManometer", Kit.Obj("ManometerVisible", null, 6, 3).transform,
            "invisiblePointManometer", Kit.Obj("ManometerInvisible", null, 6, 8).transform,
            "congratulation", Kit.Obj("Congratulation").AddComponent<ParticleSystem>(),
            "wellDone", Kit.Obj("WellDone").AddComponent<ParticleSystem>(), "counter", counter, "reward", 50);
    }

    /// <summary>
    /// Returns an inactive object carrying a FingerSwipe, used for the two tutorial hint fingers.
    /// </summary>
    static FingerSwipe Finger(string name)
    {
        GameObject go = Kit.Obj(name);
        go.SetActive(false);
        return go.AddComponent<FingerSwipe>();
    }
}
