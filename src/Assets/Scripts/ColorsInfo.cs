/*
 * Maps each of the five paint colours to the inspector sprite shown in the order cloud; any other
 * value, such as Grey, returns null.
 */
using UnityEngine;

public class ColorsInfo : MonoBehaviour
{
    [SerializeField] private Sprite red = null;
    [SerializeField] private Sprite green = null;
    [SerializeField] private Sprite orange = null;
    [SerializeField] private Sprite yellow = null;
    [SerializeField] private Sprite purple = null;

    public Sprite GetSprite(CarColor color)
    {
        switch (color)
        {
            case CarColor.Green:
                return green;
            case CarColor.Red:
                return red;
            case CarColor.Orange:
                return orange;
            case CarColor.Purple:
                return purple;
            case CarColor.Yellow:
                return yellow;
            default:
                return null;
        }
    }
}
