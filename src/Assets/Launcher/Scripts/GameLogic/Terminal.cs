/*
 * A card terminal keypad where the player types the price GameManager passed in through
 * TerminalManager. TurnOn stores the expected amount and opens input. Button adds digits, Reset
 * and ClearButton empty the entry, and StartButton checks the entry. A match closes input and
 * raises InputEnd 3 seconds later; a wrong entry shows ERROR until the next key press clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using OBTAVEL_Prototype;

public class Terminal : MonoBehaviour
{

    [SerializeField]
    private Text DisplayTask;
    [SerializeField]
    private Text DisplayMashine;
    [SerializeField]
    private Image DisplayImage;
    [SerializeField]
    private RectTransform startButton;
    [SerializeField]
    private Image startButtonImage;
    [SerializeField]
    private Sprite greenStartButton, redStartButton;

    private string quantityFuels;
    private int countButtonClick;
    private bool start;
    private int quantityFuel;
    private Animator startButtonAnimator;

    public Action InputEnd;

    /// <summary>
    /// Does nothing before TurnOn. When the entry matches the expected amount, the start button
    /// turns green and pulses.
    /// </summary>
    public void Button(int q)
    {
        if (!start)
        {
            return;
        }
        if (DisplayMashine.text.Equals("ERROR"))
        {
            Reset();
        }
        // Entries are at most two digits with no leading zero, so amounts above 99 cannot be
        // typed.
        if ((countButtonClick == 0 && q == 0) || countButtonClick == 2)
        {
            return;
        }

        AudioController.PlaySound("ButtonPress");

        quantityFuels += q.ToString();
        DisplayMashine.text = quantityFuels;

        countButtonClick++;

        int count = quantityFuels.ParseString();

        // Example: with 12 expected, pressing 1 then 2 gives "12", and the button turns green.
        if (count == quantityFuel)
        {
            if (startButtonAnimator == null)
            {
                startButtonAnimator = startButton.gameObject.GetComponent<Animator>();
            }
            startButtonAnimator.enabled = false;
            startButtonImage.sprite = greenStartButton;
            startButton.DOScale(1.2f, 0.5f).SetDelay(2f).SetLoops(-1, LoopType.Yoyo);
                
        }
    }

    /// <summary>
    /// A match sets start to false, which blocks every later key, then raises InputEnd after 3
    /// seconds. The true argument makes that delay ignore the time scale.
    /// </summary>
    public void StartButton()
    {
        if (!start)
        {
            return;
        }
        AudioController.PlaySound("ButtonPress");

        var t = startButton.transform.DOKill();

        int count = quantityFuels.ParseString();

        if (count == quantityFuel)
        {
            if (startButton.localScale!= Vector3.one)
            {
                startButton.DOScale(Vector3.one, 0.3f);
            }

            start = false;

            AudioController.PlaySound("StarsSound");
            DOVirtual.DelayedCall(3, () =>
            {
                FillingEnd();
            }, true);
        }
        else
        {
            DisplayImage.color = Color.red;
            DisplayMashine.text = "ERROR";
            AudioController.PlaySound("wrong_2");
        }
    }

    public void ClearButton()
    {
        if (!start)
        {
            return;
        }

        AudioController.PlaySound("ButtonPress");
        Reset();
    }

    public void Reset()
    {
        if (startButtonAnimator !=null)
        {
            startButtonAnimator.enabled = true;
        }
        DisplayImage.color = Color.green;
        startButton.transform.DOKill();
        startButton.DOScale(Vector3.one, 0.3f);
        startButtonImage.sprite = redStartButton;
        DisplayMashine.text = "0";
        quantityFuels = string.Empty;
        countButtonClick = 0;
    }

    private void FillingEnd()
    {
        if (InputEnd != null)
        {
            InputEnd();
        }
    }

    /// <summary>
    /// Must run before any key works. It also clears the previous entry through Reset.
    /// </summary>
    public void TurnOn(int count)
    {
        start = true;
        DisplayImage.color = Color.green;
        quantityFuel = count;
        Reset();
    }
}
