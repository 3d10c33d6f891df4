/*
 * Holds a level prefab's axes, which the manager reads on load, and a serialized start position.
 */
using UnityEngine;
using System.Collections.Generic;
using Workshop;

public class LevelInfoCogwheel : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Vector3 startPosition;

    public List<AxisController> axis;

    public Vector3 StartPosition { get { return startPosition; } }

}
