/*
 * Pump that the player drags onto a wheel and then taps to inflate it. In drag mode, touch start
 * runs the finger-following coroutine. A release within 2 units of a registered target glides the
 * pump to the nearer of front and back, then clears the targets, fires PumpOnPosition and switches
 * to touch mode. Any other release sends the pump home. In touch mode, each tap plays the Spine
 * TurnOn animation and clicks the manometer. No further tap counts until that animation ends. On
 * has to be set from outside, and Reset returns the pump to drag mode at its start position.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using UnityEngine;

public class Pump : SpriteTouchHandler
{
    [SerializeField]
    private Spine.Unity.SkeletonAnimation pump;

    [SerializeField]
    private Manometer manometer;

    [SerializeField]
    private Vector3 front;
    [SerializeField]
    private Vector3 back;

    [SerializeField]
    private float speed;

    private Vector3 startPosition;

    /// <summary>
    /// While false, touches neither drag nor pump.
    /// </summary>
    private bool on;

    public bool On
    {
        get { return on; }
        set { on = value; }
    }
    private bool ready;
    /// <summary>
    /// Set only in Start, so FirstPush fires once per pump lifetime; Reset does not rearm it.
    /// </summary>
    private bool firstPush;
    private pumpState state;

    private enum pumpState
    {
        drag,
        touch
    }

    public Action PumpOnPosition;
    public Action FirstPush;
    public Manometer Manometer
    {
        get
        {
            return manometer;
        }
    }

    /// <summary>
    /// Wheel targets registered for the current car; makeReadyPumping empties the list.
    /// </summary>
    private List<Transform> pumpPositionToPumping = new List<Transform>();

    private Sequence seq;
    private void Start()
    {
        startPosition = transform.position;
        // The coroutine is created once; TouchStart starts it and TouchUp stops it.
        TransformPosition = followFinger();
        state = pumpState.drag;
        // ready is restored only through this handler, when the TurnOn animation ends.
        pump.state.End += OnEndAnim;
        ready = true;
        firstPush = true;
    }
    private void OnDestroy()
    {
        pump.state.End -= OnEndAnim;
    }
    public void OnEndAnim(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name == "TurnOn")
        {
            print("end Pump");
            ready = true;
        }
    }

    public void SetPumpPositionToPumping(Transform position)
    {
        pumpPositionToPumping.Add(position);
        position.gameObject.SetActive(true);
    }

    protected override void TouchUp(Gesture gesture)
    {
        if (state == pumpState.drag && gesture.pickedObject == gameObject && on)
        {
            StopCoroutine(TransformPosition);
            // Takes the first registered target closer than 2 units in 2D; if none is close
            // enough, the pump returns home.
            Transform target = pumpPositionToPumping.Find(p => Vector2.Distance(transform.position, p.position) < 2);
            if (target != null)
            {
                float distanceFront = Vector2.Distance(target.position, front);
                float distanceback = Vector2.Distance(target.position, back);
                // front and back are world positions; the target nearer to front selects it, so a
                // target at (1,0) with front (0,0) and back (5,0) goes to front.
                if (distanceFront < distanceback)
                {
                    transform.DOMove(front, 0.5f)
                        .OnComplete(makeReadyPumping);
                }
                else
                {
                    transform.DOMove(back, 0.5f)
                        .OnComplete(makeReadyPumping);
                }
            }
            else
            {
                TireService.TutorialManager.Instance.SetState(TireService.gameState.movementPump);
                TurnBack();
            }
        }
        // The drag branch changes state only when its 0.5-second move completes, so one release
        // cannot pass both branches.
        if (state == pumpState.touch && gesture.pickedObject == gameObject && ready && on)
        {
            TireService.TutorialManager.Instance.SetState(TireService.gameState.pumpWheel);
            if (firstPush)
            {
                firstPush = false;
                if (FirstPush != null)
                    FirstPush();
            }
            AudioController.PlaySound("pump");
            manometer.Switch(true);
            pump.state.SetAnimation(0, "TurnOn", false);
            manometer.Click();
            // Blocks further taps until OnEndAnim sees TurnOn finish.
            ready = false;
        }
    }

    protected override void TouchStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject && on && state == pumpState.drag)
        {
            TireService.TutorialManager.Instance.SwitchOff();
            // Kills a return-home tween still running so the finger can take over.
            if (seq != null && seq.IsPlaying())
            {
                seq.Kill();
            }
            StartCoroutine(TransformPosition);
        }
    }

    private void TurnBack()
    {
        seq = DOTween.Sequence();
        // Duration is distance divided by speed, which keeps the speed constant; 6 units at speed
        // 3 take 2 seconds.
        seq.Append(transform.DOMove(startPosition, Vector2.Distance(transform.position, startPosition) / speed))
         .SetEase(Ease.Linear);
    }

    public void Reset()
    {
        on = false;
        state = pumpState.drag;
        TurnBack();
        TireService.TutorialManager.Instance.SetState(TireService.gameState.carMoveAway);
    }

    private void makeReadyPumping()
    {
        // Targets are hidden and forgotten, so the next Order starts with a fresh list.
        foreach (Transform position in pumpPositionToPumping)
            position.gameObject.SetActive(false);
        pumpPositionToPumping.Clear();
        if (PumpOnPosition != null)
            PumpOnPosition();
        AudioController.PlaySound("settingPupm");
        state = pumpState.touch;
    }
}
