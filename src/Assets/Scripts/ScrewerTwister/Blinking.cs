using DG.Tweening;
using UnityEngine;

// Makes the bolt to work on blink: its sprite fades out and in until it is turned off.
[RequireComponent(typeof(SpriteRenderer))]
public class Blinking : MonoBehaviour
{
    [SerializeField]
    private float time = 0.5f;

    private Tween blink;

    public void TurnOn()
    {
        TurnOff();
        blink = GetComponent<SpriteRenderer>().DOFade(0, time).SetLoops(-1, LoopType.Yoyo);
    }

    public void TurnOff()
    {
        if (blink == null)
            return;

        blink.Kill();
        blink = null;
        var ren = GetComponent<SpriteRenderer>();
        ren.color = new Color(ren.color.r, ren.color.g, ren.color.b, 1);
    }
}
