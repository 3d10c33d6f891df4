/*
 * Runs a bolt-screwing mini-game. StartWork queues the active bolts, and in screw or unscrew mode
 * hands them one at a time to the Screwdriver_2 wrench. Each ScrewedBolt callback from the wrench
 * is reported through ScrewedBolt, and the next bolt is started until the queue empties and
 * WorkFiniched fires. In bolts mode the player first drops bolt controllers near a help image, and
 * ControllerHandler restarts the work in screw mode once four bolts are active. ShowHelpImage
 * peeks at the queue head to highlight the next bolt, so it runs before each Dequeue.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrewManager : MonoBehaviour
{
    //Метод работы
    enum GameState
    {
        screw,
        unscrew,
        bolts
    }

    private const string screwdriver_1 = "screwdriver_1";//откручуем
    private const string screwdriver_2 = "screwdriver_2";
    private const string screwdriver_3 = "screwdriver_3";
    private const string screwdriver_4 = "screwdriver_4";

    private const string bolt_1 = "bolt_1";//закручиваем
    private const string bolt_2 = "bolt_2";
    private const string bolt_3 = "bolt_3";
    private const string bolt_4 = "bolt_4";

    [SerializeField]
    private Screwdriver screwdriver;
    [SerializeField]
    private Screwdriver_2 screwdriver2;
    [SerializeField]
    private SpriteTouchHandler[] controllers;
    [SerializeField]
    private HelpImageManager helpImageManager;

    /// <summary>
    /// The bolt array from the last StartWork given a non-null array; ControllerHandler matches it
    /// by name, so each bolt object must share its name with its controller.
    /// </summary>
    private GameObject[] bolts;
    /// <summary>
    /// Assigned only when ShowTask is called with a key that does not contain screwdriver;
    /// ControllerHandler measures distances from it, so a bolt help image must be shown before any
    /// controller is released.
    /// </summary>
    private Transform currentHelpImageTransform;

    /// <summary>
    /// Active bolts in array order, rebuilt by each StartWork that gets a non-null array; the head
    /// is the next bolt to be worked.
    /// </summary>
    private Queue q;
    private string task;
    /// <summary>
    /// Bolt currently handed to the wrench, passed back out through ScrewedBolt.
    /// </summary>
    private GameObject tempBolt;
    /// <summary>
    /// Set from the string given to StartWork; bolts lets the player place bolts before screwing,
    /// and is replaced by screw once four are active.
    /// </summary>
    private GameState gameState;
    private int count;
    /// <summary>
    /// Highlight on the bolt being worked, kept so it can be switched off before the next one is
    /// lit.
    /// </summary>
    private Blinking blinkingComponent;

    /// <summary>
    /// In bolts mode countBoltsLeft starts at the number of bolts already active and grows by one
    /// per screwed bolt; at four the queue is cleared. Example: two active at the start means
    /// WorkFiniched comes after two screws, although four bolts were queued.
    /// </summary>
    private bool boltsState;
    private int countBoltsLeft;

    /// <summary>
    /// Takes a help-image key and returns the shown image's transform; without a subscriber
    /// ShowHelpImage shows no images and lights no bolt.
    /// </summary>
    public Func<string, Transform> ShowTask;
    /// <summary>
    /// Raised for each finished bolt with "screw" or "unscrew" and that bolt.
    /// </summary>
    public Action<string, GameObject> ScrewedBolt;
    /// <summary>
    /// Raised when the queue is empty, with the same state string as ScrewedBolt.
    /// </summary>
    public Action<string> WorkFiniched;
    /// <summary>
    /// Subscriptions made here are removed in OnDisable, so a disabled manager gets no touches or
    /// wrench results.
    /// </summary>
    private void OnEnable()
    {
        foreach (var item in controllers)
        {
            item.ObjTouchUp += ControllerHandler;
        }

        screwdriver2.ScrewedBolt += ScrewedBoltHandler;
    }

    private void OnDisable()
    {
        foreach (var item in controllers)
        {
            item.ObjTouchUp -= ControllerHandler;
        }

        screwdriver2.ScrewedBolt -= ScrewedBoltHandler;
    }

    /// <summary>
    /// tool picks the help image, and gameState is "screw", "unscrew" or "bolts". Only screw and
    /// unscrew start the wrench at once; bolts waits for ControllerHandler. A null array keeps the
    /// previous queue and array.
    /// </summary>
    public void StartWork(GameObject[] bolts, string tool, string gameState)
    {
        if (gameState == "bolts")
        {
            boltsState = true;
            countBoltsLeft = 0;
            foreach (var item in bolts)
            {
                if (item.activeSelf)
                    countBoltsLeft++;
            }
        }

        // Turns off the highlight left from an earlier run before a new one is lit.
        if (blinkingComponent != null)
            blinkingComponent.TurnOff();

        SetWorkingState(gameState);
        task = tool;
        if (bolts != null)
        {
            q = new Queue();
            this.bolts = bolts;
            foreach (var e in bolts)
            {
                if (e.activeSelf == true)
                {
                    q.Enqueue(e);
                }
            }
        }

        // Called before the first Dequeue so that Peek inside ShowHelpImage sees the bolt about to
        // go to the wrench.
        ShowHelpImage(tool);

        if (gameState == "screw" || gameState == "unscrew")//если одиночный гайковерт
        {
            // Dequeue throws on an empty queue, so screw and unscrew need at least one active
            // bolt.
            tempBolt = (GameObject)q.Dequeue();
            screwdriver2.StartWorking(tempBolt);

            if (gameState == "screw")
            {
                AudioController.PlaySound("n-68");
            }

            if (gameState == "unscrew")
            {
                AudioController.PlaySound("n-66");
            }

        }
    }

    /// <summary>
    /// Any other string leaves gameState unchanged.
    /// </summary>
    private void SetWorkingState(string state)
    {
        if (state == "screw")
        {
            gameState = GameState.screw;
        }
        if (state == "unscrew")
        {
            gameState = GameState.unscrew;
        }
        if (state == "bolts")
        {
            gameState = GameState.bolts;
        }
    }

    /// <summary>
    /// Runs on touch-up of a controller. A release counts only within 2 units of the current help
    /// image and only for controllers named bolt_1 to bolt_4. It hides the controller, shows the
    /// bolt of the same name and counts active bolts. At exactly four it hides all help images, and
    /// in bolts mode it starts screwing them all.
    /// </summary>
    private void ControllerHandler(SpriteTouchHandler obj)
    {
        float dist = Vector2.Distance(currentHelpImageTransform.position, obj.transform.position);
        if (dist < 2f)//включение болтов
        {
            for (int i = 1; i < 5; i++)
            {
                if (obj.name == ("bolt_" + i))
                {
                    int countTasks = 0;
                    obj.gameObject.SetActive(false);
                    foreach (var item in bolts)
                    {
                        if (item.name == obj.name)
                        {
                            AudioController.PlaySound("knopka");
                            item.SetActive(true);
                        }

                        if (item.activeSelf)
                        {
                            countTasks++;
                        }
                    }
                    // Example: with three bolts active, dropping a fourth gives countTasks 4 and
                    // ends the placing phase.
                    if (countTasks == 4)
                    {
                        helpImageManager.HideAllImages();

                        if (gameState == GameState.bolts)
                        {
                            StartWork(bolts, "screwdriver", "screw");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles the wrench finishing one bolt: it reports the bolt, applies the bolts-mode limit,
    /// then either ends the work or lines up the next bolt.
    /// </summary>
    private void ScrewedBoltHandler()
    {
        if (ScrewedBolt != null)
        {
            string state = string.Empty;

            // Every state other than screw, bolts included, is reported as unscrew.
            if (gameState == GameState.screw)
                state = "screw";
            else
                state = "unscrew";

            ScrewedBolt(state, tempBolt);
        }

        if (boltsState)
        {
            countBoltsLeft++;
        }

        if (boltsState && countBoltsLeft == 4)//если запускались 4 болта
        {
            q.Clear();
            boltsState = false;
            countBoltsLeft = 0;
        }

        // The end of work is acted on only with a WorkFiniched subscriber; without one the
        // highlight and images stay as they are.
        if (q.Count == 0)//работа закончена
        {
            if (WorkFiniched != null)
            {
                string state = string.Empty;

                if (gameState == GameState.screw)
                    state = "screw";
                else
                    state = "unscrew";
                if (blinkingComponent != null)
                    blinkingComponent.TurnOff();
                helpImageManager.HideAllImages();
                WorkFiniched(state);
            }
        }
        else
        {
            // Runs before Dequeue so the highlight moves to the bolt about to be worked.
            ShowHelpImage("screwdriver");
            tempBolt = (GameObject)q.Dequeue();
            screwdriver2.StartWorking(tempBolt);
        }
    }

    /// <summary>
    /// For the screwdriver task it lights the Blinking child of the queue head and builds a key
    /// from the second underscore-separated part of the bolt's name; for example bolt_3 gives
    /// screwdriver_3. Keys like that are not sent to ShowTask. A task containing bolt sends
    /// bolt_rightSide and stores the returned transform.
    /// </summary>
    private void ShowHelpImage(string task)
    {
        if (ShowTask != null)
        {
            string x = string.Empty;
            if (task.Equals("screwdriver"))
            {
                GameObject g = q.Peek() as GameObject;
                string txt = g.name;
                if (txt.Contains("bolt"))
                {
                    if (blinkingComponent != null)
                        blinkingComponent.TurnOff();
                    // Each bolt whose name contains bolt needs a Blinking child; the earlier
                    // highlight is turned off first so it is not left lit.
                    blinkingComponent = g.GetComponentInChildren<Blinking>();
                    blinkingComponent.TurnOn();
                }
                string[] t = txt.Split('_');
                txt = t[1];
                x = "screwdriver_" + txt;
            }

            if (task.Contains("bolt"))
            {
                x = "bolt_rightSide";
            }

            if (!x.Contains("screwdriver"))
                currentHelpImageTransform = ShowTask(x);
        }
    }
}
