/*
 * The refill game's four fuel kinds and its two stages, taking the order and filling.
 */
namespace Refill
{
    public enum FuelType
    {
        red,
        blue,
        yellow,
        green
    }

    public enum gameState
    {
        makeOrder,
        fillingMachine
    }
}
