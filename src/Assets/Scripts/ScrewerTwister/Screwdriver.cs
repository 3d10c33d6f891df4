/*
 * Drives a screwdriver sprite whose touch handler can be switched on and off. Working tweens it to
 * a bolt and triggers its vibration animation. The ScrewdriverHelper's two events start and stop a
 * looping screwdriver sound, and on the stop event it raises ScrewedBolt, resets the animator and
 * sends the handler back.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Screwdriver : MonoBehaviour
{
    [SerializeField]
    private SpriteTouchHandler handler;
    [SerializeField]
    [Range(0, 10)]
    private float speed;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private ScrewdriverHelper screwdriverHelper;

    public Action ScrewedBolt;

    private GameObject tempBolt;
    /// <summary>
    /// Set by SetWorkingState; every state other than "screw" gives false.
    /// </summary>
    private bool screw;

    private void OnEnable()
    {
        screwdriverHelper.WorkingEvent += WorkingAnimation;
        screwdriverHelper.StopWorkingEvent += StopWorkAnimation;
    }

    private void OnDisable()
    {
        screwdriverHelper.WorkingEvent -= WorkingAnimation;
        screwdriverHelper.StopWorkingEvent -= StopWorkAnimation;
    }

    public void SetWorkingState(string state)
    {
        if (state == "screw")
        {
            screw = true;
        }
        else
        {
            screw = false;
        }
    }

    /// <summary>
    /// true enables the handler component if needed and turns it on, false turns it off; drag and
    /// return-to-start follow the same flag.
    /// </summary>
    public void Switch(bool state)
    {
        if (state == true)
        {
            if (handler.isActiveAndEnabled == false)
                handler.enabled = true;
            handler.TurnOff(false);
        }
        else
        {
            handler.TurnOff(true);
        }

        handler.SwitchTurnBack(state);
        handler.SwitchDrag(state);
    }

    public void Working(GameObject tempBolt)
    {
        // SetSpeedBased makes speed a rate, so travel time grows with distance; the target is the
        // bolt's position one unit lower on z.
        transform.DOMove(new Vector3(tempBolt.transform.position.x, tempBolt.transform.position.y, tempBolt.transform.position.z - 1), speed).SetSpeedBased().OnComplete(() =>
        {
            anim.SetTrigger("Vibration");
        });
    }

    public void StopWork()
    {
        anim.SetTrigger("NormalWait");
        handler.TurnBack();
    }

    public void WorkingAnimation()//Есть ивент
    {
        AudioController.PlayStream("Screwdriver", true, false);
    }

    /// <summary>
    /// ScrewedBolt is raised before the sound stops and the screwdriver is sent back.
    /// </summary>
    public void StopWorkAnimation()//Есть ивент
    {
        if (ScrewedBolt != null)
        {
            ScrewedBolt();
        }

        AudioController.StopStream("Screwdriver");
        StopWork();
    }

    private void StartVibration()
    {
        anim.SetTrigger("Vibration");
    }

}
