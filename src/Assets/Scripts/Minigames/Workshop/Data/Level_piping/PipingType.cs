/// <summary>
/// The kinds of pipe tile in the workshop's piping game.
/// </summary>
public enum PipingType
{
    angle,
    triangle,
    pipe,
    start_end,
    cross
}
