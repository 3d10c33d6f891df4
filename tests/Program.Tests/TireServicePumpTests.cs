/*
 * Tests the TireServicePump scene, where a pump is dragged onto a wheel marker and tapped to move
 * a manometer arrow. CarOrders loads the scene and waits 3 s for the car to order. DragPump drops
 * the pump and allows 1.5 s for it to settle or go back. Taps taps the pump with 0.5 s between
 * taps. Arrow reads the arrow's z rotation. The pump's home is (-6.5, -3, 0), and the manometer
 * moves from (6, 8, 0) to (6, 3, 0) only when the pump is set on a marker.
 */
using UnityEngine;
using Xunit;

public class TireServicePumpTests : GameTest
{
    // The car has parked and ordered: the pump may be dragged.
    static void CarOrders()
    {
        Load("TireServicePump");
        Engine.Run(3);
    }

    static void DragPump(Vector3 to)
    {
        Drag("Pump", to);
        Engine.Run(1.5f);
    }

    static void Taps(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Tap("Pump");
            Engine.Run(0.5f);
        }
    }

    static float Arrow()
    {
        return Engine.Find("Arrow").transform.localRotation.eulerAngles.z;
    }

    [Fact]
    public void ThreeCarsPumpedPayTheRewardsAndGoBackToTheHangar()
    {
        GameSettings.TaskIsComplete((int)TaskSequence.TireService_0);
        CarOrders();
        for (int car = 1; car <= 3; car++)
        {
            // Each car starts with the pump back at home. Setting it on the back marker places it
            // at (-3, -1.5, 0) and hides the front marker.
            Assert.Equal(new Vector3(-6.5f, -3, 0), Host.Where("Pump"));
            DragPump(Host.Where("BackWheelMarker"));
            Assert.Equal(new Vector3(-3, -1.5f, 0), Host.Where("Pump"));
            Assert.Equal(new Vector3(6, 3, 0), Host.Where("Manometer"));
            Assert.False(Engine.Find("FrontWheelMarker").activeSelf);
            Taps(4);
            // The money adds up from 0 by 50 for each car: 50, 100 and then 150.
            Assert.Equal(50 * car, GameSettings.GetGameMoney());
            // The 6 s let the pumped car leave and the next one order. After the third car the
            // task becomes CarWash_1 and the hangar loads.
            Engine.Run(6);
        }
        Assert.Equal(TaskSequence.CarWash_1, GameSettings.GetCurrentTask());
        Assert.Contains("[scene] Hangar", output.ToString());
    }

    [Fact]
    public void PumpDroppedFarFromTheMarkerGoesBackAndIsNotSet()
    {
        CarOrders();
        DragPump(new Vector3(1, 1, 0));
        Assert.Equal(new Vector3(-6.5f, -3, 0), Host.Where("Pump"));
        Assert.Equal(new Vector3(6, 8, 0), Host.Where("Manometer"));
        Taps(1);
        // A tap while the pump is not set leaves the arrow at its starting 90°.
        Assert.Equal(90f, Arrow(), 1);
        DragPump(Host.Where("BackWheelMarker"));
        Assert.Equal(new Vector3(6, 3, 0), Host.Where("Manometer"));
    }

    [Fact]
    public void PumpDroppedAtTheFrontMarkerIsSetThereAndTheMarkersHide()
    {
        CarOrders();
        DragPump(Host.Where("FrontWheelMarker"));
        Assert.Equal(new Vector3(3, -1.5f, 0), Host.Where("Pump"));
        Assert.Equal(new Vector3(6, 3, 0), Host.Where("Manometer"));
        Assert.False(Engine.Find("FrontWheelMarker").activeSelf);
        Assert.False(Engine.Find("BackWheelMarker").activeSelf);
    }

    [Fact]
    public void ArrowMovesOnceATurnAndPaysOnlyAtTheLimit()
    {
        CarOrders();
        DragPump(Host.Where("BackWheelMarker"));
        Host.Tap("Pump");
        // The second tap comes in the middle of the first turn and is ignored, so the arrow makes
        // a single turn from 90° to 45°.
        Host.Tap("Pump");
        Engine.Run(0.5f);
        Assert.Equal(45f, Arrow(), 1);
        Taps(2);
        // After three turns nothing is paid and the car still waits at x 0. The fourth turn pays
        // 50, and within 1 s the car is past x 5.
        Assert.Equal(0, GameSettings.GetGameMoney());
        Assert.Equal(0f, Host.Where("Car").x, 1);
        Taps(1);
        Assert.Equal(50, GameSettings.GetGameMoney());
        Engine.Run(1);
        Assert.True(Host.Where("Car").x > 5);
    }
}
