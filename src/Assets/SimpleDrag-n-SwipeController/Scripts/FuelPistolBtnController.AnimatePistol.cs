using DG.Tweening;
using UnityEngine;

// The part of FuelPistolBtnController that puts the dragged pistol into its place and calls the refiller.
public partial class FuelPistolBtnController
{
    void AnimatePistol()
    {
        if (!interactible)
            return;

        SetInteractible(false);
        seq = DOTween.Sequence();
        seq.Append(transform.DOMove(pistol_coll.transform.position, 0.3f));
        seq.Join(transform.DOScale(Vector3.one, 0.3f));
        seq.AppendCallback(() =>
        {
            CallRefiller();
            if (OnCallRefiller != null)
                OnCallRefiller();
        });
    }
}
