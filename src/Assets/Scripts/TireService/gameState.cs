/*
 * Three values naming the states a tire service game can be in.
 */
namespace TireService
{
    public enum gameState
    {
        movementPump,
        pumpWheel,
        carMoveAway
    }
}
