// GameManager builds "<CarSides>_<TypeDamage>" strings and splits them on '_': the names are part of the rules
// (side, wheel, damage, bolt count); ListDamagesCreator and Car count the sides 0..3 in this order.
namespace TireService_2
{
    public enum TypeDamage
    {
        Normal,
        Broken,
        BlowAway,
        Pumped,
        Wheel_1_Bolt,
        Wheel_2_Bolts,
        Wheel_3_Bolts
    }

    public enum CarSides
    {
        rightSide_frontWheel,
        rightSide_backWheel,
        leftSide_frontWheel,
        leftSide_backWheel
    }

    public enum WheelState
    {
        Normal,
        Pumped,
        BlowAway
    }

    public enum StateWheel
    {
        state_1,
        state_2,
        state_3,
        state_4
    }
}

namespace CarComputer { }
