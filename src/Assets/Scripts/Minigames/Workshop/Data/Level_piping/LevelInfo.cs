/*
 * Per-level data on a piping level prefab: PipingManager instantiates it at LevelPosition, sets
 * the lamp to LampPosition with LampAnglePosition degrees about z, shows Fon as the background,
 * and reads both lists to check pieces and subscribe to taps.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class LevelInfo : MonoBehaviour
{
    [SerializeField] private int levelNumber;
    [SerializeField] private Sprite fon;
    [SerializeField] private Vector3 levelPosition;
    [SerializeField] private Vector3 lampPosition;
    [SerializeField] private float lampAnglePosition;

    public int LevelNumber { get { return this.levelNumber; } }
    public Sprite Fon { get { return this.fon; } }
    public Vector3 LevelPosition { get { return this.levelPosition; } }
    public Vector3 LampPosition { get { return this.lampPosition; } }
    public float LampAnglePosition { get { return this.lampAnglePosition; } }
    public List<PipingInfo> pipingInfoList;
    public List<PipingController> pipingListControllers;
}
