using System;
using UnityEngine;

// A panel of items; shown in touch mode, it tells which item the finger was lifted from.
public class GamePanel : MonoBehaviour
{
    public enum Mode
    {
        touch
    }

    [SerializeField]
    private PanelItem[] items;

    private Mode? mode;

    public Action<PanelItem> ItemUp;

    private void OnEnable()
    {
        foreach (var item in items)
        {
            item.ObjTouchUp += itemUp;
        }
    }

    private void OnDisable()
    {
        foreach (var item in items)
        {
            item.ObjTouchUp -= itemUp;
        }
    }

    public void ShowPanel(Mode mode)
    {
        this.mode = mode;
        gameObject.SetActive(true);
    }

    private void itemUp(SpriteTouchHandler item)
    {
        if (mode == Mode.touch && ItemUp != null)
            ItemUp((PanelItem)item);
    }
}
