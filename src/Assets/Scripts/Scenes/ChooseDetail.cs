/*
 * Turns EasyTouch touches on this object into events: a touch starting on it raises ButtonPress
 * with the component itself, and a touch ending on it raises TouchUpEvent. Touches on other
 * objects are ignored, and the handlers are attached only while the object is enabled.
 */
using UnityEngine;

public class ChooseDetail : MonoBehaviour
{
    [SerializeField]
    int buttonID;
    Vector3 startPosition;
    public string DetailID;
    //свойства
    public int ButtonID
    {
        get
        {
            return buttonID;
        }
    }
    public Vector3 StartPosition
    {
        get
        {
            return startPosition;
        }
    }    
    //События
    public System.Action<ChooseDetail> ButtonPress;
    public System.Action TouchUpEvent;
    public bool hiden = false;
    void Start()
    {
        // Recorded once at Start and exposed as StartPosition; later moves don't change it.
        startPosition = transform.localPosition;
    }
    //подписка 
    void OnEnable()
    {
        EasyTouch.On_TouchStart += TouchStart;
        EasyTouch.On_TouchUp += TouchUp;
    }
    //отписка 
    void OnDisable()
    {
        EasyTouch.On_TouchStart -= TouchStart;
        EasyTouch.On_TouchUp -= TouchUp;
    }
        void TouchStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {               
            if(ButtonPress != null)
            {
                ButtonPress(this);
            }             
        }
    }
    void TouchUp(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
                        
            if(TouchUpEvent != null)
            {
                TouchUpEvent();
            }             
        }
    }
}
