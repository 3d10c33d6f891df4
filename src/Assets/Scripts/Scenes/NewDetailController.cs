using DG.Tweening;
using UnityEngine;
//новый контроллер для деталей 
public class NewDetailController : SpriteTouchHandler
{
    SpriteRenderer ren;
    DetailType type;
    Vector3 startPosition;
    //свойства
    public DetailType Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }
    public SpriteRenderer Ren
    {
        get
        {
            return ren;
        }
    }
    //подписка на событие
    new void OnEnable()
    {
        base.OnEnable();
    }
    //отписка от события
    new void OnDisable()
    {
        base.OnDisable();
    }
    void Start()
    {        
        ren = GetComponent<SpriteRenderer>();
        TransformPosition = followFinger();
        //запоминаю точку старта
        startPosition = transform.position;
    }
    //запуск coroutine
    public void StartDrag()
    {
        StartCoroutine(TransformPosition);
    }
    //конец coroutine
    public void StopDrag()
    {
        StopCoroutine(TransformPosition);
    }
    //Вернуть деталь на место
    public void TurnBack()
    {
        ren.sprite = null;
        transform.position = startPosition;
    }
}
