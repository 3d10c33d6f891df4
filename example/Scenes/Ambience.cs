// The background life of the hangar street (EnvironmentalBehavior): a standing, a waving and a running character,
// a passing car, clouds, a shaking sign and a spinning windmill. The movement clips are art: the runner's Animator
// stops it with the event StopMoveCherecter, the car's clip ends with CarMoveAwayReport.
using UnityEngine;

public static class Ambience
{
    public static void Add()
    {
        GameObject car = Kit.Obj("PassingCar", null, 0, -4);
        Kit.Art(car, 200, 100);
        car.AddComponent<Animator>().AddEvent(null, null, 3, "CarMoveAwayReport");
        Kit.Add<EnvironmentalBehavior>(Kit.Obj("EnvironmentalBehavior"), "car", car.AddComponent<CarMoveAway>());
        Behaviour[] kinds = { Behaviour.stand, Behaviour.handWaveShort, Behaviour.run };
        for (int i = 0; i < kinds.Length; i++)
        {
            GameObject go = Kit.Obj("Character " + kinds[i], null, -7 + 2 * i, -3);
            if (kinds[i] == Behaviour.run) go.AddComponent<Animator>().AddEvent(null, null, 6, "StopMoveCherecter");
            Kit.Add<Character>(go, "character", Kit.Skeleton(go, null, false, "HandWaveShort", 2), "behaviour", kinds[i]);
        }
        GameObject clouds = Kit.Obj("Clouds", null, 0, 3.5f);
        Kit.Art(clouds, 300, 100);
        Kit.Add<CloudMovement>(clouds, "clouds", clouds.transform, "Speed", 1f);
        Kit.Art(Kit.Obj("Sign", null, 4, -3)).gameObject.AddComponent<Shake>();
        GameObject windmill = Kit.Obj("Windmill", null, 6, -3);
        Kit.Art(windmill);
        windmill.AddComponent<Rigidbody2D>();
        windmill.AddComponent<Torque>();
    }
}
