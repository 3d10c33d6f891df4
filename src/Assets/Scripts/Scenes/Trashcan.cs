using UnityEngine;
using DG.Tweening;

public class Trashcan : MonoBehaviour
{
    [SerializeField]
    Transform VisiblePosition;
    [SerializeField]
    Transform InvisiblePosition;
    public float speed;
    /// <summary>
    /// Метод для показа мусорки
    /// </summary>
    public void ShowTrashcan()
    {
        transform.DOMove(VisiblePosition.position,speed).SetEase(Ease.Linear);
    }
    /// <summary>
    /// Метод для скрытия корзины
    /// </summary>
    public void HideTrashcan()
    {
        transform.DOMove(InvisiblePosition.position, speed).SetEase(Ease.Linear);
    }
}
