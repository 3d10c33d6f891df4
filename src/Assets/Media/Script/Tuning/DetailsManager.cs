/*
 * Declares an empty Tuning component with no fields or methods.
 */
using UnityEngine;

namespace Tuning
{
    public class DetailsManager : MonoBehaviour
    {
    }
}
