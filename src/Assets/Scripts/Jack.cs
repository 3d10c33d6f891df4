/*
 * Moves the two jack parts between their start positions and raised targets while a control-panel
 * button is held. Presses with "up" or "down" set the direction, and a release or arrival at
 * either end stops the motion. Arrival also raises Top or Bottom, if assigned. The other methods
 * pass on/off switches on to the control panel, the sprite renderer and the drag handler.
 */
using System;
using UnityEngine;
using OBTAVEL_Prototype;

public class Jack : MonoBehaviour
{
    [SerializeField]
    private GameObject element_1;
    [SerializeField]
    private GameObject element_2;
    [SerializeField]
    private ControlPanel controlPanel;
    [SerializeField]
    private float speed;

    [SerializeField]
    private SpriteTouchHandler handler;

    private Vector3 targetElement1;
    private Vector3 targetElement2;
    private Vector3 startPositionElement1;
    private Vector3 startPositionElement2;

    private bool up;
    private bool down;

    private SpriteRenderer ren;

    public Action Top;
    public Action Bottom;

    public ControlPanel ControlPanel
    {
        get { return controlPanel; }
    }

    private void OnEnable()
    {
        // Both handlers receive every press, and each one acts only on its own string, "up" or
        // "down".
        ControlPanel.ButtonPress += PickUp;
        ControlPanel.ButtonPress += PutDown;
        ControlPanel.ButtonUp += Cancel;
    }
    private void OnDisable()
    {
        ControlPanel.ButtonPress -= PickUp;
        ControlPanel.ButtonPress -= PutDown;
        ControlPanel.ButtonUp -= Cancel;
    }

    private void Start()
    {
        startPositionElement1 = element_1.transform.localPosition;
        startPositionElement2 = element_2.transform.localPosition;

        // The raised targets sit 1.47 and 2.21 local units above each part's start. At the same
        // speed the second part travels further and arrives later.
        targetElement1 = new Vector3(startPositionElement1.x, startPositionElement1.y + 1.47f, startPositionElement1.z);
        targetElement2 = new Vector3(startPositionElement2.x, startPositionElement2.y + 2.21f, startPositionElement2.z);
        
        ren = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (up)
        {            
            // Arrival needs both parts on their targets. MoveTowards never overshoots, so the
            // positions end exactly on them and this check is reached.
            if (element_1.transform.localPosition == targetElement1 && element_2.transform.localPosition == targetElement2)
            {
                if (Top != null)
                {                   
                    Top.Invoke();
                }
                Cancel();
            }
            else
            {                
                element_1.transform.localPosition = Vector3.MoveTowards(element_1.transform.localPosition, targetElement1, speed * Time.deltaTime);
                element_2.transform.localPosition = Vector3.MoveTowards(element_2.transform.localPosition, targetElement2, speed * Time.deltaTime);
            }           
        }

        if (down)
        {
            if (element_1.transform.localPosition == startPositionElement1 && element_2.transform.localPosition == startPositionElement2)
            {
                if (Bottom != null)
                {                    
                    Bottom.Invoke();
                }
                Cancel();
            }
            else
            {
                element_1.transform.localPosition = Vector3.MoveTowards(element_1.transform.localPosition, startPositionElement1, speed * Time.deltaTime);
                element_2.transform.localPosition = Vector3.MoveTowards(element_2.transform.localPosition, startPositionElement2, speed * Time.deltaTime);
            }
        }
    }    

    /// <summary>
    /// Starts the jack sound stream and clears down, so only one direction runs at a time.
    /// </summary>
    private void PickUp(string str)
    {
        if(str == "up")
        {
            AudioController.PlayStream("donkpat",true,false);
            
            down = false;
            up = true;
        }
    }

    private void PutDown(string str)
    {
        if (str == "down")
        {
            AudioController.PlayStream("donkpat",true,false);

            up = false;
            down = true;
        }
    }

    /// <summary>
    /// Stops motion and sound. It is called on button release, on arrival at either end and by the
    /// game manager when a jack stage ends.
    /// </summary>
    public void Cancel()
    {
        AudioController.StopStream("donkpat");

        up = false;
        down = false;
    }

    /// <summary>
    /// true activates the control panel; false turns it off and hides it.
    /// </summary>
    public void Switch(bool state)
    {
        if (state)
        {
            ControlPanel.ActivateControlPanel();
        }
        else
        {                        
            ControlPanel.TurnOffAndHideControlPanel();
        }
    }

    public void SetOrderInLayer(int num)
    {
        ren.sortingOrder = num;
    }

    public void DragSwitch(bool state)
    {
        handler.SwitchDrag(state);
    }

    public void TurnBackSwitch(bool state)
    {
        handler.SwitchTurnBack(state);
    }

    public void TurnOffHandler(bool state)
    {
        handler.TurnOff(state);
    }
}
