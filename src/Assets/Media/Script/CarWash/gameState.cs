/*
 * Stages of the car wash game: mud, foam and the car moving away.
 */
namespace CarWash
{
    public enum gameState
    {
        mud,
        foam,
        carMoveAway
    }
}
