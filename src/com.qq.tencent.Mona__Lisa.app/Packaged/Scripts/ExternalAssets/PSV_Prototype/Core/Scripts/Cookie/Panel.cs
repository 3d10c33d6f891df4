/*
 * Slides a panel and its item sprites between a hidden point and a shown point with DOTween.
 * Showing moves each item along one axis (y for vertical, x for horizontal) to the show point's
 * coordinate, then moves the panel itself and raises ShowPanelEvent when it arrives. Hiding first
 * turns off dragging and returning on every item, then moves everything back and raises
 * HidePanelEvent. In either direction, one item matched by GameObject name can be left where it
 * is. ReturnItemOnPanel sends items home through SpriteTouchHandler.TurnBack.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Panel : MonoBehaviour
{
    enum Direction
    {
        vertical,
        horizontal
    }

    [SerializeField]
    private Direction direction;
    [SerializeField]
    private Transform hidePosition;
    [SerializeField]
    private Transform showPosition;
    [SerializeField, Range(0, 20)]
    private float speed;
    [SerializeField]
    private SpriteTouchHandler[] panelItems;
    public Action ShowPanelEvent;
    public Action HidePanelEvent;
    // Use this for initialization
    void Start()
    {
        // Snaps to the hidden point with no tween, so the panel starts out hidden.
        transform.position = hidePosition.position;
    }

    [ContextMenu("Show Panel")]
    public void ShowPanel(string notShowDetail = "")
    {
        if (direction == Direction.vertical)
        {
            for (int i = 0; i < panelItems.Length; i++)
            {
                var item = panelItems[i].transform;
                // Items are compared by GameObject name, and a matching item keeps its place.
                if (item.name == notShowDetail)
                {
                    continue;
                }
                item.DOMoveY(showPosition.position.y, speed).SetSpeedBased();
            }
        }
        if (direction == Direction.horizontal)
        {
            for (int i = 0; i < panelItems.Length; i++)
            {
                var item = panelItems[i].transform;
                if (item.name == notShowDetail)
                {
                    continue;
                }
                item.DOMoveX(showPosition.position.x, speed).SetSpeedBased();
            }
        }

        // Only the panel's own tween raises the event, so item tweens may still be running when it
        // fires.
        transform.DOMove(showPosition.position, speed).SetSpeedBased().OnComplete(() => {
            if (ShowPanelEvent != null)
            {
                ShowPanelEvent();
            }
        });
    }
    [ContextMenu("Hide Panel")]
    public void HidePanel(string notHideDetail = "")
    {
        // This runs over all items, the skipped one included. SwitchDrag(false) also clears
        // turnBack and stops any drag, so no item can be dragged or snap back while the panel
        // hides.
        foreach (var item in panelItems)
        {
            item.SwitchDrag(false);
            item.SwitchTurnBack(false);
        }
        for (int i = 0; i < panelItems.Length; i++)
        {
            var item = panelItems[i].transform;
            if (notHideDetail == item.name)
            {
                continue;
            }
            if (direction == Direction.vertical)
            {
                item.DOMoveY(hidePosition.position.y, speed).SetSpeedBased();
            }
            else
            {
                item.DOMoveX(hidePosition.position.x, speed).SetSpeedBased();
            }
        }
        transform.DOMove(hidePosition.position, speed).SetSpeedBased().OnComplete(() => {
            if (HidePanelEvent != null)
            {
                HidePanelEvent();
            }
        });
    }
    /// <summary>
    /// An empty name returns every item; any other name returns only the first item with that name.
    /// </summary>
    public void ReturnItemOnPanel(string itemName = "")
    {
        if (itemName == string.Empty)
        {
            foreach (var item in panelItems)
            {
                item.TurnBack();
            }
        }
        else
        {
            foreach (var item in panelItems)
            {
                if (itemName == item.name)
                {
                    item.TurnBack();
                    break;
                }
            }
        }
    }
}
