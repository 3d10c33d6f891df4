/*
 * Drives the car with DOTween moves along x and plays Spine animations on track 0. GetCar moves it
 * to the parking x. When that move ends, a car without a skeleton orders at once. A car with a
 * skeleton starts the stopping animation and orders only when that animation's End event comes.
 * MoveAway moves it to the finish x and then runs the given callback; the default callback puts
 * the car back at start and raises CarLeft.
 */
using System;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

// A client's car: it drives in from `start` to `parking` in `speed` seconds, orders (Order) once it has stopped,
// and drives off to `finish`, back to `start` for the next visit (CarLeft). `fa` is the car's skeleton and
// `driver` the client in it; a car that animates a skeleton of its own leaves `fa` empty.
public abstract class CarBase : MonoBehaviour
{
    /// <summary>
    /// Names on the car skeleton, kept for subclasses, which hand them to the protected skeleton
    /// helpers below.
    /// </summary>
    protected const string bottom = "nuz";
    protected const string trunk = "Krulo zadne";
    protected const string hood = "Krulo verx";
    protected const string door = "Dveri";
    protected const string roof = "dax";

    protected const string brokenBottom = "polomka nuz";
    protected const string brokenHood = "Krulo verx polomka";
    protected const string brokenTrunk = "Krulo zadne verx polomka";
    protected const string brokenRoof = "dax verx polomka";
    protected const string brokenDoor = "Dveri polomka";

    protected const string window = "vikno bokove";

    [SerializeField]
    protected SkeletonAnimation fa;
    [SerializeField]
    protected Driver driver;
    [SerializeField]
    protected Transform parking;
    [SerializeField]
    protected Transform start;
    [SerializeField]
    protected Transform finish;
    [SerializeField]
    protected float speed;

    public Action Order;
    public Action CarLeft;

    /// <summary>
    /// The name of the stopping animation GetCar last started; carStopped ignores End events of any
    /// other animation.
    /// </summary>
    private string stoppingAnimation;

    public Transform CarTransform
    {
        get { return transform; }
    }

    protected virtual void Start()
    {
        // The base AssignRandomCar calls SetColor, which reads fa.skeleton, so a car that keeps
        // this version needs fa set.
        AssignRandomCar();
        driver.AssignRandomDriver();
    }

    public virtual void GetCar()
    {
        GetCar("Riding", "Stopping", false);
    }

    protected void GetCar(string riding, string stopping, bool loop)
    {
        AudioController.PlaySound("GetCar");
        if (fa != null)
            fa.state.SetAnimation(0, riding, true);

        // Only x moves, at a constant pace, and the move takes `speed` seconds whatever the
        // distance.
        CarTransform.DOLocalMoveX(parking.position.x, speed).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (fa == null)
            {
                MakeOrder();
                return;
            }
            stoppingAnimation = stopping;
            // Subscribed only once the move has ended and removed again in carStopped, so each
            // arrival orders once.
            fa.state.End += carStopped;
            fa.state.SetAnimation(0, stopping, loop);
        });
    }

    private void carStopped(TrackEntry trackEntry)
    {
        // Spine also raises End for the riding entry that the stopping animation replaces, hence
        // the name check.
        if (trackEntry.Animation.Name != stoppingAnimation)
            return;

        fa.state.End -= carStopped;
        MakeOrder();
    }

    public virtual void MoveAway()
    {
        MoveAway("Riding", () =>
        {
            // The car is back at start before CarLeft is raised, ready for the next GetCar.
            CarTransform.position = start.position;
            if (CarLeft != null)
                CarLeft();
        });
    }

    public void MoveAway(string animation, Action onComplete)
    {
        AudioController.PlaySound("GetCar");
        if (fa != null)
            fa.state.SetAnimation(0, animation, true);

        // Unlike GetCar there is no stopping step: onComplete runs as soon as the car reaches the
        // finish x.
        CarTransform.DOLocalMoveX(finish.position.x, speed).SetEase(Ease.Linear).OnComplete(() => onComplete());
    }

    protected virtual void MakeOrder()
    {
        if (Order != null)
            Order();
    }

    protected virtual void AssignRandomCar()
    {
        SetColor();
    }

    // One of the colours the cars come in (CarColor Red..Purple, skins "RedCar".."PurpleCar").
    protected void SetColor()
    {
        // Range with integer bounds excludes the upper one, so 4..8 comes out and Grey never does;
        // for example, 6 gives Green and the skin "GreenCar".
        fa.skeleton.SetSkin((CarColor)UnityEngine.Random.Range(4, 9) + "Car");
    }

    protected void SetAttachment(string slot, string attachment)
    {
        fa.skeleton.SetAttachment(slot, attachment);
    }

    protected void SetAnimation(string animation, bool loop = false)
    {
        fa.state.SetAnimation(0, animation, loop);
    }

    protected void ResetAnimation()
    {
        // Empties every track of the state, so no animation stays current on any of them.
        fa.state.ClearTracks();
    }

    public void DriverWaving()
    {
        driver.Waving();
    }

    public void HappyDriverInCar()
    {
        driver.HappyDriverInCar();
    }

    public void SadDriverInCar()
    {
        driver.SadDriverInCar();
    }
}
