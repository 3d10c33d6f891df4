/*
 * Holds the inspector references for one paintable car part: its paint mask and the sprite
 * renderers for painting colour, car colour and contour. Of these, only Contour can be replaced
 * after setup.
 */
using UnityEngine;

public class ObjectToPaint : MonoBehaviour
{
    [SerializeField]
    private MaskCamera mask;

    [SerializeField]
    private SpriteRenderer paintingColor;

    [SerializeField]
    private SpriteRenderer carColor;

    [SerializeField]
    private SpriteRenderer contour;
    
    public MaskCamera Mask
    {
        get { return mask; }
    }

    public SpriteRenderer PaintingColor
    {
        get { return paintingColor; }
    }
    public SpriteRenderer CarColor
    {
        get { return carColor; }
    }
    public SpriteRenderer Contour
    {
        get { return contour; }
        set { contour = value; }
    }
}
