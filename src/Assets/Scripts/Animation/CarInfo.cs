/*
 * Holds the inspector data for one car model and exposes it read-only: spawn points, per-detail
 * spawn positions and scales, the model type, the car and driver skeletons, a contour sprite, one
 * sprite per paint colour and one sprite per detail. CarPainting takes the entry whose CarModel
 * matches the chosen type and reads these values when it builds paintable objects.
 */
using Spine.Unity;
using UnityEngine;

public class CarInfo : MonoBehaviour
{
    [SerializeField] private Transform pointToBorn = null;
    /// <summary>
    /// Indexed by detail number, in step with scaleDetsils and details; CarPainting reads entries 0
    /// to 4 from all three arrays for a broken car.
    /// </summary>
    [SerializeField] private Vector2[] pointToBornDetsils = null;
    [SerializeField] private Vector2[] scaleDetsils = null;
    /// <summary>
    /// Compared against the randomly chosen CarType; each lookup takes the first list entry that
    /// matches.
    /// </summary>
    [SerializeField] private CarType carModel;
    [SerializeField] private SkeletonAnimation carSkeletonAnimation = null;
    [SerializeField] private SkeletonAnimation driver = null;
    [SerializeField] private Sprite contour = null;
    [SerializeField] private Sprite redColor = null;
    [SerializeField] private Sprite yellowColor = null;
    [SerializeField] private Sprite orangeColor = null;
    [SerializeField] private Sprite purpleColor = null;
    [SerializeField] private Sprite greenColor = null;
    [SerializeField] private Sprite[] details = null;


    public Transform PointToBorn
    {
        get
        {
            return pointToBorn;
        }
    }

    public Vector2[] PointToBornDetsils
    {
        get
        {
            return pointToBornDetsils;
        }
    }

    public Vector2[] ScaleDetsils
    {
        get
        {
            return scaleDetsils;
        }
    }

    public CarType CarModel
    {
        get
        {
            return carModel;
        }
    }

    public SkeletonAnimation CarSkeletonAnimation
    {
        get
        {
            return carSkeletonAnimation;
        }

        
    }

    public SkeletonAnimation Driver
    {
        get
        {
            return driver;
        }

        
    }

    public Sprite Contour
    {
        get
        {
            return contour;
        }
    }

    public Sprite RedColor
    {
        get
        {
            return redColor;
        }
    }

    public Sprite YellowColor
    {
        get
        {
            return yellowColor;
        }
    }

    public Sprite OrangeColor
    {
        get
        {
            return orangeColor;
        }
    }

    public Sprite PurpleColor
    {
        get
        {
            return purpleColor;
        }
    }

    public Sprite GreenColor
    {
        get
        {
            return greenColor;
        }
    }

    public Sprite[] Details
    {
        get
        {
            return details;
        }
    }


}
