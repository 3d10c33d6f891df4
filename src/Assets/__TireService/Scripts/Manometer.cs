/*
 * Gauge whose arrow turns a fixed angle on each Click while it is switched on. Each Click adds
 * step percent, tweens the arrow, and after the tween reports the percent through LimitEvent. At
 * 100 or more the gauge switches off, zeros its counters and, one second later, snaps the arrow
 * back to its start rotation. Start has to run before Click, because it derives the per-step angle
 * from the arrow's initial rotation.
 */
using DG.Tweening;
using UnityEngine;

public class Manometer : MonoBehaviour
{
    [SerializeField]
    private Transform arrow;

    [SerializeField]
    private Transform endStartPoint;

    [SerializeField]
    private Transform arrowPoint;

    [SerializeField]
    [Range(1, 100)]
    private int step;

    private int stepAngle;
    private int executionPercentage;
    private float relativePositionRotation;
    private float maxRelativePositionRotation;
    private int tempPersent;
    private bool arrowDown;
    private float angleArrowZ;

    private Sequence seq;

    public System.Action<int> LimitEvent;

    private Quaternion startAngle;
    private bool on;
    private bool manometerBackStartPosition;

    void Start()
    {
        // The sweep is twice the start z angle, split into 100 parts; for example, a start z of 60
        // with step 20 gives 120 / 100 * 20 = 24 degrees, so five clicks swing the arrow from +60
        // to -60.
        stepAngle = (int)((arrow.localRotation.eulerAngles.z * 2) / 100 * step);
        relativePositionRotation = 0;
        startAngle = arrow.localRotation;
        angleArrowZ = arrow.localRotation.eulerAngles.z;
    }

    public void Switch(bool state)
    {
        on = state;
    }
    public void Click()
    {
        // Clicks do nothing until Switch(true) has been called.
        if (!on || manometerBackStartPosition)
        {
            return;
        }
        executionPercentage += step;
        Vector3 p = Vector3.zero;
        if (executionPercentage >= 100)
        {
            // The final click goes straight to the mirror of the start angle instead of one more
            // step, so rounding from the int cast cannot leave the arrow short.
            p = new Vector3(p.x, p.y, -(startAngle.eulerAngles.z));
        }
        else
        {
            p = arrow.localRotation.eulerAngles;
            p = new Vector3(p.x, p.y, p.z - stepAngle);
        }

        seq = DOTween.Sequence();
        seq.Join(arrow.transform.DOLocalRotate(p, 0.2f))
            .OnComplete(() =>
        {
            // The percent is reported only after the arrow tween finishes, not at the moment of
            // the click.
            relativePositionRotation += stepAngle;
            sendMessageStateManometer();
        });
        
    }
    private void sendMessageStateManometer()
    {
        // Listeners receive the percent before it is reset, so the value 100 or more reaches them.
        if (LimitEvent != null)
            LimitEvent(executionPercentage);
        if (executionPercentage >= 100)
        {
            on = false;
            ManometerOff();
            executionPercentage = 0;
            relativePositionRotation = 0;
            tempPersent = 0;
        }
    }
    private void ManometerOff()
    {
        // The one-second delay lets the arrow rest at full before it snaps back.
        DOVirtual.DelayedCall(1, () => arrow.localRotation = startAngle);
    }
    private void rotate(float value)
    {
        Vector3 p = arrow.localRotation.eulerAngles;
        arrow.localRotation = Quaternion.Euler(p.x, p.y, value);
    }
}
