/*
 * Handles taps on one piping piece. A tap on a piece not yet in an accepted rotation turns it 90°
 * over 0.1 s, updates the right-position flags here and on its PipingInfo, and raises PressPiping
 * so the manager can check the level. A tap on a piece that is already right only wiggles it 90°
 * and back. rightPosition is only ever set to true here, so a correct piece takes no further
 * turns.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class PipingController : SpriteTouchHandler
{
    private PipingInfo pipingInfo;
    public Action PressPiping;
    private Tween tween;
    /// <summary>
    /// Cleared by PipingManager when the level is solved, so taps are then ignored.
    /// </summary>
    public bool Enable;
    private bool rightPosition;
    public bool RightPosition { get { return rightPosition; } }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    // Use this for initialization
    private void Start()
    {
        Enable = true;
        pipingInfo = GetComponent<PipingInfo>();
    }

    protected override void TouchUp(Gesture gesture)
    {
        // Only a release on this piece counts; both branches refresh the tutorial's piping state.
        if (gesture.pickedObject == this.gameObject && Enable)
        {
            if (rightPosition == false)
            {
                Rotation();
                Workshop.TutorialManager.Instance.SetState(Workshop.gameState.piping);
            }
            else
            {
                Cancel();
                Workshop.TutorialManager.Instance.SetState(Workshop.gameState.piping);
            }
        }
    }

    private void Rotation()
    {
        Vector3 vec = transform.localRotation.eulerAngles;
        // Rounding removes float drift from eulerAngles; for example 89.99998 becomes 90, giving a
        // target of 180, so targets land on whole degrees.
        vec = new Vector3(vec.x, vec.y, Mathf.RoundToInt(vec.z) + 90);
        // Taps that arrive while a 0.1 s turn is still running are ignored.
        if (tween == null || tween.IsPlaying() == false)
        {
            // A match sets both flags and stops the loop, while a miss clears only PipingInfo's
            // flag, so the result is true if any accepted rotation matches; an empty list, as for
            // start/end pieces, changes nothing.
            for (int i = 0, count = pipingInfo.rightPositionList.Count; i < count; i++)
            {
                if (pipingInfo.rightPositionList[i] == Quaternion.Euler(vec))
                {
                    pipingInfo.RightPosition = true;
                    rightPosition = true;
                    AudioController.PlaySound("piping");
                    break;
                }
                else
                {
                    pipingInfo.RightPosition = false;
                }
            }

            tween = transform.DORotate(vec, .1f);
            if (PressPiping != null)
            {
                PressPiping();
            }
        }
    }

    public void Cancel()
    {
        // vec2 remembers the starting angle, so the piece turns 90° forward and then back, ending
        // where it began; PressPiping is not raised.
        if (tween.IsPlaying() == false)
        {
            Vector3 vec = transform.localRotation.eulerAngles;

            Vector3 vec2 = new Vector3(vec.x, vec.y, vec.z);

            vec = new Vector3(vec.x, vec.y, Mathf.RoundToInt(vec.z) + 90);
            AudioController.PlaySound("detali no");
            tween = null;
            tween = transform.DORotate(vec, .1f).OnComplete(() =>
            {
                tween = null;
                tween = transform.DORotate(vec2, .1f);
            });
        }
    }
}
