/*
 * Sponge that the player drags over the car. A touch on the sponge turns the current mask's
 * erasing on and starts following the finger, and hides the tutorial hint. Releasing the touch
 * turns erasing off, stops following and reschedules the hint. The current mask is whichever
 * MaskCarWash last raised OnMaskStart. While cleaning, a scrub sound plays whenever the sponge
 * moves more than 2 units from the point where the sound was last armed, and it re-arms after the
 * clip's length if the touch is still held.
 */
using DG.Tweening;
using CarWash;
using UnityEngine;

public class FloorCloth : SpriteTouchHandler
{
    [SerializeField]
    private Transform workPosition;
    [SerializeField]
    private Transform waitPosition;


    private Vector3 startPosition;
    private Sequence seq;

    /// <summary>
    /// True only between ShowSponge and HideSponge; touches are ignored outside that span.
    /// </summary>
    private bool floorclothEnabled;

    private MaskCarWash curMask;

    private Vector3 currentPosition;

    private bool cleaning;

    private bool playSound;

    private Tween tween;

    private void Start()
    {
        startPosition = transform.position;
        // The sponge starts nearly invisible; ShowSponge scales it up.
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        // The coroutine from followFinger is stored so that DragStart and DragStop start and stop
        // the same instance.
        TransformPosition = followFinger();

        MaskCarWash.OnMaskStart += SetCurMask;
    }

    private void Update()
    {
        // playSound is cleared while the clip plays, so each threshold crossing plays one clip.
        // For example, moving 2.5 units from the armed point plays the clip, and after its length
        // PlaySpongeSound re-arms from the sponge's new position.
        if(cleaning && playSound)
        {
            if (Vector2.Distance(currentPosition, transform.position) > 2)
            {
                playSound = false;

                var lenght = AudioController.GetClipLenght("graz");
                AudioController.PlaySound("graz");

                tween = DOVirtual.DelayedCall(lenght, () => 
                {
                    PlaySpongeSound();
                });
            }
        }
    }

    private void OnDestroy()
    {
        MaskCarWash.OnMaskStart -= SetCurMask;
    }

    private void SetCurMask(MaskCarWash mask)
    {
        curMask = mask;
    }

    protected override void TouchStart(Gesture gesture)
    {
        if(gesture.pickedObject == gameObject && floorclothEnabled)
        {
            cleaning = true;
            PlaySpongeSound();

            DragStart();

            // Depends on a mask having raised OnMaskStart beforehand, since curMask is assigned
            // only in SetCurMask.
            curMask.Switch(true);

            TutorialManager.Instance.TurnOff();
        }
    }

    protected override void TouchUp(Gesture gesture)
    {
        if(gesture.pickedObject == gameObject && floorclothEnabled)
        {
            cleaning = false;

            DragStop();

            curMask.Switch(false);

            TutorialManager.Instance.SetState();
        }
    }

    private void DragStart()
    {
        StartCoroutine(TransformPosition);
    }

    private void DragStop()
    {
        StopCoroutine(TransformPosition);
    }

    public void ShowSponge()
    {
        gameObject.SetActive(true);
        transform.position = startPosition;
        floorclothEnabled = true;

        transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    public void HideSponge()
    {
        cleaning = false;

        floorclothEnabled = false;
        // Shrinks the sponge and then deactivates it; ShowSponge reactivates it and puts it back
        // at its start position.
        transform.DOScale(0.01f, 0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });

        DragStop();
    }

    private void PlaySpongeSound()
    {
        // Returns without re-arming once the touch has ended, which ends the loop of delayed
        // re-arms started from Update.
        if (!cleaning)
            return;

        playSound = true;
        currentPosition = transform.position;
    }
}
