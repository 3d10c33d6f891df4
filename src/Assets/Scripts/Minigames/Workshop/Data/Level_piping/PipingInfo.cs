/*
 * Holds the solved state of one piping piece. In Start it records the rotation the piece was
 * placed at as accepted, along with equivalent rotations. It then turns the piece 90° to scramble
 * it and sets RightPosition by whether the new rotation is still accepted. PipingController later
 * compares its turn targets with rightPositionList and writes RightPosition.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PipingInfo : MonoBehaviour
{
    [SerializeField] private bool rightPosition;
    [SerializeField] private PipingType type;
    private SpriteRenderer ren;
    public List<Quaternion> rightPositionList;

    public SpriteRenderer Ren
    {
        get { return ren; }
        set { ren = value; }
    }

    public PipingType Type { get { return this.type; } }
    public bool RightPosition { get { return rightPosition; } set { rightPosition = value; } }


    // Use this for initialization
    void Start()
    {
        ren = GetComponent<SpriteRenderer>();

        rightPositionList = new List<Quaternion>();

        // Start/end pieces count as always right, get no accepted rotations and are not scrambled.
        if (type == PipingType.start_end)
        {
            rightPosition = true;
            return;
        }
        // Unity's quaternion equality treats 0° and 360° about z as different because their
        // quaternions have opposite signs, so both are listed.
        if (transform.localRotation == Quaternion.Euler(0, 0, 360) || transform.localRotation == Quaternion.Euler(0, 0, 0))
        {
            rightPositionList.Add(Quaternion.Euler(0, 0, 360));
            rightPositionList.Add(Quaternion.Euler(0, 0, 0));
        }
        else
        {
            rightPositionList.Add(transform.localRotation);
        }

        // Angle pieces also accept the rotation 180° from the placed one; for example, a piece
        // placed at 90 accepts both 90 and 270.
        if (type == PipingType.angle)
        {
            Vector3 v = transform.localRotation.eulerAngles;

            v = new Vector3(v.x, v.y, v.z + 180);

            rightPositionList.Add(Quaternion.Euler(v));
        }
        ChangeStartRotation();
    }

    public void SetSprite(Sprite sprite)
    {
        ren.sprite = sprite;
    }

    private void ChangeStartRotation()
    {
        Vector3 euler = transform.localRotation.eulerAngles;

        euler = new Vector3(euler.x, euler.y, euler.z + 90);

        transform.localRotation = Quaternion.Euler(euler);

        rightPosition = false;

        foreach (Quaternion quat in rightPositionList)
        {
            if (transform.localRotation == quat)
            {
                rightPosition = true;
            }
        }
    }
}
