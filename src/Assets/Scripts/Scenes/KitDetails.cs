/*
 * Holds one kit's identifier and a sprite for each of five part types (trunk, hood, roof, door,
 * bottom), all set in the Inspector and exposed as read-only properties, with no behaviour of its
 * own.
 */
using UnityEngine;

public class KitDetails : MonoBehaviour
{
    [SerializeField]
    string kitId;
    [SerializeField]
    Sprite trunk;
    [SerializeField]
    Sprite hood;
    [SerializeField]
    Sprite roof;
    [SerializeField]
    Sprite door;
    [SerializeField]
    Sprite bottom;
    //Свойства
    public string KitId
    {
        get
        {
            return kitId;
        }
    }
    public Sprite Trunk
    {
        get
        {
            return trunk;
        }
    }
    public Sprite Hood
    {
        get
        {
            return hood;
        }
    }
    public Sprite Roof
    {
        get
        {
            return roof;
        }
    }
    public Sprite Door
    {
        get
        {
            return door;
        }
    }
    public Sprite Bottom
    {
        get
        {
            return bottom;
        }
    }
}
