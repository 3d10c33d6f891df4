/*
 * Passes calls to Working and StopWorking on as WorkingEvent and StopWorkingEvent, and does
 * nothing when neither has a subscriber.
 */
using System;
using UnityEngine;

public class ScrewdriverHelper : MonoBehaviour
{
    public Action WorkingEvent;
    public Action StopWorkingEvent;

    public void Working()
    {
        if (WorkingEvent != null)
        {
            WorkingEvent();
        }
    }

    public void StopWorking()
    {
        if (StopWorkingEvent != null)
        {
            StopWorkingEvent();
        }
    }
}
