/*
 * Declares an empty Tuning component with no behaviour of its own.
 */
using UnityEngine;

namespace Tuning
{
    public class PaintingManager : MonoBehaviour
    {
    }
}
