using System;
using DG.Tweening;
using UnityEngine;

// A panel of buttons that slides in to showPoint and out to hidePoint. Its UI buttons call ButtonPress with
// their name (as wired in the inspector), which is passed on by ButtonPressEvent.
public class PanelController : MonoBehaviour
{
    [SerializeField]
    private Transform showPoint;
    [SerializeField]
    private Transform hidePoint;
    [SerializeField]
    private float time = 1f;

    public Action<string> ButtonPressEvent;

    public void ShowPanel(Action onShown = null)
    {
        transform.DOKill();
        transform.DOMove(showPoint.position, time).OnComplete(() =>
        {
            if (onShown != null)
                onShown();
        });
    }

    public void HidePanel()
    {
        transform.DOKill();
        transform.DOMove(hidePoint.position, time);
    }

    public void ButtonPress(string button)
    {
        if (ButtonPressEvent != null)
            ButtonPressEvent(button);
    }
}
