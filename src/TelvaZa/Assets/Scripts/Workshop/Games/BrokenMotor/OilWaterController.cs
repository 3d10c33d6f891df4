/*
 * A water or oil item dragged from the panel. While AtPosition is false, touch start kills any
 * return tween, switches the tutorial off and lets Update follow the pointer. Touch up restores
 * the water and oil tutorial state and raises PositionCheck with the item's type so a listener can
 * judge the drop. BackToPanel snaps the item home at once, while TurnBack slides it home.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Workshop;

public class OilWaterController : SpriteTouchHandler
{
    /// <summary>
    /// Start scale and local position are captured in Awake as the home state BackToPanel restores.
    /// </summary>
    private Vector3 startScale;
    private Tweener tweener;
    private Vector3 startLockalPosition;

    public WaterOil type;

    public System.Action<WaterOil> PositionCheck;

    /// <summary>
    /// Not set in this class; while true, touches are ignored, and BackToPanel clears it.
    /// </summary>
    public bool AtPosition;
    private bool focus;

    private void Awake()
    {
        TransformPosition = followFinger();
        startScale = transform.localScale;
        startLockalPosition = transform.localPosition;
    }

    protected override void TouchStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject && !AtPosition)
        {
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
                tweener = null;
            }
            focus = true;
            TutorialManager.Instance.SwitchOff();
        }
    }

    protected override void TouchUp(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject && !AtPosition)
        {
            focus = false;
            TutorialManager.Instance.SetState(Workshop.gameState.brokenMotorWaterOil);
            if (PositionCheck != null)
            {
                PositionCheck(type);
            }
        }
    }

    public void BackToPanel()
    {
        transform.localPosition = startLockalPosition;
        transform.localScale = startScale;
        AtPosition = false;
    }

    /// <summary>
    /// Runs only once Awake has created the coroutine.
    /// </summary>
    private void DragStart()
    {
        if (TransformPosition != null)
        {
            StartCoroutine(TransformPosition);
        }
    }

    private void DragStop()
    {
        if (TransformPosition != null)
        {
            StopCoroutine(TransformPosition);
        }
    }

    private void Update()
    {
        if (focus)
        {
            Vector3 position = cameraMain.ScreenToWorldPoint(Input.mousePosition);
            position.z = positionZ;
            transform.position = position;
        }
    }

    /// <summary>
    /// SetSpeedBased turns 5 into a speed in local units per second, so a far item takes longer;
    /// the tween is kept so a new touch can kill it.
    /// </summary>
    public void TurnBack()
    {
        tweener = transform.DOLocalMove(startLockalPosition, 5f).SetSpeedBased();
    }
}
