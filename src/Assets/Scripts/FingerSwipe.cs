using UnityEngine;

// The hint finger of the tutorials, shown over what to touch. When it points at an object that may only be touched
// while it is shown (TouchHandler), that object answers only then.
public class FingerSwipe : MonoBehaviour
{
    [SerializeField]
    private SpriteTouchHandler touchHandler;

    public SpriteTouchHandler TouchHandler
    {
        get { return touchHandler; }
    }

    public void On()
    {
        gameObject.SetActive(true);
        if (touchHandler != null)
            touchHandler.TurnOff(false);
    }

    public void Off()
    {
        gameObject.SetActive(false);
        if (touchHandler != null)
            touchHandler.TurnOff(true);
    }
}
