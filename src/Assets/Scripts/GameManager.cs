/*
 * Runs one car's service round. When the car raises Order, its four wheel damages are queued as
 * "side_wheel_damage" strings and handled one task at a time. Each task shows a hint image, sets
 * the tool the player must drag onto it and plays a voice clip. ControllerHandler starts the jack
 * or compressor when the right tool is dropped. The jack's lift and drop events, the screw
 * manager, the worker and the compressor then carry the task to its end, which calls NewTask
 * again. Screen fades mark the stage changes, and the task state sits in currentDamage,
 * infoCurrentDamage, currentTool and liftCar.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OBTAVEL_Prototype;
using CarComputer;

namespace TireService_2
{
    public class GameManager : GameManagerBase<GameManager>
    {
        [SerializeField]
        private Camera mainCamera;
        [SerializeField]
        private Camera changeWheelCamera;
        [SerializeField]
        private Jack jack;
        [SerializeField]
        private Compressor compressor;
        [SerializeField]
        private Panel toolsPanel;
        [SerializeField]
        private FadeScreen fadeScreen;
        [SerializeField]
        private HelpImageManager helpImageManager;
        [SerializeField]
        private SpriteRenderer backGround;
        [SerializeField]
        private Sprite backGround_1;
        [SerializeField]
        private Sprite backGround_2;
        [SerializeField]
        private SpriteTouchHandler[] boltsOnPanel;
        [SerializeField]
        private ScrewManager screwManager;
        [SerializeField]
        private Worker worker;
        [SerializeField]
        private ControlPanel jackControlPanel;
        [SerializeField]
        private ControlPanel compressorControlPanel;

        /// <summary>
        /// First-in first-out list of damage strings filled by createQueue. It gets four entries
        /// per order, and NewTask dequeues one entry per call.
        /// </summary>
        private Queue damagesQueue=new Queue();
        /// <summary>
        /// Transform of the running task's hint image. ControllerHandler measures the drop distance
        /// against it and takes it as the tool's target.
        /// </summary>
        private Transform currentHelpImageTransform;
        private Car currentCar;
        /// <summary>
        /// The running queue entry. NewTask splits it on '_' into infoCurrentDamage.
        /// </summary>
        private string currentDamage;
        /// <summary>
        /// Name of the tool the running step expects. A dropped controller is accepted only when
        /// its object name equals this value.
        /// </summary>
        private string currentTool;
        private int numberGameState;
        /// <summary>
        /// Wheel finger handler touched last. The part of its name before the first '_' names the
        /// wheel for the worker callbacks.
        /// </summary>
        private SpriteTouchHandler tempHandler;
        /// <summary>
        /// True from placing the jack until the car reaches the top. It lets the same jack triggers
        /// tell a lift, which goes to the wheel change, from a lowering, which goes to the next
        /// task.
        /// </summary>
        private bool liftCar;
        /// <summary>
        /// Parts of currentDamage. For "rightSide_frontWheel_Wheel_2_Bolts", index 0 is the side, 1
        /// the wheel, 2 the damage kind and 3 the bolt count.
        /// </summary>
        private string[] infoCurrentDamage;

        /// <summary>
        /// Subscribes to the car, screw manager, compressor, worker and wheel-finger events, then
        /// requests the first car. currentCar must be set first, because the jack panel handlers
        /// and Fingers come from it.
        /// </summary>
        private void Start()
        {            
            currentCar = car as Car;           

            jack.ControlPanel.ButtonPress += currentCar.StartJackControl;
            jack.ControlPanel.ButtonUp += currentCar.StopJackControl;            

            // CarLifted and CarDown are static events, so OnDestroy must remove these handlers or
            // a destroyed manager would still be called.
            Car.CarLifted += jackLiftedCar;
            Car.CarDown += jackPutDownCar;

            screwManager.ScrewedBolt += ScreweBolt;
            screwManager.WorkFiniched += ScrewdriverFinishedWorking;
            screwManager.ShowTask += ShowTask;

            compressor.WheelNormal += FinishedPumping;

            worker.TakeWheelEvent += ChangedWheel_2;
            worker.PutWheelEvent += ChangedWheel_3;

            foreach (FingerSwipe fs in currentCar.Fingers)
            {
                fs.TouchHandler.ObjTouchUp += ChangedWheel_1;
            }
            NewCar();
        }

        /// <summary>
        /// Removes exactly the handlers Start added, and relies on currentCar still being the same
        /// car.
        /// </summary>
        private void OnDestroy()
        {
            jack.ControlPanel.ButtonPress -= currentCar.StartJackControl;
            jack.ControlPanel.ButtonUp -= currentCar.StopJackControl;

            Car.CarLifted -= jackLiftedCar;
            Car.CarDown -= jackPutDownCar;

            screwManager.ScrewedBolt -= ScreweBolt;
            screwManager.WorkFiniched -= ScrewdriverFinishedWorking;
            screwManager.ShowTask -= ShowTask;

            compressor.WheelNormal -= FinishedPumping;

            worker.TakeWheelEvent -= ChangedWheel_2;
            worker.PutWheelEvent -= ChangedWheel_3;

            foreach (FingerSwipe fs in currentCar.Fingers)
            {
                fs.TouchHandler.ObjTouchUp -= ChangedWheel_1;
            }
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so rnd is 0 or 1 and picks one of
        /// two opening streams. The method then hooks the draggable tools, the fade and the car
        /// events, and OnDisable removes the same set.
        /// </summary>
        protected override void OnEnable()
        {
            int rnd = Random.Range(0, 2);
            if (rnd == 0)
            {
                AudioController.PlayStream("n-9",false,true);
            }
            else
            {
                AudioController.PlayStream("n-8",false,true);
            }
            foreach (SpriteTouchHandler tool in controllers)
            {                
                tool.ObjTouchUp += ControllerHandler;
            }
            fadeScreen.ScreenIsBlack += FadeHandler;
            car.Order += MakeOrder;
            car.CarLeft += BackHangar;
            toolsPanel.ShowPanelEvent += PanelShowed;
        }   

        

        protected override void OnDisable()
        {
            foreach (SpriteTouchHandler tool in controllers)
            {
                tool.ObjTouchUp -= ControllerHandler;
            }
            fadeScreen.ScreenIsBlack -= FadeHandler;
            car.Order -= MakeOrder;
            car.CarLeft -= BackHangar;
            toolsPanel.ShowPanelEvent -= PanelShowed;
        }

        /// <summary>
        /// The car starts leaving 1.5 seconds after the sound and the driver's wave.
        /// </summary>
        public override void CarMoveAway()
        {
            AudioController.PlaySound("n-24");
            car.DriverWaving();
            DOVirtual.DelayedCall(1.5f,car.MoveAway);
        }

        public override void NewCar()
        {
            currentCar.GetCar();
        }

        /// <summary>
        /// Ставит инструмент на место подсказки и запускает работу.
        /// </summary>
        protected override void ControllerHandler(SpriteTouchHandler obj)
        {            
            // A drop counts only within 2 world units of the hint in the XY plane and for the
            // expected tool. Any other drop does nothing here.
            float distance = Vector2.Distance(currentHelpImageTransform.position, obj.transform.position);

            if (distance < 2.0f && obj.name == currentTool)
            {
                helpImageManager.HideImage(currentHelpImageTransform.name);

                Vector3 targetPosition = Vector3.zero;
                     

                // Placing the jack hides it from the panel, shows its controls and blocks dragging
                // and returning. It also arms liftCar and keeps the hint's x and y with z fixed at
                // 0.5.
                if (obj.name == "jack")
                {
                    AudioController.PlaySound("donkrat 2");

                    toolsPanel.HidePanel("jack");

                    jack.Switch(true);
                    jack.TurnBackSwitch(false);
                    jack.DragSwitch(false);
                    jack.TurnOffHandler(true);

                    liftCar = true;

                    targetPosition = new Vector3(currentHelpImageTransform.position.x, currentHelpImageTransform.position.y, 0.5f);

                    jackControlPanel.ShowHelpFinger("top");
                }
                if (obj.name == "compressor")
                {
                    AudioController.PlaySound("donkrat 2");

                    toolsPanel.HidePanel("compressor");

                    // Index 2 of the entry is the damage name, for example "BlowAway" or "Pumped",
                    // parsed into the matching WheelState for the compressor.
                    compressor.Switch(true, infoCurrentDamage[2].ToString().ToEnum<WheelState>());

                    targetPosition = currentHelpImageTransform.position;                    
                }

                obj.MoveTo(targetPosition);
            }               
        }

        /// <summary>
        /// Опредиляет очередность повреждений
        /// </summary>
        protected override void MakeOrder()
        {           
            // Builds the four-entry queue from the car's damage list and starts the first task.
            createQueue();
            NewTask();    
        }

        /// <summary>
        /// загружает дату из очереди и проверяет на норму, иначе запускает задание.
        /// </summary>
        private void NewTask()
        {
            // Each call takes one entry after a delay. Normal entries are skipped by calling
            // again, and an empty queue ends the order with the GameOver fade.
            if (damagesQueue.Count > 0)
            {
                float time = 1.0f;

                // With two entries left the first side pair is done. The backGround fade flips the
                // scene to the other side, and the dequeue waits 2 s instead of 1 s.
                if(damagesQueue.Count == 2)
                {
                    fadeScreen.Fade_Screen_2("backGround");
                    time = 2.0f;
                }

                toolsPanel.ReturnItemOnPanel(string.Empty);

                DOVirtual.DelayedCall(time, () =>
                {                    
                    // The dequeue runs inside the delayed call, so the Count checked above still
                    // includes this entry.
                    currentDamage = damagesQueue.Dequeue() as string;   
                    infoCurrentDamage = null;
                    infoCurrentDamage = currentDamage.Split('_');

                    // A Normal wheel needs no work. Returning before ShowPanel keeps the tools
                    // hidden and moves on to the next entry.
                    if (infoCurrentDamage[2] == "Normal")
                    {                        
                        NewTask();
                        return;
                    }

                    toolsPanel.ShowPanel(string.Empty);                    

                    jack.TurnOffHandler(false);

                    // ShowTask also sets currentTool, which the compressor check below and the
                    // later handlers read, so it must run before them.
                    currentHelpImageTransform = ShowTask(currentDamage);

                    PlayAudio();

                    // Turns the compressor to face the same way as its hint. A negative hint x
                    // scale makes the compressor's x scale negative, otherwise it is made
                    // positive.
                    if (currentTool == "compressor")
                    {
                        if (currentHelpImageTransform.localScale.x < 0)
                        {
                            if (compressor.transform.localScale.x > 0)
                            {
                                compressor.transform.localScale = new Vector3(-compressor.transform.localScale.x, compressor.transform.localScale.y, compressor.transform.localScale.z);
                            }
                        }
                        else
                        {
                            compressor.transform.localScale = new Vector3(Mathf.Abs(compressor.transform.localScale.x), compressor.transform.localScale.y, compressor.transform.localScale.z);
                        }
                    }
                });
            }
            else
            {
                fadeScreen.Fade_Screen_2("GameOver");                
            }
        }

        /// <summary>
        /// Меняет фон
        /// </summary>
        private void ChangeBackGround_2()
        {
            // Both branches mirror the car and the background in x, so every call flips the scene
            // and two calls restore it. GameOver's call undoes the flip made mid-order by the
            // backGround fade.
            if (backGround.sprite == backGround_1)
            {
                backGround.sprite = backGround_2;
                car.CarTransform.localScale = new Vector3(-car.CarTransform.localScale.x, car.CarTransform.localScale.y, car.CarTransform.localScale.z);
                backGround.transform.localScale = new Vector3(-backGround.transform.localScale.x, backGround.transform.localScale.y, backGround.transform.localScale.z);
            }
            else
            {
                backGround.sprite = backGround_1;
                car.CarTransform.localScale = new Vector3(-car.CarTransform.localScale.x, car.CarTransform.localScale.y, car.CarTransform.localScale.z);
                backGround.transform.localScale = new Vector3(-backGround.transform.localScale.x, backGround.transform.localScale.y, backGround.transform.localScale.z);
            }
        }

        /// <summary>
        /// если тригер домкрата срабатывает при поднятии машины то переключает на другое задание
        /// для смены колеса.
        /// </summary>
        private void jackLiftedCar()
        {
            // Acts only during the lift phase. After the wheel change the jack lowers the car with
            // liftCar false, so this trigger is ignored and jackPutDownCar takes over.
            if (liftCar)
            {                
                jack.Cancel();
                jack.Switch(false);
                liftCar = false;
                DOVirtual.DelayedCall(1.0f,() => {
                    fadeScreen.Fade_Screen_2("changeWheel");
                });
            }
        }

        /// <summary>
        /// если триггер домкрата срабатывает при опускании машины 
        /// то переходит к следующему заданию.
        /// </summary>
        private void jackPutDownCar()
        {
            // Reacts only with liftCar false, at the end of a wheel change: it closes the jack and
            // moves to the next entry.
            if (!liftCar)
            {
                jack.Cancel();
                jack.Switch(false);
                NewTask();
            }
        }

        /// <summary>
        /// Once the tools panel is shown, every tool can be dragged and returned again, which
        /// undoes the locks set when the jack was placed.
        /// </summary>
        private void PanelShowed()
        {
            foreach (SpriteTouchHandler tool in controllers)
            {
                tool.SwitchDrag(true);
                tool.SwitchTurnBack(true);
            }
        }

        /// <summary>
        /// Maps a task string to a hint image name and sets currentTool. "bolt_x" and
        /// "screwdriver_x" keep their first two parts. BlowAway, Normal and Pumped give
        /// "compressor_side_wheel", and Broken or Wheel give "jack_side". Example:
        /// "leftSide_frontWheel_BlowAway" gives "compressor_leftSide_frontWheel" and marks the
        /// front tyre flat.
        /// </summary>
        private Transform ShowTask(string task)
        {                                 
            var taskParsing = task.Split('_');
            string taskLocal = string.Empty;

            if (taskParsing[0] == "screwdriver" || taskParsing[0] == "bolt")                       
            {
                if (taskParsing[0] == "bolt")
                {
                    currentTool = "bolt";
                    taskLocal += currentTool + "_";
                    taskLocal += taskParsing[1];
                }
                if (taskParsing[0].Contains("screwdriver"))                
                {
                    currentTool = "screwdriver";
                    taskLocal += currentTool + "_";
                    taskLocal += taskParsing[1];
                }               
            }
            else
            {
                if (taskParsing[2] == "BlowAway" || taskParsing[2] == "Normal" || taskParsing[2] == "Pumped")
                {
                    currentTool = "compressor";
                    taskLocal += currentTool + "_";
                    taskLocal += taskParsing[0] + "_" + taskParsing[1];

                    if (taskParsing[1] == "frontWheel")
                    {                        
                        currentCar.SetFlatTireFrontWheel(true);
                    }
                    else
                    {                        
                        currentCar.SetFlatTireFrontWheel(false);
                    }
                }
                if (taskParsing[2] == "Broken" || taskParsing[2] == "Wheel")
                {
                    currentTool = "jack";
                    taskLocal += currentTool + "_";
                    taskLocal += taskParsing[0];

                    // The pivot goes to the axle opposite the damaged wheel: a front wheel gives
                    // "back" and a back wheel gives "front".
                    if (taskParsing[1] == "frontWheel")
                    {                        
                        currentCar.SetPivot("back");
                    }
                    else
                    {                        
                        currentCar.SetPivot("front");
                    }
                }
            }

            Transform img = helpImageManager.ShowImage(taskLocal).transform;

            return img;
        }

        /// <summary>
        /// Visits the CarSides pairs (0,1) and (2,3): the loop runs with 0 and 2 and stops at 4.
        /// Within a pair, the even side goes first if it is BlowAway or Broken, otherwise the odd
        /// side goes first, so each call adds exactly four entries.
        /// </summary>
        private void createQueue()
        {            
            int numberWheel = 0;

            ListDamagesCreator listDamage = currentCar.ListDamages;
            
            do
            {                                
                if (numberWheel == 0 || numberWheel == 2)
                {                   
                    // Entries are joined from enum names. For example, rightSide_frontWheel and
                    // Wheel_2_Bolts become "rightSide_frontWheel_Wheel_2_Bolts", which NewTask
                    // later splits on '_'.
                    TypeDamage damageWheel = listDamage[(CarSides)numberWheel];

                    if (damageWheel == TypeDamage.BlowAway || damageWheel == TypeDamage.Broken)
                    {
                        damagesQueue.Enqueue(((CarSides)numberWheel).ToString() + "_" + damageWheel.ToString());

                        damageWheel = listDamage[(CarSides)(numberWheel + 1)];

                        damagesQueue.Enqueue(((CarSides)(numberWheel + 1)).ToString() + "_" + damageWheel.ToString());
                    }
                    else
                    {
                        damageWheel = listDamage[(CarSides)(numberWheel + 1)];

                        damagesQueue.Enqueue(((CarSides)(numberWheel + 1)).ToString() + "_" + damageWheel.ToString());

                        damageWheel = listDamage[(CarSides)numberWheel];

                        damagesQueue.Enqueue(((CarSides)numberWheel).ToString() + "_" + damageWheel.ToString());
                    }
                }

                numberWheel += 2;

            } while (numberWheel <= 2);
        }

        /// <summary>
        /// Обработчик событий уведомленний от экрана перехода. 
        /// In = то что мы готовим оборудование и расположение на экране.
        /// Out = Запускает задание.
        /// </summary>
        private void FadeHandler(string supplicant)
        {
            // Every fade notification first calls the banner helper with both flags false, then
            // handles the stage named by supplicant.
            ManagerGoogle.Instance.ShowFullscreenBanner(false, false);

            if (supplicant == "backGround")
            {
                // Switches the car to the damages of its other side and flips the scene for the
                // second pair of entries.
                currentCar.AssignDamageNextSide();
                ChangeBackGround_2();
            }
            // Reached after the jack has lifted the car. It switches to the wheel-change camera
            // and prepares the screw stage with the panel bolts hidden.
            if (supplicant == "changeWheel")
            {
                mainCamera.gameObject.SetActive(false);
                changeWheelCamera.gameObject.SetActive(true);
                currentTool = "screwdriver";

                foreach (SpriteTouchHandler sth in boltsOnPanel)
                {
                    sth.gameObject.SetActive(false);
                }

                string taskBolt = string.Empty;
                string taskShowImg = string.Empty;

                // A Broken wheel starts with unscrewing under the screwdriver hint. A
                // Wheel_N_Bolts damage starts with screwing bolts and shows the first N panel
                // bolts.
                if (infoCurrentDamage[2] == "Broken")
                {
                    taskBolt = "unscrew";
                    taskShowImg = "screwdriver";
                }
                else
                {                   
                    taskBolt = "bolts";
                    taskShowImg = "bolt_rightSide";

                    var numberBolts = infoCurrentDamage[3].ParseString();

                    // Shows panel bolts from index 0 and stops once N are shown. "Wheel_2_Bolts"
                    // gives N = 2 and activates indices 0 and 1, and no more than four are ever
                    // shown.
                    for (int i = 0; i < 4; i++)
                    {
                        boltsOnPanel[i].gameObject.SetActive(true);
                        numberBolts--;

                        if (numberBolts == 0)
                        {
                            break;
                        }
                    }
                }

                screwManager.StartWork(currentCar.Bolts, taskShowImg, taskBolt);
            }
            // Back from the wheel change with the main camera and the jack controls and their down
            // hint. liftCar is still false, so the next CarDown ends the task.
            if (supplicant == "overChangeWheel")
            {
                mainCamera.gameObject.SetActive(true);
                changeWheelCamera.gameObject.SetActive(false);

                jackControlPanel.ShowHelpFinger("bottom");
                jack.Switch(true);
                currentTool = "jack";
            }
            // Queue empty: the tools go back on the panel, the scene flips back, the driver is
            // shown happy and the car leaves.
            if (supplicant == "GameOver")
            {
                toolsPanel.ReturnItemOnPanel(string.Empty);
                ChangeBackGround_2();
                currentCar.HappyDriverInCar();
                CarMoveAway();
            }
        }

        /// <summary>
        /// For each unscrewed bolt, the panel bolt with the same name appears but stays switched
        /// off, and the bolt on the car is hidden.
        /// </summary>
        private void ScreweBolt(string state, GameObject bolt)
        {            
            if (state == "unscrew")
            {
                foreach (SpriteTouchHandler sth in boltsOnPanel)
                {                    
                    if (sth.name == bolt.name)
                    {
                        AudioController.PlaySound("knopka");
                        sth.gameObject.SetActive(true);                                                          
                        sth.TurnOff(true);

                        break;
                    }
                }
                bolt.SetActive(false);
            }
        }

        /// <summary>
        /// On release of a wheel finger the worker starts the swap, and the handler is kept for its
        /// callbacks. Fingers and panel bolts are locked until the new wheel is on.
        /// </summary>
        private void ChangedWheel_1(SpriteTouchHandler handler)
        {
            worker.PutNewWheel();
            tempHandler = handler;

            //выкл колеса, выкл болты.
            foreach (FingerSwipe fs in currentCar.Fingers)
            {
                fs.Off();
            }
            foreach (SpriteTouchHandler sth in boltsOnPanel)
            {
                sth.TurnOff(true);
            }
        }
        /// <summary>
        /// убирает колесо.
        /// </summary>
        private void ChangedWheel_2()
        {
            // tempHandler must have been set by ChangedWheel_1; the part of its name before the
            // first '_' is the wheel name.
            var str = tempHandler.name.Split('_');
            string nameWheel = str[0];
            currentCar.AssignWheel(nameWheel, "zero");
        }
        /// <summary>
        /// надевает колеса.
        /// </summary>
        private void ChangedWheel_3()
        {
            var str = tempHandler.name.Split('_');
            string nameWheel = str[0];
            // With the new wheel on, the bolt-screwing stage starts and the panel bolts are
            // unlocked for it.
            currentCar.AssignWheel(nameWheel, "new");

            AudioController.PlaySound("n-67");
            screwManager.StartWork(currentCar.Bolts, "bolt_rightSide", "bolts");
            foreach (SpriteTouchHandler sth in boltsOnPanel)
            {
                sth.TurnOff(false);
            }
        }
        /// <summary>
        /// Обработчик событий уведомлений от отвертки.
        /// Screw - переход к опусканию машины, 
        /// иначе включаются колеса для смены.
        /// </summary>
        private void ScrewdriverFinishedWorking(string state)
        {            
            // A "screw" result ends the wheel change with the overChangeWheel fade after 0.8 s.
            // Any other result unlocks the wheel fingers so a wheel can be picked for the swap.
            if (state == "screw")
            {
                DOVirtual.DelayedCall(0.8f, () => {
                    fadeScreen.Fade_Screen_2("overChangeWheel");
                });
            }
            else
            {
                foreach (FingerSwipe fs in currentCar.Fingers)
                {
                    fs.On();
                }
            }
        }

        /// <summary>
        /// The compressor reports a normal tyre, so it is switched off and the next entry starts.
        /// </summary>
        private void FinishedPumping()
        {
            compressor.Switch(false, WheelState.Normal);
            NewTask();
        }

        /// <summary>
        /// Chooses the voice clip for the current damage. BlowAway and Pumped also show the
        /// compressor hint finger at the top or bottom.
        /// </summary>
        private void PlayAudio()
        {
            string temp = string.Empty;
            // Wheel damage plays one clip, then, after its length plus 0.05 s, a second clip
            // chosen by the bolt count "1", "2" or "3". It returns before the shared PlaySound
            // call.
            if (infoCurrentDamage[2].Equals("Wheel"))
            {
                float timePlay = AudioController.GetClipLenght("n-61");
                AudioController.PlaySound("n-61");

                if (infoCurrentDamage[3] == "1")
                {
                    temp = "n-64";                    
                }
                if (infoCurrentDamage[3] == "2")
                {
                    temp = "n-63";
                }
                if (infoCurrentDamage[3] == "3")
                {
                    temp = "n-62";
                }

                DOVirtual.DelayedCall(timePlay + 0.05f, () => AudioController.PlaySound(temp));

                return;
            }
            if (infoCurrentDamage[2].Equals("BlowAway"))
            {
                temp = "n-59";
                compressorControlPanel.ShowHelpFinger("top");
            }
            if (infoCurrentDamage[2].Equals("Pumped"))
            {
                temp = "n-58";
                compressorControlPanel.ShowHelpFinger("bottom");
            }
            if (infoCurrentDamage[2].Equals("Broken"))
            {
                temp = "n-60";
            }

            AudioController.PlaySound(temp);
        }
    }
}
