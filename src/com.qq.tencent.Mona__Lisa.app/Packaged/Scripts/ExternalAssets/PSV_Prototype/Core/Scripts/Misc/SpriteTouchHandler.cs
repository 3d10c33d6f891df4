/*
 * Lets a sprite be touched, dragged and sent back, driven by EasyTouch events. A touch start on
 * this object raises ObjTouchStart, stops any return tween and, if dragging is on, makes Update
 * pin the sprite to the pointer. A touch up raises ObjTouchUp, ends the drag and, if turnBack is
 * set, tweens the sprite home and raises Returned. turn_off makes it ignore touches, and MoveTo
 * sends it elsewhere and raises OnPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;



[RequireComponent(typeof(BoxCollider2D))]
public class SpriteTouchHandler : MonoBehaviour
{
    [SerializeField]
    protected Camera cameraMain;

    [SerializeField]
    protected Transform ReturnPosition;


    [SerializeField]
    protected bool dragOnTouch = false;

    [SerializeField]
    protected bool turnBack = false;

    [SerializeField]
    protected bool turn_off= false;

    [SerializeField, Range(0, 20)]
    protected float speed;

    protected IEnumerator TransformPosition;

    private Tween tween;
    /// <summary>
    /// Captured in Start with the full position, z included, and used by TurnBack when
    /// ReturnPosition is unset.
    /// </summary>
    protected Vector3 initialPosition;

    private bool follow;

    /// <summary>
    /// The z given to the sprite while dragging and when it returns to ReturnPosition.
    /// </summary>
    public float positionZ;
    public Action<SpriteTouchHandler> ObjTouchStart;
    public Action<SpriteTouchHandler> ObjTouchUp;

    public Action<SpriteTouchHandler> Returned;
    public Action OnPosition;

    // Use this for initialization
    void Start()
    {
        initialPosition = transform.position;
        if (cameraMain == null)
        {
            cameraMain = Camera.main;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (follow)
        {
            // The pointer's screen point is converted to world space and only its x and y are
            // kept.
            var temp = cameraMain.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(temp.x, temp.y, positionZ);
        }
    }




    protected virtual void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so a disabled sprite reacts to no
        // touches.
        EasyTouch.On_TouchStart += TouchStart;
        EasyTouch.On_TouchUp += TouchUp;

        if (dragOnTouch && TransformPosition == null)
        {
            TransformPosition = followFinger();
        }

    }

    protected virtual void OnDisable()
    {
        EasyTouch.On_TouchStart -= TouchStart;
        EasyTouch.On_TouchUp -= TouchUp;
    }

    protected virtual void TouchStart(Gesture gesture)
    {
        if (turn_off)
        {
            return;
        }

        // Touches on other objects are ignored; each handler acts only for its own GameObject.
        if (gesture.pickedObject == this.gameObject)
        {
            if (ObjTouchStart != null)
            {
                ObjTouchStart(this);
            }
            // Killing the return tween lets a sprite be caught mid-flight instead of fighting the
            // drag.
            if (turnBack && tween != null)
            {
                tween.Kill();
                tween = null;
            }
            if (dragOnTouch)
            {
                follow = true;
            }
        }
    }

    
    protected virtual void TouchUp(Gesture gesture)
    {
        if (turn_off)
        {
            return;
        }
        if (gesture.pickedObject == this.gameObject)
        {
            if (ObjTouchUp != null)
            {
                ObjTouchUp(this);
            }
            if (dragOnTouch)
            {
                follow = false;
            }
            if (turnBack)
            {
                TurnBack();
            }
        }
    }


    public void TurnOff(bool state)
    {
        turn_off = state;
    }

    public void SwitchTurnBack(bool state)
    {
        turnBack = state;
        
    }

    public void SwitchDrag(bool state)
    {
        dragOnTouch = state;

        // Turning drag off also ends any drag in progress and turns off returning.
        if (state == false)
        {
            follow = false;
            turnBack = false;
        }
    }

    public virtual void TurnBack()
    {
        var returnPosition = Vector3.zero;
        if (ReturnPosition != null)
        {
            returnPosition = new Vector3(ReturnPosition.position.x ,ReturnPosition.position.y, positionZ);
        }
        else
        {
            returnPosition = initialPosition;
        }
        // The new tween is kept so that a later touch start can stop it.
        tween = null;
        tween = transform.DOMove(returnPosition, speed).SetSpeedBased().OnComplete(()=> {
            if (Returned != null)
            {
                Returned(this);
            }
        });
    }

    protected IEnumerator followFinger()
    {
        Debug.Log(cameraMain);
        if (cameraMain == null)
        {
            cameraMain = Camera.main;
        }
        while (true)
        {
            var temp = cameraMain.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(temp.x, temp.y, positionZ);
            yield return null;
        }
    }

    public void MoveTo(Vector3 position)
    {
        follow = false;
        turnBack = false;
        // This tween is not stored in tween, so a touch start does not stop it.
        transform.DOMove(position, speed).SetSpeedBased().OnComplete(()=> {
            if (OnPosition != null)
            {
                OnPosition();
            }
        });
    }
}
