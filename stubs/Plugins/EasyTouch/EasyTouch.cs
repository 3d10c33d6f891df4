// Stand-in for EasyTouch IV (Hedgehog Team), global namespace: the touch component a scene holds and the gesture
// it hands to every subscriber. Written from the game's calls: each frame it polls the pointer (Input) and raises
// On_TouchStart then On_TouchDown in the frame the press begins, On_TouchDown every frame it is held, On_Drag every
// frame once a touch that began on an object has moved past a few pixels, and On_TouchUp once on release.
// pickedObject is the object whose enabled 2D collider lies under the touch when it begins (Physics2D.OverlapPoint,
// nearest the camera); it stays the same until the touch ends, whatever happens to that collider meanwhile.
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
    private const float dragTolerance = 10f;

    public static event System.Action<Gesture> On_TouchStart;
    public static event System.Action<Gesture> On_TouchDown;
    public static event System.Action<Gesture> On_Drag;
    public static event System.Action<Gesture> On_TouchUp;

    private bool touching;
    private bool dragging;
    private GameObject picked;
    private Vector2 startPosition;

    private void Update()
    {
        Vector2 position = Input.mousePosition;
        bool held = Input.GetMouseButton(0);
        if (!touching)
        {
            if (!held)
            {
                return;
            }
            touching = true;
            dragging = false;
            startPosition = position;
            picked = Pick(position);
            Raise(On_TouchStart, position);
            Raise(On_TouchDown, position);
            return;
        }
        if (!held)
        {
            touching = false;
            Raise(On_TouchUp, position);
            picked = null;
            return;
        }
        Raise(On_TouchDown, position);
        if (!dragging && picked != null && Vector2.Distance(position, startPosition) > dragTolerance)
        {
            dragging = true;
        }
        if (dragging)
        {
            Raise(On_Drag, position);
        }
    }

    private GameObject Pick(Vector2 position)
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return null;
        }
        Collider2D collider = Physics2D.OverlapPoint(camera.ScreenToWorldPoint(position));
        return collider != null ? collider.gameObject : null;
    }

    private void Raise(System.Action<Gesture> handlers, Vector2 position)
    {
        if (handlers != null)
        {
            handlers(new Gesture { pickedObject = picked, position = position });
        }
    }
}

public class Gesture
{
    public GameObject pickedObject;
    public Vector2 position;

    public Vector3 GetTouchToWorldPoint(float z)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
    }
}
