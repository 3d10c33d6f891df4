/*
 * Runs the impact wrench the player drags onto a bolt. StartWorking arms it for one bolt. While
 * the wrench is held, Update snaps it onto the bolt once its helper point is within 1.2 units and
 * starts animation, sound, device vibration and a timer. Holding for TimeFinished seconds finishes
 * the bolt and raises ScrewedBolt. Releasing earlier calls Finished and kills the timer; working
 * stays true, so Returned rearms the handler for another try.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Гайковерт
/// </summary>
public class Screwdriver_2 : MonoBehaviour
{
    [SerializeField]
    private SpriteTouchHandler handler;
    /// <summary>
    /// Seconds the wrench must stay on a bolt; Start replaces a non-positive value with 2.
    /// </summary>
    [SerializeField]
    private float TimeFinished;
    [SerializeField]
    private Animator anim;//Анимация гайковерта
    [SerializeField]
    private Transform screwdriverHelper;

    private bool working;//Работает
    /// <summary>
    /// Makes the on-bolt setup run once per contact instead of every frame.
    /// </summary>
    private bool vibration;
    private bool press;//Кнопка нажата

    private Tween timer;
    private Tween tempTween;
    private GameObject tempBolt;
    /// <summary>
    /// Vertical distance from the helper point to the wrench's own position, measured once in
    /// Start.
    /// </summary>
    private float offset;

    public Action ScrewedBolt;

    private void Start()
    {
        offset = transform.position.y - screwdriverHelper.position.y;
        if (TimeFinished <= 0)
        {
            TimeFinished = 2;
        }
    }

    private void OnEnable()
    {
        handler.ObjTouchUp += ButtonUp;
        handler.ObjTouchStart += ButtonPress;
        handler.Returned += Returned;
    }

    private void OnDisable()
    {
        handler.ObjTouchUp -= ButtonUp;
        handler.ObjTouchStart -= ButtonPress;
        handler.Returned -= Returned;
    }

    private void Update()
    {
        if (working == true && press == true)
        {
            float distance = Vector2.Distance(tempBolt.transform.position, screwdriverHelper.position);//прошли достаточное расстоинье до болта

            if (distance < 1.2f)
            {
                if (vibration == false)
                {
                    vibration = true;

                    handler.SwitchDrag(false);

                    Vector3 vector = tempBolt.transform.position;
                    // Moves the wrench to the bolt's x and to the height that puts the helper
                    // point level with the bolt, keeping its own z. Example: offset 0.5 and a bolt
                    // at y 2 give a wrench y of 2.5.
                    tempTween = transform.DOMove(new Vector3(vector.x, vector.y + offset, transform.position.z), .2f);
                    anim.SetBool("VibrationBool", true);
                    AudioController.PlayStream("Screwdriver", true, false);
                    StartTimer();

                    Vibration.Vibrate(10000);
                }
            }
            else
            {
                // Leaving the 1.2 range while vibrating stops the effects and cancels the pending
                // finish, so the hold time starts over on the next contact.
                if (vibration == true)
                {
                    FinishedVibration();

                    if (timer != null)
                    {
                        if (timer.IsPlaying())
                        {
                            timer.Kill();
                            timer = null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Arms the wrench for one bolt by enabling the handler and turning it on with drag and
    /// return-to-start allowed.
    /// </summary>
    public void StartWorking(GameObject bolt)
    {
        tempBolt = bolt;

        if (handler.isActiveAndEnabled == false)
            handler.enabled = true;

        handler.TurnOff(false);
        handler.SwitchDrag(true);
        handler.SwitchTurnBack(true);

        working = true;
    }

    /// <summary>
    /// Stops any active vibration, locks the handler, then sends it back to its start after 0.1 s.
    /// </summary>
    private void Finished()
    {
        if (working && vibration)
            FinishedVibration();

        handler.TurnOff(true);
        handler.SwitchDrag(false);
        handler.SwitchTurnBack(false);

        DOVirtual.DelayedCall(.1f, () =>
        {
            handler.TurnBack();
        });
    }

    private void StartTimer()
    {
        // Finished runs while working is still true, so it can stop the vibration; clearing
        // working afterwards keeps Returned from rearming the handler for this bolt.
        timer = DOVirtual.DelayedCall(TimeFinished, () =>
        {
            Finished();
            working = false;
            press = false;
            if (ScrewedBolt != null)
            {
                ScrewedBolt();
            }
        });
    }

    private void ButtonPress(SpriteTouchHandler obj)
    {
        press = true;
    }

    /// <summary>
    /// Every release calls Finished, even off a bolt; killing the timer keeps an early release from
    /// counting as a screwed bolt.
    /// </summary>
    private void ButtonUp(SpriteTouchHandler obj)
    {
        press = false;

        Finished();

        if (tempTween != null)
        {
            if (tempTween.IsPlaying())
            {
                tempTween.Kill();
                tempTween = null;
            }
        }

        if (timer != null)
        {
            if (timer.IsPlaying())
            {
                timer.Kill();
                timer = null;
            }
        }
    }

    /// <summary>
    /// Re-enables dragging after the wrench has returned, but only while the current bolt is
    /// unfinished.
    /// </summary>
    private void Returned(SpriteTouchHandler obj)
    {
        if (working)
        {
            handler.TurnOff(false);
            handler.SwitchDrag(true);
            handler.SwitchTurnBack(true);
        }
    }

    private void FinishedVibration()
    {
        vibration = false;
        AudioController.StopStream("Screwdriver");

        Vibration.Cancel();
        anim.SetBool("VibrationBool", false);
    }
}
