/*
 * Drives one wheel: it spins the wheel about z at speed degrees per second, in the direction set
 * by turnLeft, and lays out markers from a template point. It can also slide the wheel off screen.
 * The manager sets its radii and rest rotation through SetRadius and reads points_1, point_2,
 * CogQuantity and speed to mesh it with other wheels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TorqueScript : MonoBehaviour
{


    [SerializeField]
    GameObject point;

    Vector3 startPosition;

    IEnumerator HideCogwheel;

    Quaternion cogwheelQuaternion;

    float radiusCogwheel;
    public float RadiusCogwheel {
        get
        {
            return radiusCogwheel;
        }
    }
    float radiusJoin;
    public float RadiusJoin
    {
        get
        {
            return radiusJoin;
        }
    }

    public GameObject point_2;

    public float speed = 0;

    public bool turnLeft;

    public int CogQuantity;

    public List<GameObject> points_1;

    /// <summary>
    /// Without a template point no markers are made. The step is 360 / CogQuantity, so 12 teeth
    /// gives 30 degrees, and point_2 is placed half a step, 15 degrees, from the template.
    /// </summary>
    void Awake()
    {
        Vector3 vec = Vector3.zero;

        //point 1
        if (point != null)
        {
            vec = point.transform.localPosition;
        } else
        {
            return;
        }

        var dist = 360f / CogQuantity;

        //point 2
        if (point_2 == null)
        {
            Vector3 v = Quaternion.AngleAxis((dist / 2f), Vector3.forward) * vec;

            point_2 = Instantiate(point, v, Quaternion.identity) as GameObject;

            point_2.transform.SetParent(this.transform, false);

            point_2.name = "point_2";
        }

        //rotate cogwheel
        RotateCogwheel();
    }

    /// <summary>
    /// Restores the rest rotation given to SetRadius, so a hidden wheel returns in that pose when
    /// shown again.
    /// </summary>
    private void OnDisable()
    {
        transform.localRotation = cogwheelQuaternion;
    }

    void Start()
    {

        // Home position that OnBecameInvisible puts the wheel back to.
        startPosition = transform.position;

    }


    void Update()
    {
        if (turnLeft == true)
        {
            transform.Rotate(new Vector3(0, 0, Time.deltaTime * speed));
        }
        else
        {
            transform.Rotate(new Vector3(0, 0, -(Time.deltaTime * speed)));
        }
    }


    public void SetSpeed(float s)
    {
        speed = s;
    }

    public void AnimationHideCogwheel()
    {
        speed = 0;
        HideCogwheel = hideCogwheel();
        StartCoroutine(HideCogwheel);
    }

    /// <summary>
    /// Acts only after AnimationHideCogwheel: once the sliding wheel leaves every camera's view it
    /// is stopped, disabled and returned home.
    /// </summary>
    public void OnBecameInvisible()
    {
        if (HideCogwheel != null)
        {
            StopCoroutine(HideCogwheel);
            gameObject.SetActive(false);
            transform.position = startPosition;
        }

    }

    /// <summary>
    /// Markers go at every step starting one step after the template, so the last one lands back on
    /// the template's angle; with 12 teeth they sit at 30, 60 and on up to 360 degrees. SetParent
    /// with worldPositionStays false makes the rotated vector a local position.
    /// </summary>
    public void RotateCogwheel()
    {
        if (point == null)
        {
            return;
        }
        Vector3 vec = point.transform.localPosition;

        var dist = 360f / CogQuantity;

        points_1 = new List<GameObject>();

        for (int i = 0; i < CogQuantity; i++)
        {
            vec = Quaternion.AngleAxis(dist, Vector3.forward) * vec;

            var obj = Instantiate(point, vec, Quaternion.identity) as GameObject;

            obj.name = "point_1";

            points_1.Add(obj);

            obj.transform.SetParent(this.transform, false);

        }
    }

    /// <summary>
    /// Moves 10 units per second towards (0, -10, 0) and never ends on its own.
    /// </summary>
    IEnumerator hideCogwheel()
    {
        while (true)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(0f, -10f, 0f), 10 * Time.deltaTime);
            yield return null;
        }

    }

    public void SetRadius(float radiusJoin, float radiusCogwheel, Quaternion q)
    {
        this.radiusJoin = radiusJoin;
        this.radiusCogwheel = radiusCogwheel;
        cogwheelQuaternion = q;
    }
}
