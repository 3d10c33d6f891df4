/*
 * A touchable hangar sprite that shows whether it is locked or open and whether it has a quest,
 * and reports taps through its OnClick action. The colours are set from outside, and they must be
 * set before ActiveHangar, because the setter recolours the sprite with whichever colour is stored
 * at that moment.
 */
using OBTAVEL_Prototype;
using System;
using UnityEngine;

public class HangarInfo : SpriteTouchHandler {
    [SerializeField]
    private Scenes hangarName;
    [SerializeField]
    private GameObject questIcon;
    [SerializeField]
    private GameObject lockIcon;
    [SerializeField]
    private bool activeHangar;

    private bool activeQuest;

    /// <summary>
    /// Cached in Awake. The ActiveHangar setter uses it, so the setter must not be called before
    /// Awake has run.
    /// </summary>
    private SpriteRenderer ren;

    public Action<HangarInfo> OnClick;
    private Color openHangarColor;
    private Color lockHangarColor;

    // Use this for initialization
    void Awake () {
        ren = GetComponent<SpriteRenderer>();
	}

    public Scenes HangarName
    {
        get { return hangarName;}
    }

    public Color OpenHangarColor
    {
        get { return openHangarColor; }
        set { openHangarColor = value; }
    }
    public Color LockHangarColor
    {
        get { return lockHangarColor;}
        set { lockHangarColor = value; }
    }

    public string Tag {
        get { return this.tag;}
    }

    public bool ActiveQuest 
    {
        get { return activeQuest; }
    }

    public bool ActiveHangar {
        get { return activeHangar;}
        // Setting the property toggles the lock icon and recolours the sprite; changing the
        // serialized field alone does neither.
        set { 
            if(value) {
                lockIcon.SetActive(false);
                ren.color = openHangarColor;
            } else {
                lockIcon.SetActive(true);
                ren.color = lockHangarColor;
            }
            activeHangar = value;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void SwitchStateTask(bool state) {
        // Locked hangars ignore this call, so a quest can only be shown or cleared on an open
        // hangar.
        if(activeHangar) {
            questIcon.SetActive(state);
            activeQuest = state;
        }
    }

    protected override void TouchStart(Gesture gesture)
    {
        base.TouchStart(gesture);
    }

    protected override void TouchUp(Gesture gesture)
    {
        // Raised only when the gesture's picked object is this hangar and OnClick has a
        // subscriber.
        if(gesture.pickedObject == gameObject && OnClick != null)
            OnClick(this);
    }

}
