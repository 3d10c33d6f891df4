/*
 * Shows the card-payment stage and passes the price on to the Terminal. StartGame stores the
 * amount and activates the object, and that activation runs OnEnable, which wires the events and
 * starts a delayed hint. Dropping the card near the help image turns the keypad on. The keypad's
 * InputEnd is forwarded as FinishedEvent, which GameManager treats as payment done.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using OBTAVEL_Prototype;

public class TerminalManager : MonoBehaviour
{
    [SerializeField]
    private SpriteTouchHandler card;
    [SerializeField]
    private Transform helpImage;
    [SerializeField]
    private Terminal terminal;
    [SerializeField]
    private Text DisplayTask;
    [SerializeField]
    private FingerSwipe finger;

    private int count;
    private Tween help;

    public Action FinishedEvent;


    private void OnEnable()
    {
        card.ObjTouchUp += CheckCardPosition;
        card.ObjTouchStart += CardPress;
        terminal.InputEnd += Finished;

        // After 2 seconds the target pulses, and the finger hint appears only if the card is still
        // active. OnDisable kills both tweens.
        help = DOVirtual.DelayedCall(2, () =>
        {
            helpImage.DOScale(1f, 0.4f).SetLoops(-1, LoopType.Yoyo);
            if (card.gameObject.activeSelf)
            {
                finger.On();
            }
        }, true);
    }


    private void OnDisable()
    {
        card.ObjTouchUp -= CheckCardPosition;
        card.ObjTouchStart -= CardPress;
        terminal.InputEnd -= Finished;
        help.Kill();
        helpImage.DOKill();
    }

    private void CheckCardPosition(SpriteTouchHandler card)
    {
        float distanceToHelpImage = Vector2.Distance(card.transform.position, helpImage.transform.position);

        // The card counts as inserted when it is released within 1 world unit of the help image;
        // otherwise nothing happens.
        if (distanceToHelpImage < 1)
        {
            AudioController.PlaySound("ButtonPress");

            terminal.TurnOn(count);

            card.gameObject.SetActive(false);
            helpImage.gameObject.SetActive(false);
        }
    }

    private void Finished()
    {
        if (FinishedEvent != null)
        {
            FinishedEvent();
        }
    }

    private void CardPress(SpriteTouchHandler card)
    {
        finger.Off();
    }

    /// <summary>
    /// count is set before SetActive, because activation runs OnEnable and the card drop later
    /// reads count.
    /// </summary>
    public void StartGame(int count)
    {
        this.count = count;
        DisplayTask.text = "$ " + count;
        gameObject.SetActive(true);
    }

    public void HideTerminal()
    {
        gameObject.SetActive(false);
    }
}
