/*
 * Lamp for the piping puzzle: TurnOn and TurnOff start or stop its spark particles and fire the
 * matching animator trigger, and SetLampPosition places it for each level.
 */
using UnityEngine;
using DG.Tweening;

public class Lamp : MonoBehaviour
{
    [SerializeField] private Transform lampTransform;
    [SerializeField] private ParticleSystem spark;
    [SerializeField] private Animator lampAnimator;

    public void TurnOn()
    {
        spark.Play();
        lampAnimator.SetTrigger("Shine");
    }

    public void TurnOff()
    {
        spark.Stop();
        lampAnimator.SetTrigger("StopShine");
    }

    public void SetLampPosition(Vector3 position, float angle)
    {
        this.lampTransform.position = position;
        this.lampTransform.localRotation = Quaternion.Euler(0, 0, angle);
    }
}
