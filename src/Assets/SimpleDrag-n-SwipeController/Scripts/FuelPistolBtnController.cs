/*
 * Lets the player drag this sprite with EasyTouch onto the pistol collider. A touch that picks the
 * sprite while it is interactive gives it focus, restores full scale and makes it follow the
 * finger at depth z_pos. Reaching the collider during the drag drops focus and calls
 * AnimatePistol. Any touch release calls AnimatePistol again if the sprite still overlaps the
 * collider, and otherwise returns the sprite to its panel slot. OnEnable resets the state and
 * subscribes to the touch events. OnDisable unsubscribes and kills a running sequence.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(SpriteRenderer))]
public partial class FuelPistolBtnController : MonoBehaviour
{
    public  delegate void Callback();
    public static event Callback OnCallRefiller;

    public Collider2D pistol_coll;
    public GameObject glow;

    SpriteRenderer sr;

    Color inactive_col = new Color(0.7f, 0.7f, 0.7f, 1);
    /// <summary>
    /// Depth passed to GetTouchToWorldPoint, so the dragged sprite stays on a fixed plane.
    /// </summary>
    float z_pos = 5;
    /// <summary>
    /// Resting scale in the panel; while dragged the sprite is shown at full scale.
    /// </summary>
    Vector3 pannel_scale = Vector3.one * 0.8f;
    /// <summary>
    /// Only not_pressed starts as true; interactible and focus start false.
    /// </summary>
    bool interactible, focus, not_pressed = true;

	Sequence seq;
	void Awake () {
        sr = GetComponent<SpriteRenderer>();
	}
    public void OnEnable()
    {
		SetInteractible (true);
		EnableGlow (true);
		EnableColl(true);
        not_pressed = true;

        EasyTouch.On_TouchStart += OnDragStart;
        EasyTouch.On_Drag += OnDrag;
        EasyTouch.On_TouchUp += OnDragEnd;

    }

    public void OnDisable()
    {
        EasyTouch.On_TouchStart -= OnDragStart;
        EasyTouch.On_Drag -= OnDrag;
        EasyTouch.On_TouchUp -= OnDragEnd;

		if (seq != null && seq.IsPlaying ())
			seq.Kill ();
	}

	void SetInteractible(bool param){
		interactible = param;
		// Changing interactivity always clears focus, so a drag in progress stops following the
		// finger.
		focus = false;
		sr.color = interactible ? Color.white : inactive_col;
	}
	void EnableGlow(bool param){
	}

	void OnDragStart(Gesture gesture){
		Debug.Log (gesture.pickedObject);
		if (gesture.pickedObject == this.gameObject && interactible) {
			focus = true;
			if (not_pressed) {
				not_pressed = false;
			}

			// Resets scale and rotation so the grabbed sprite loses its panel look immediately.
			transform.localScale = Vector3.one;
			transform.rotation = Quaternion.identity;
            transform.position = gesture.GetTouchToWorldPoint(z_pos);
		}
	}
	void OnDrag(Gesture gesture){
		if (focus) {
			transform.position = gesture.GetTouchToWorldPoint(z_pos);
            // Clearing focus here makes later drag events stop moving the sprite once it has
            // reached the collider.
            if (pistol_coll.OverlapPoint(transform.position))
            {
				focus = false;
				AnimatePistol ();
			}
		}
	}

	void OnDragEnd(Gesture gesture){
		focus = false;
        // This handler runs on every touch release and checks neither focus nor the picked object.
        if (pistol_coll.OverlapPoint(transform.position))
        {
			AnimatePistol ();
		}
        else
        {
			BringPistolBack ();
		}
	}
    void BringPistolBack()
    
    {
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;
        transform.localScale = pannel_scale;
    }

    void EnableColl(bool param)
    {
        // The Unity null check skips the call when no collider is assigned.
        if(pistol_coll)
            pistol_coll.gameObject.SetActive(param);
    }

    void CallRefiller()
    {


    }
}
