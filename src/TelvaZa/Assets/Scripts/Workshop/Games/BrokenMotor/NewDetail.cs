/*
 * Shows the replacement part that follows the finger while a panel button is held. ChooseNewDetail
 * picks the sprite and CurrentDetailName for one of six part names and starts the base class
 * follow coroutine. The listener compares CurrentDetailName with a part's DetailName and calls
 * StopDrag on release.
 */
using UnityEngine;

public class NewDetail : SpriteTouchHandler
{
    [SerializeField]
    private Sprite motor;
    [SerializeField]
    private Sprite water_1;
    [SerializeField]
    private Sprite water_2;
    [SerializeField]
    private Sprite filter_1;
    [SerializeField]
    private Sprite filter_2;
    [SerializeField]
    private Sprite battery;

    private SpriteRenderer ren;
    private string currentDetailName;

    public string CurrentDetailName
    {
        get { return currentDetailName; }
    }

    private void Start()
    {
        ren = GetComponent<SpriteRenderer>();
        TransformPosition = followFinger();
    }

    /// <summary>
    /// An unknown name matches no case, so the previous sprite and name stay, yet the drag still
    /// starts.
    /// </summary>
    public void ChooseNewDetail(string name)
    {
        if (ren == null)
        {
            ren = GetComponent<SpriteRenderer>();
        }
        switch (name)
        {
            case "motor":
                currentDetailName = "motor";
                ren.sprite = motor;
                break;

            case "filter1":
                currentDetailName = "filter1";
                ren.sprite = filter_1;
                break;

            case "filter2":
                currentDetailName = "filter2";
                ren.sprite = filter_2;
                break;

            case "water1":
                currentDetailName = "water1";
                ren.sprite = water_1;
                break;

            case "water2":
                currentDetailName = "water2";
                ren.sprite = water_2;
                break;

            case "battery":
                currentDetailName = "battery";
                ren.sprite = battery;
                break;
        }

        StartDrag();
    }

    /// <summary>
    /// Creates the coroutine here if StartDrag runs before Start has done so.
    /// </summary>
    private void StartDrag()
    {
        if (TransformPosition == null)
        {
            TransformPosition = followFinger();
        }
        StartCoroutine(TransformPosition);
    }

    /// <summary>
    /// Stops the enumerator StartDrag started.
    /// </summary>
    public void StopDrag()
    {
        StopCoroutine(TransformPosition);
    }
}
