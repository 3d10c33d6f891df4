/*
 * Lets a broken part on the car be dragged off and returned. A touch on a broken, ready part turns
 * off its collider, shows its sprite, raises HoldItem and starts the base class's finger-following
 * coroutine. Releasing the part stops the coroutine and raises TouchUpEvent for listeners to
 * handle. TurnBack tweens the part home and raises PutBackItem, while MakeReady places the part
 * and decides whether it can be picked.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Контроллер для деталей, когда на машине
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class DetailsController : SpriteTouchHandler
{
    [SerializeField]
    GameObject brokenDetail;

    Sequence seq;

    Vector3 startPosition;
    float jf;
    Vector3 offset;

    SpriteRenderer ren;
    Collider2D col;

    bool readyChangePosition;
    //свойства
    public SpriteRenderer Ren
    {
        get
        {
            return ren;
        }
    }
    public GameObject BrokenDetail
    {
        get
        {
            return brokenDetail;
        }
    }
    public Vector3 StartPosition
    {
        get
        {
            return startPosition;
        }
    }
    //публичные поля
    public int price;
    public System.Action<DetailsController> TouchUpEvent;
    public System.Action<DetailType> HoldItem;
    public System.Action<DetailType> PutBackItem;
    public DetailType type;
    public bool onCar;
    public bool broken;
    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // jf is the return speed in units per second: TurnBack uses distance / jf as the duration,
        // so a part 10 units away returns in 2 seconds.
        jf = 5;
        positionZ = transform.position.z;
        ren = GetComponent<SpriteRenderer>();
        col = GetComponent<PolygonCollider2D>();
        TransformPosition = followFinger();
        // The offset from the parent is taken at startup, so MakeReady can recompute the home
        // position after the parent has moved.
        offset = transform.position - transform.parent.transform.position;
    }    
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
    protected override void TouchStart(Gesture gesture)
    {
        // readyChangePosition starts false and is cleared here, so further touches are ignored
        // until MakeReady or TurnBack's callback sets it again.
        if (broken && readyChangePosition &&
            gesture.pickedObject == gameObject)
        {
            readyChangePosition = false;
            col.enabled = false;
            ren.enabled = true;
            if(HoldItem != null)
            {
                HoldItem(type);
            }
            StartCoroutine(TransformPosition);
        }
    }
    protected override void TouchUp(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            StopCoroutine(TransformPosition);
            if (TouchUpEvent != null)
            {
                TouchUpEvent(this);
            }
        }
    }
    public override void TurnBack()
    {
        if (broken)
        {
            seq = DOTween.Sequence();
            // OnComplete is chained on the value Append returns, which is the sequence itself.
            // PutBackItem therefore fires when the whole sequence ends, after the callback below
            // has re-armed the part.
            seq.Append(transform.DOMove(startPosition, Vector2.Distance(transform.position, startPosition) / jf)).OnComplete(() =>
            {
                if(PutBackItem != null)
                {
                    PutBackItem(type);
                }
            });
            seq.AppendCallback(() =>
            {
                readyChangePosition = true;
                col.enabled = true;
                ren.enabled = false;
            });
        }
    }
    public void HideObj(Vector3 pos)
    {
        // The move and the shrink to zero scale, each over 1 second, are started from inside the
        // sequence callback rather than appended to it.
        seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            transform.DOMove(pos, 1);
            transform.DOScale(new Vector3(0, 0, 0), 1);
        });
 
    }
    public void MakeReady(bool value)
    {
        transform.localScale = new Vector3(1,1,1);
        // The home position is rebuilt from the stored offset and the parent's current position,
        // and the part snaps there at full scale.
        startPosition = offset + transform.parent.position;
        transform.position = startPosition;
        col.enabled = false;
        col.enabled = true;
        if (value)
        {
            col.enabled = true;
        }
        else
        {
            col.enabled = false;
        }
        readyChangePosition = value;
    }
}
