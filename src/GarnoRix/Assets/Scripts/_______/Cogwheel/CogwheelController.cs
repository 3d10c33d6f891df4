/*
 * Makes a cogwheel draggable by touch. A touch on it resets its scale to one and starts a
 * coroutine that pins it to the pointer. Releasing stops that coroutine and raises SetAxis so a
 * listener can place it. TurnBackCogwheel or Reset bring it back to the position and scale
 * recorded in Awake. The collider is off while dragging and on again once the cogwheel is home,
 * and CameraMain must be set before a drag starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// Контроллер для шестерёнок, реализует возможность перетаскивать свою передачу 
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class CogwheelController : MonoBehaviour
{
    [SerializeField]
    float speed = 2f;

    Camera cameraMain;
    Sequence seq;
    SpriteRenderer sr;
    IEnumerator TransformPosition;
    IEnumerator TurnBack;
    Vector3 startPosition;
    Vector3 startScale;

    float radiusJoin;//радиус привязывания передач
    float radiusCogwheel;//радиус передачи

    public System.Action<CogwheelController> SetAxis;
    public Collider2D cogwheel_coll;

    //свойства
    public float RadiusCogwheel
    {
        get
        {
            return radiusCogwheel;
        }
    }
    public float RadiusJoin
    {
        get
        {
            return radiusJoin;
        }
    }
    public Camera CameraMain
    {
        get
        {
            return cameraMain;
        }
        set
        {
            cameraMain = value;
        }
    }

   
    void Awake()
    {        
        sr = GetComponent<SpriteRenderer>();
        startPosition = transform.position;
        startScale = transform.localScale;
        cogwheel_coll = GetComponent<Collider2D>();
    }        
    public void OnEnable()
    {
        EasyTouch.On_TouchStart += OnDragStart;
        EasyTouch.On_TouchUp += OnDragEnd;
    }
    public void OnDisable()
    {
        EasyTouch.On_TouchStart -= OnDragStart;
        EasyTouch.On_TouchUp -= OnDragEnd;
    }
    void OnDragStart(Gesture gesture)
    {
        if( gesture.pickedObject == gameObject )
        {
            transform.localScale = Vector3.one;
            TransformPosition = transformPosition();
            StartCoroutine(TransformPosition);
            // Every drag start also reports the cogwheel step to the tutorial manager.
            Workshop.TutorialManager.Instance.SetState(Workshop.gameState.cogwheel);
        }
    }
    void OnDragEnd(Gesture gesture)
    {
        if(gesture.pickedObject == gameObject)
        {
            // TransformPosition is nulled after stopping, so each drag builds a fresh coroutine in
            // OnDragStart.
            StopCoroutine(TransformPosition);
            TransformPosition = null;
            if(SetAxis != null)
            {
                SetAxis(this);
            }
            
        }
    }
    /// <summary>
    /// Возврат шестерни
    /// </summary>
    public void TurnBackCogwheel()
    {
        TurnBack = turnBack();
        StartCoroutine(TurnBack);
    }
    /// <summary>
    /// Перезапуск для шестерни
    /// </summary>
    public void Reset()
    {
        // Instant version of the return: no animation, and the collider is enabled at once.
        transform.position = startPosition;
        transform.localScale = startScale;
        cogwheel_coll.enabled = true;
    }
    /// <summary>
    /// Метод для установки радиусов
    /// </summary>
    /// <param name="radiusJoin">привязка </param>
    /// <param name="radiusCogwheel">передачи</param>
    public void SetRadius(float radiusJoin,float radiusCogwheel)
    {
        this.radiusJoin = radiusJoin;
        this.radiusCogwheel = radiusCogwheel;
    }
    IEnumerator transformPosition()
    {
        cogwheel_coll.enabled = false;
        while (true)
        {            
            // The pointer's screen position is converted through CameraMain, then z is forced to 0
            // so the cogwheel stays on that plane whatever the camera's depth.
            transform.position = cameraMain.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            yield return null;
        }
    }
    
    //Coroutine for turn back to startpoint
    IEnumerator turnBack()
    {
        // Position moves at speed units per second, so with the default of 2 a cogwheel 4 units
        // away needs 2 seconds. Scale closes a fraction of 2 * deltaTime of the remaining gap each
        // frame, and because Unity's Vector3 comparison is approximate, the lerped scale can still
        // end the loop. The scale is then snapped exactly and the collider enabled.
        while (transform.position != startPosition || transform.localScale != startScale)
        {
            transform.position = Vector3.MoveTowards(transform.position, startPosition, speed * Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, startScale, 2 * Time.deltaTime);
            yield return null;
        }
        transform.localScale = startScale;
        cogwheel_coll.enabled = true;
    }

}
