/*
 * Reveals a hidden next button once two touch targets have been tapped exactly Count_1 and Count_2
 * times. Each tap raises its own counter, may start a reset timer, and then checks both counters
 * against their targets. The first tap of an attempt starts a two-second DOTween delay that zeros
 * both counters, so the whole code has to be entered within that window. Touch subscriptions are
 * tied to OnEnable and OnDisable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SecretButton : MonoBehaviour
{
    [SerializeField]
    private SpriteTouchHandler handler_1;

    [SerializeField]
    private SpriteTouchHandler handler_2;

    [SerializeField]
    private Button nextButton;

    [Range(1, 9)]
    public int Count_1;

    [Range(1, 9)]
    public int Count_2;

    /// <summary>
    /// Pending two-second reset; while it plays, further taps do not start another one.
    /// </summary>
    private Tween tween;

    private int count_1;
    private int count_2;

    private void OnEnable()
    {
        handler_1.ObjTouchUp += CheckSecretCodeButton_1;
        handler_2.ObjTouchUp += CheckSecretCodeButton_2;
    }
    private void OnDisable()
    {
        handler_1.ObjTouchUp -= CheckSecretCodeButton_1;
        handler_2.ObjTouchUp -= CheckSecretCodeButton_2;
    }

    private void CheckSecretCodeButton_1(SpriteTouchHandler h)
    {
        count_1++;
        InputSecretCode();
        // Equality is exact, so tapping past a target count cannot match until the timer zeros
        // both counters.
        if (count_1 == Count_1 && count_2 == Count_2)
        {
            nextButton.gameObject.SetActive(true);
        }
    }

    private void CheckSecretCodeButton_2(SpriteTouchHandler h)
    {
        count_2++;
        InputSecretCode();
        if (count_1 == Count_1 && count_2 == Count_2)
        {
            nextButton.gameObject.SetActive(true);
        }
    }
    private void InputSecretCode()
    {
        // A running reset is left alone, so the window is measured from the first tap and is not
        // extended by later taps.
        if (tween != null && tween.IsPlaying())
        {
            return;
        }
        // Only the tap that brings a counter to 1 starts the window; for example, tapping
        // handler_1 first makes count_1 1 and arms the reset.
        if (count_1 == 1 || count_2 == 1)
        {
            tween = DOVirtual.DelayedCall(2, () => 
            {
                count_1 = 0;
                count_2 = 0;
            });
        }
    }
}
