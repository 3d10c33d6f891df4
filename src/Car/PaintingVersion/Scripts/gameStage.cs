/*
 * Five painting game stages; an empty Caligraphy namespace follows.
 */
namespace Painting
{
    public enum gameStage
    {
        choosePaint,
        liftUp,
        painting,
        putDown,
        carMoveAway
    }
}

namespace Caligraphy { }
