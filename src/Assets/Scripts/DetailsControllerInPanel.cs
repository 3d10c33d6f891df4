/*
 * Lets the player drag a detail image from a scrolling panel onto the game. Pressing lifts it onto
 * the canvas and enlarges it, dragging makes it follow the pointer, and releasing asks
 * GameManager.ChekDetail whether the detail fits. A wrong detail tweens back and returns to the
 * panel; a right one is hidden, reset in place and reported through SetPartOfDetail. Panel
 * scrolling is off while the detail is held, and ViewTopPanelEvent shows the image again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DetailsControllerInPanel : MonoBehaviour
{
    public Transform m_CanvasTransform = null;
    public Transform m_PanelTransform = null;
    public string m_DetailID = "";

    private Vector2 startPosition;
    private bool isDown;
    public float scale = 1.5f;

    void OnEnable()
    {
        isDown = false;
        // Subscribes one second after enabling; OnDisable cancels a pending call and unsubscribes.
        Invoke("Init", 1);
    }

    private void Init()
    {
        Painting.GameManager.Instance.ViewTopPanelEvent += ViewGameObject; 
    }

    private void OnDisable()
    {
        CancelInvoke("Init");
        Painting.GameManager.Instance.ViewTopPanelEvent -= ViewGameObject;
    }

    private void ViewGameObject()
    {
        gameObject.GetComponent<Image>().enabled = true;
    }

    void OnMouseDown()
    {
        // isDown blocks a new press until the drop has finished, including the return tween.
        if (!isDown)
        {
            gameObject.transform.DOKill();
            startPosition = transform.position;
            Painting.GameManager.Instance.m_ScrollRect.SetScrollRect(false);
            isDown = true;
            gameObject.transform.SetParent(m_CanvasTransform);
            gameObject.transform.DOScale(scale, 0.5f);
        } 
    }

    void OnMouseDrag()
    {
        if (isDown)
        {
            // Drops the z of the world point, so the detail moves in the plane z = 0.
            var _mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            gameObject.transform.position = _mousePosition;
        }     
    }


    void OnMouseUp()
    {
        if (!Painting.GameManager.Instance.ChekDetail(m_DetailID))
        {
            Debug.Log("1 false");
            AudioController.PlayStream("detali no", false, false);
            gameObject.transform.DOMove(startPosition, 0.5f).OnComplete(() => {
                gameObject.transform.SetParent(m_PanelTransform);
                Painting.GameManager.Instance.m_ScrollRect.SetScrollRect(true);
                isDown = false;
            });
            gameObject.transform.DOScale(1, 0.5f);
        }
           
        else
        {
            Debug.Log("2 true");
            AudioController.PlayStream("detali", false, false);
            gameObject.GetComponent<Image>().enabled = false;
            gameObject.transform.DOKill();
            gameObject.transform.position = startPosition;
            gameObject.transform.SetParent(m_PanelTransform);
            gameObject.transform.localScale = Vector3.one;
            Painting.GameManager.Instance.m_ScrollRect.SetScrollRect(true);
            isDown = false;
            Painting.GameManager.Instance.SetPartOfDetail(m_DetailID);
        }
            

        
    }

    
}
