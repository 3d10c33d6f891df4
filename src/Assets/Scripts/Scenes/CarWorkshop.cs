/*
 * Drives a workshop car drawn with a Spine skeleton. It plays the riding and idle animations
 * around the base car's arrival, order and departure steps. It turns a list of damaged zone
 * numbers into skeleton attachments, a broken-part count, a motor flag and smoke. Each
 * DetailsController in brokenDetails is linked both ways: SetBrokenDetails marks matching
 * controllers as broken, and their HoldItem and PutBackItem events hide and re-show the damaged
 * attachment while a part is dragged. The count and the motor flag describe only the most recent
 * SetBrokenDetails call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс для машины в мастерской запчастей
/// </summary>
public class CarWorkshop : CarBase
{
    [SerializeField]
    string carrId;
    [SerializeField]
    Spine.Unity.SkeletonAnimation spineAnimation;

    [SerializeField]
    ParticleSystem smoke;

    [SerializeField]
    Sprite brokenHoodColorSprite;

    [SerializeField]
    Animator hoodAnimator;
    //закрытые поля
    //количество сломаных деталей
    int quantityBrokenDetails = 0;
    /// <summary>
    /// Set only when zone 2, the hood, is in the list given to SetBrokenDetails, and reset to false
    /// at the start of every such call.
    /// </summary>
    bool brokenMotor = false;

    //публичные поля
    public DetailsController[] brokenDetails;
    //свойства
    public Animator HoodAnimator
    {
        get
        {
            return hoodAnimator;
        }
    }
    public Sprite BrokenHoodColorSprite
    {
        get
        {
            return brokenHoodColorSprite;
        }
    }
    public bool BrokenMotor
    {
        get
        {
            return brokenMotor;
        }
    }
    //Свойство количество сломаных деталей
    public int QuantityBrokenDetails
    {
        get
        {
            return quantityBrokenDetails;
        }
    }
    //Свойство для доступа к Id машины
    public string CarrId
    {
        get
        {
            return carrId;
        }
    }
    //закрытые константы
    const string bottom = "nuz";
    const string trunk = "Krulo zadne";
    const string hood = "Krulo verx";
    const string door = "Dveri";
    const string roof = "dax";

    /// <summary>
    /// Slots holding the damaged artwork, again with each attachment named like its slot.
    /// </summary>
    const string brokenBottom = "polomka nuz";
    const string brokenHood = "Krulo verx polomka";
    const string brokenTrunk = "Krulo zadne verx polomka";
    const string brokenRoof = "dax verx polomka";
    const string brokenDoor = "Dveri polomka";

    /// <summary>
    /// Side window slot, which SetBrokenDetails only ever clears and this class never shows.
    /// </summary>
    const string window = "vikno bokove";
    //===============работа с Event========
    //===========подписка на события
    void OnEnable()
    {        
        // Every part controller is wired while the car is active: picking up a broken part hides
        // its damage on the skeleton, and putting it back shows the damage again. brokenDetails
        // must be assigned before enabling, or this loop throws.
        foreach (DetailsController item in brokenDetails)
        {            
            item.HoldItem += HideBrokenDetail;
            item.PutBackItem += ShowBrokenDetail;
        }
    }
    //отписка от событий
    void OnDisable()
    {
        // Mirrors OnEnable, so disabling and re-enabling the car does not attach each handler
        // twice.
        foreach (DetailsController item in brokenDetails)
        {            
            item.HoldItem -= HideBrokenDetail;
            item.PutBackItem -= ShowBrokenDetail;
        }
    }
    //========================================
    /// <summary>
    /// Метод подъезда машины
    /// </summary>
    public override void GetCar()
    {
        base.GetCar();
        // Track 0 loops the riding animation once the base arrival step has run.
        spineAnimation.state.SetAnimation(0, "Riding", true);
    }
    /// <summary>
    /// Метод отъезда машины
    /// </summary>
    public override void MoveAway()
    {
        base.MoveAway();
        // The same looping animation is used for leaving, then every part renderer is turned off
        // so no part stays drawn.
        spineAnimation.state.SetAnimation(0, "Riding", true);
        foreach (DetailsController item in brokenDetails)
        {
            item.Ren.enabled = false;
        }
    }
    //Метод клиент делает заказ
    protected override void MakeOrder()
    {
        // The idle animation is set without looping, before the base order step runs.
        spineAnimation.state.SetAnimation(0, "Idle", false);
        base.MakeOrder();
    }
    /// <summary>
    /// метод для смена сломаных деталей
    /// </summary>
    /// <param name="list">List is zones</param>
    public void SetBrokenDetails(List<int> list)
    {
        
        // Both results are rebuilt from scratch, so they reflect only the list passed in this
        // call.
        brokenMotor = false;
        quantityBrokenDetails = 0;
        //скрыть все поломанные детали
        spineAnimation.skeleton.SetAttachment(bottom, bottom);
        spineAnimation.skeleton.SetAttachment(trunk, trunk);
        spineAnimation.skeleton.SetAttachment(hood, hood);
        spineAnimation.skeleton.SetAttachment(roof, roof);
        spineAnimation.skeleton.SetAttachment(door, door);

        spineAnimation.skeleton.SetAttachment(brokenBottom, null);
        spineAnimation.skeleton.SetAttachment(brokenTrunk, null);
        spineAnimation.skeleton.SetAttachment(brokenHood, null);
        spineAnimation.skeleton.SetAttachment(brokenRoof, null);
        spineAnimation.skeleton.SetAttachment(brokenDoor, null);

        spineAnimation.skeleton.SetAttachment(window, null);
        //показать слом детали
        foreach (int item in list)
        {
            // Zone numbers map to parts as 0 bottom, 1 trunk, 2 hood, 3 roof, 4 door; any other
            // value falls to default and is ignored. Each hit swaps the intact attachment for the
            // damaged one, counts it and marks the matching controllers broken. A repeated number
            // counts again, so {0, 0} gives a count of 2. The list {2, 4} also gives 2, with
            // brokenMotor true and smoke playing. An empty list leaves an intact car with a count
            // of 0.
            switch (item)
            {
                case 0:
                    spineAnimation.skeleton.SetAttachment(bottom, null);
                    spineAnimation.skeleton.SetAttachment(brokenBottom, brokenBottom);
                    quantityBrokenDetails++;
                    // Every controller of this type is marked, so several controllers may share
                    // one part type.
                    foreach (DetailsController detail in brokenDetails)
                    {
                        if (detail.type == DetailType.bottom)
                        {
                            detail.broken = true;
                        }
                    }
                    break;
                case 1:
                    spineAnimation.skeleton.SetAttachment(trunk, null);
                    spineAnimation.skeleton.SetAttachment(brokenTrunk, brokenTrunk);
                    quantityBrokenDetails++;
                    foreach (DetailsController detail in brokenDetails)
                    {
                        if (detail.type == DetailType.trunk)
                        {
                            detail.broken = true;
                        }
                    }
                    break;
                case 2:
                    spineAnimation.skeleton.SetAttachment(hood, null);
                    spineAnimation.skeleton.SetAttachment(brokenHood, brokenHood);
                    quantityBrokenDetails++;
                    // Only hood damage counts as a broken motor and starts the smoke; HideSmoke
                    // stops it.
                    brokenMotor = true;
                    smoke.Play();

                    foreach (DetailsController detail in brokenDetails)
                    {
                        if (detail.type == DetailType.hood)
                        {
                            detail.broken = true;
                        }
                    }
                    break;
                case 3:
                    spineAnimation.skeleton.SetAttachment(roof, null);
                    spineAnimation.skeleton.SetAttachment(brokenRoof, brokenRoof);
                    quantityBrokenDetails++;
                    foreach (DetailsController detail in brokenDetails)
                    {
                        if (detail.type == DetailType.roof)
                        {
                            detail.broken = true;
                        }
                    }
                    break;
                case 4:
                    spineAnimation.skeleton.SetAttachment(door, null);
                    spineAnimation.skeleton.SetAttachment(brokenDoor, brokenDoor);
                    quantityBrokenDetails++;
                    foreach (DetailsController detail in brokenDetails)
                    {
                        if (detail.type == DetailType.door)
                        {
                            detail.broken = true;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Скрыть поломанную деталь для ремонта
    /// </summary>
    /// <param name="type"></param>
    public void HideBrokenDetail(DetailType type)
    {
        // Reached through each controller's HoldItem event. It clears only the damaged overlay and
        // leaves the intact slot untouched, which SetBrokenDetails had already cleared for a
        // broken part. Types outside the five parts do nothing.
        switch (type)
        {
            case DetailType.bottom:
                spineAnimation.skeleton.SetAttachment(brokenBottom, null);
                break;
            case DetailType.door:
                spineAnimation.skeleton.SetAttachment(brokenDoor, null);
                break;
            case DetailType.roof:
                spineAnimation.skeleton.SetAttachment(brokenRoof, null);
                break;
            case DetailType.hood:
                spineAnimation.skeleton.SetAttachment(brokenHood, null);
                break;
            case DetailType.trunk:
                spineAnimation.skeleton.SetAttachment(brokenTrunk, null);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Показать сломанную деталь
    /// </summary>
    /// <param name="type"></param>
    public void ShowBrokenDetail(DetailType type)
    {
        // Reached through PutBackItem when a dragged part returns; it restores the damaged overlay
        // that HideBrokenDetail cleared.
        switch (type)
        {
            case DetailType.bottom:
                spineAnimation.skeleton.SetAttachment(brokenBottom, brokenBottom);
                break;
            case DetailType.door:
                spineAnimation.skeleton.SetAttachment(brokenDoor, brokenDoor);
                break;
            case DetailType.roof:
                spineAnimation.skeleton.SetAttachment(brokenRoof, brokenRoof);
                break;
            case DetailType.hood:
                spineAnimation.skeleton.SetAttachment(brokenHood, brokenHood);
                break;
            case DetailType.trunk:
                spineAnimation.skeleton.SetAttachment(brokenTrunk, brokenTrunk);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Restores the intact attachment for one part type. It does not clear the damaged overlay or
    /// change the count or the broken flags.
    /// </summary>
    public void ShowNewDetail(DetailType type)
    {
        switch (type)
        {
            case DetailType.bottom:
                spineAnimation.skeleton.SetAttachment(bottom, bottom);
                break;
            case DetailType.door:
                spineAnimation.skeleton.SetAttachment(door, door);
                break;
            case DetailType.roof:
                spineAnimation.skeleton.SetAttachment(roof, roof);
                break;
            case DetailType.hood:
                spineAnimation.skeleton.SetAttachment(hood, hood);
                break;
            case DetailType.trunk:
                spineAnimation.skeleton.SetAttachment(trunk, trunk);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shrinks every part controller to zero scale rather than disabling it;
    /// DetailsController.MakeReady sets the scale back to one.
    /// </summary>
    public void HideAllBrokenDetails()
    {
        foreach (DetailsController item in brokenDetails)
        {
            item.transform.localScale = new Vector3(0,0,0);
        }
    }
    public void HideSmoke()
    {
        smoke.Stop();
    }
}
