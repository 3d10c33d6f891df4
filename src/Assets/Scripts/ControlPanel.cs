using System;
using UnityEngine;

// The panel of two hold-down buttons, "up" and "down", that lifts and lowers (jack, platform, compressor).
// A press raises ButtonPress with the button's name and StartControlEvent ("LiftUp"/"PutDown"); the release
// raises ButtonUp and GameStageEvent ("liftUp"/"putDown"). The help finger points at the "top" or "bottom" button.
public class ControlPanel : MonoBehaviour
{
    [SerializeField]
    private SpriteTouchHandler up;
    [SerializeField]
    private SpriteTouchHandler down;
    [SerializeField]
    private GameObject fingerTop;
    [SerializeField]
    private GameObject fingerBottom;

    public Action<string> ButtonPress;
    public Action ButtonUp;
    public Action<string> StartControlEvent;
    public Action<string> GameStageEvent;

    private void OnEnable()
    {
        up.ObjTouchStart += press;
        down.ObjTouchStart += press;
        up.ObjTouchUp += release;
        down.ObjTouchUp += release;
    }

    private void OnDisable()
    {
        up.ObjTouchStart -= press;
        down.ObjTouchStart -= press;
        up.ObjTouchUp -= release;
        down.ObjTouchUp -= release;
    }

    public void ActivateControlPanel()
    {
        gameObject.SetActive(true);
    }

    public void TurnOffAndHideControlPanel()
    {
        gameObject.SetActive(false);
    }

    public void ShowHelpFinger(string button)
    {
        fingerTop.SetActive(button == "top");
        fingerBottom.SetActive(button == "bottom");
    }

    public void HideHelpFinger()
    {
        fingerTop.SetActive(false);
        fingerBottom.SetActive(false);
    }

    private void press(SpriteTouchHandler button)
    {
        if (ButtonPress != null)
            ButtonPress(button == up ? "up" : "down");
        if (StartControlEvent != null)
            StartControlEvent(button == up ? "LiftUp" : "PutDown");
    }

    private void release(SpriteTouchHandler button)
    {
        if (ButtonUp != null)
            ButtonUp();
        if (GameStageEvent != null)
            GameStageEvent(button == up ? "liftUp" : "putDown");
    }
}
