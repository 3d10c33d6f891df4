/*
 * Forwards start and stop painting requests to the MaskCamera set through the write-only Mask
 * property, and prints a message instead when no mask has been assigned.
 */
using UnityEngine;
using Caligraphy;

public class Spray : MonoBehaviour
{
    private MaskCamera mask;

    public MaskCamera Mask
    {
        set
        {
            mask = value;
        }
    }

    public void StartPainting()
    {
        if (mask != null)
        {
            mask.PaintingState(true);
        }
        else
        {
            print("mask null");
        }
    }

    public void StopPainting()
    {
        if (mask != null)
        {
            mask.PaintingState(false);
        }
        else
        {
            print("mask null");
        }
    }
}
