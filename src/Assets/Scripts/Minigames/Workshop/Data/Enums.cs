/*
 * Stages of the workshop game, from the car's details to the broken motor's piping, cogwheel and
 * water/oil steps, with the two fluids and the wire kind.
 */
namespace Workshop
{
    public enum gameState
    {
        carRepairBrokenDetails,
        carRepairNewDetails,
        carRepairBrokenMotorFixButton,
        carMoveAway,
        cogwheel,
        piping,
        brokenMotorPipingAndCogwheel,
        brokenMotorBrokenDetails,
        brokenMotorNewDetails,
        brokenMotorWaterOil,
        brokenMotorPiping,
        brokenMotorCogwheel
    }

    public enum WaterOil
    {
        oil,
        water
    }

    public enum wiresType
    {
        redWires
    }
}

namespace Launcher { }
