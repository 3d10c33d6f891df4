/*
 * Plays a short half-second scale shake each time the object is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class Shake : MonoBehaviour
{
    void OnEnable()
    {
        transform.DOShakeScale(0.5f, 0.1f, 3, 90f);
    }
}
