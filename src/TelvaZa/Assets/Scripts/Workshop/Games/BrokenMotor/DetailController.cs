/*
 * A draggable engine part showing its broken or new sprite. It reacts to touches only while
 * PlayPazleGame is true. Touch start lifts it above other sprites and Update makes it follow the
 * pointer. Touch up raises FingerUp so the listener either trashes it with HideObj or sends it
 * home with TurnBack. TurnBackAsNew snaps it home at full size with the new sprite and clears Hide
 * and PlayPazleGame.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class DetailController : SpriteTouchHandler
{
    [SerializeField]
    private Sprite newDetail;
    [SerializeField]
    private Sprite brokenDetail;
    [SerializeField]
    private string detailName;

    private SpriteRenderer ren;
    private Tweener tweener;
    /// <summary>
    /// Set by HideObj and cleared only by TurnBackAsNew.
    /// </summary>
    private bool hide;
    private bool broken;
    private bool playPazleGame;
    private bool focus;
    private Vector3 startPosition;

    public System.Action<DetailController> FingerUp;
    public System.Action<DetailController> FingerDown;
    public System.Action<DetailController> DetailTurnBack;

    public bool Hide
    {
        get { return hide; }
    }

    public bool PlayPazleGame
    {
        get { return playPazleGame; }
        set { playPazleGame = value; }
    }

    public string DetailName
    {
        get { return detailName; }
    }

    public Vector3 StartPosition
    {
        get { return startPosition; }
    }

    public bool Broken
    {
        get { return broken; }
        set { broken = value; }
    }

    /// <summary>
    /// The start position stored here is both the return target and the drop target the manager
    /// checks.
    /// </summary>
    private void Start()
    {
        ren = GetComponent<SpriteRenderer>();
        startPosition = transform.position;
        TransformPosition = followFinger();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// A running return tween is killed so it does not fight the drag.
    /// </summary>
    protected override void TouchStart(Gesture gesture)
    {
        if (playPazleGame && gesture.pickedObject == gameObject)
        {
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
                tweener = null;
            }
            ren.sortingOrder = 2;
            focus = true;
            if (FingerDown != null)
            {
                FingerDown(this);
            }
        }
    }

    protected override void TouchUp(Gesture gesture)
    {
        if (playPazleGame && gesture.pickedObject == gameObject)
        {
            focus = false;
            if (FingerUp != null)
            {
                FingerUp(this);
            }
        }
    }

    /// <summary>
    /// Duration is distance divided by speed, giving a constant pace: 3 units at speed 6 takes 0.5
    /// s. The tween aims at the positionZ depth, and the callback then snaps to the stored start
    /// position including its z.
    /// </summary>
    public override void TurnBack()
    {
        tweener = transform.DOMove(new Vector3(startPosition.x, startPosition.y, positionZ), Vector2.Distance(transform.position, startPosition) / speed)
            .OnComplete(() =>
            {
                transform.position = startPosition;
                ren.sortingOrder = 0;
                tweener = null;
                if (DetailTurnBack != null)
                {
                    DetailTurnBack(this);
                }
            });
    }

    /// <summary>
    /// Moves toward pos while shrinking to 0.001 over one second; these tweens are not kept in
    /// tweener.
    /// </summary>
    public void HideObj(Vector3 pos)
    {
        hide = true;
        transform.DOMove(pos, 1f);
        transform.DOScale(new Vector3(0.001f, 0.001f, 0.001f), 1f);
    }

    /// <summary>
    /// Fetches the renderer here too in case this runs before Start.
    /// </summary>
    public void AssignDetail(bool state)
    {
        broken = state;
        if (ren == null)
        {
            ren = GetComponent<SpriteRenderer>();
        }
        if (state)
        {
            ren.sprite = brokenDetail;
        }
        else
        {
            ren.sprite = newDetail;
        }
    }

    public void TurnBackAsNew()
    {
        playPazleGame = false;
        hide = false;
        ren.sortingOrder = 0;
        ren.sprite = newDetail;
        transform.position = startPosition;
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// While held, the part tracks the pointer at positionZ depth.
    /// </summary>
    private void Update()
    {
        if (focus)
        {
            Vector3 position = cameraMain.ScreenToWorldPoint(Input.mousePosition);
            position.z = positionZ;
            transform.position = position;
        }
    }

    /// <summary>
    /// Repeats the steps of TurnBack's completion callback.
    /// </summary>
    private void turnBackComplete()
    {
        transform.position = startPosition;
        ren.sortingOrder = 0;
        tweener = null;
        if (DetailTurnBack != null)
        {
            DetailTurnBack(this);
        }
    }
}
