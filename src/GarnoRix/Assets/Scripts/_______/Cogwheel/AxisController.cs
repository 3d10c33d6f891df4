/*
 * Represents one shaft holding a list of cogwheels, which it exposes by index, by count and by
 * GameObject name. It tracks the cogwheel currently mounted. When a touch on the shaft ends, it
 * hides that cogwheel, clears it and raises RemovedCogwheelEvent with the shaft's number. A main
 * shaft also gets a spinning visual copy of itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Контроллер для вала 
/// </summary>
public class AxisController : MonoBehaviour {
    [SerializeField]
    private List<TorqueScript> list;
    [SerializeField]
    int axisNumber;

    GameObject mainAxisImage;
    SpriteRenderer render;
    TorqueScript activeCogwheel;
    //свойства
    public int AxisNumber
    {
        get
        {
            return axisNumber;
        }
    }
    public TorqueScript ActiveCogwheel
    {
        get
        {
            return activeCogwheel;
        }
        set
        {
            activeCogwheel = value;
        }
    }    
    public bool mainAxis = false;
    /// <summary>
    /// Событие удаления передачи с вала
    /// </summary>
    public System.Action<int> RemovedCogwheelEvent;
    //подписка на события
    public void OnEnable()
    {
        // Zero is treated as an unassigned shaft number and only logged; the component still
        // subscribes.
        if (axisNumber == 0)
            Debug.Log(this + "назначь номер оси!");
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_TouchUp += OnTouchEnd;
    }
    //отписка
    public void OnDisable()
    {
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_TouchUp -= OnTouchEnd;
    }
    void Start()
    {
        render = GetComponent<SpriteRenderer>();
        //если ось главная то создать копию и отделить её визуально от перфорированной
        //точка применения крутящего момента
        if (mainAxis)
        {
            // The copy keeps the sprite but loses its collider and this controller, so touches and
            // logic stay on the original. It sits 0.1 lower on z and is parented to the original
            // so it follows it.
            mainAxisImage = Instantiate(gameObject) as GameObject;
            
            Destroy(mainAxisImage.GetComponent<Collider2D>());
            Destroy(mainAxisImage.GetComponent<AxisController>());
            mainAxisImage.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.1f);
            mainAxisImage.transform.SetParent(transform);
        }
    }
    void Update()
    {
        // Spins the copy at 50 degrees per second in the negative z direction, using deltaTime so
        // the speed does not depend on frame rate.
        if (mainAxis && mainAxisImage != null)
        {
            //если главная ось, то вращать этот объект
            mainAxisImage.transform.Rotate(0, 0, -(Time.deltaTime * 50f));
        }
    }
    //индексатор
    public TorqueScript this[int index]
    {
        get
        {
            return list[index];
        }
    }
    public int Count
    {
        get
        {
            return list.Count;
        }
    }
    /// <summary>
    /// метод для получения объекта из списка
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public TorqueScript GetCogwheel(string name)
    {
        // Linear search returning the first cogwheel whose GameObject name matches exactly, or
        // null when none does.
        foreach (TorqueScript item in list)
        {
            if (item.gameObject.name == name)
                return item;
        }
        return null;
    }
    void OnTouchStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
        }
    }
    //отпустить передачу
    void OnTouchEnd(Gesture gesture)
    {
        // The Unity object test on activeCogwheel skips the release when nothing is mounted or the
        // mounted object has been destroyed.
        if (gesture.pickedObject == gameObject && activeCogwheel)
        {
            activeCogwheel.GetComponent<TorqueScript>().AnimationHideCogwheel();
            activeCogwheel = null;
            if (RemovedCogwheelEvent != null)
            {
                RemovedCogwheelEvent(axisNumber);
            }
        }
    }
}
