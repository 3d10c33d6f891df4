/*
 * Runs the car repair mini-game and acts as a static singleton. StartNewGame waits one second,
 * then GetNewCar picks a random car, marks its damage, plays arrival audio and sends it in. When
 * the car raises Order, MakeOrder either shows the motor-fix button or goes to MotorFixed, which
 * drives the car away and raises GameOverEvent. In the parts flow, broken parts dropped near the
 * trashcan are discarded. Once all are gone the new-parts panel opens, and parts chosen there are
 * dragged onto matching slots. When no part is still broken the car leaves and the reward is
 * counted.
 */
using System;
using DG.Tweening;
using OBTAVEL_Prototype;
using UnityEngine;
using UnityEngine.UI;

namespace Workshop
{
    public class CarRepairsManager : MonoBehaviour
    {
        private const string newDetailTag = "newDetail";
        private const string brokenDetailTag = "brokenDetail";

        /// <summary>
        /// Pool of cars. Each one's Order, CarLeft and part TouchUpEvent events are wired in
        /// OnEnable, and GetNewCar picks from it by random index.
        /// </summary>
        [SerializeField]
        private System.Collections.Generic.List<Car> cars;
        [SerializeField]
        private Trashcan trashcan;
        /// <summary>
        /// World-space distance from the trashcan within which a dropped broken part counts as
        /// thrown away.
        /// </summary>
        [SerializeField]
        private float radiusTrashcan;        
        [SerializeField]
        private Text money;
        [SerializeField]
        private KitDetails[] kits;
        [SerializeField]
        private PanelController panel;
        [SerializeField]
        private NewDetailController newDetail;
        [SerializeField]
        private ChooseDetail[] ButtonsDetails;
        [SerializeField]
        private SpriteTouchHandler ButtonFixMotor;
        [SerializeField]
        private Counter counter;
        /// <summary>
        /// Amount passed to counter.Calculation once every broken part has been replaced.
        /// </summary>
        [SerializeField]
        private int reward;
        /// <summary>
        /// When true, the first car of the session plays the scene's intro audio instead of a
        /// random client line.
        /// </summary>
        [SerializeField]
        private bool audioPlay;
        
        
        /// <summary>
        /// Panel button whose detail is being dragged. It is cleared on a successful fit, so only a
        /// failed drop brings that button back.
        /// </summary>
        private ChooseDetail currentButtonNewDetailPanel;
        private KitDetails kit;
        private Car car;
        private Sequence seq;
        /// <summary>
        /// Stored by StartNewGame and exposed through Tasks; nothing else in this class reads it.
        /// </summary>
        private int tasks;
        /// <summary>
        /// Broken parts thrown away for the current car. It is reset inside the delayed callback
        /// once it reaches car.QuantityBrokenDetails.
        /// </summary>
        private int quantityDetailsInTrashcan;
        private static CarRepairsManager instance;
        /// <summary>
        /// True while a new detail is being dragged. It blocks ChooseDetail from picking a second
        /// one until the first is fitted or sent back.
        /// </summary>
        private bool chooseDetail;
        /// <summary>
        /// Set in Start, and cleared by GetNewCar the first time it plays the intro audio.
        /// </summary>
        private bool firstStart;

        /// <summary>
        /// Raised after the car has finished leaving and has been deactivated.
        /// </summary>
        public Action GameOverEvent;
        /// <summary>
        /// Raised with true when the motor-fix button is released. Listeners decide what the motor
        /// repair does next.
        /// </summary>
        public Action<bool> FixMotorButtonPressedEvent;

        public static CarRepairsManager Instance
        {
            get
            {
                return instance;
            }
        }
        public int Tasks
        {
            get
            {
                return tasks;
            }
        }
        public Car Car
        {
            get
            {
                return car;
            }
        }
        
        /// <summary>
        /// Sets the static instance in Awake, so other scripts can use Instance from their Start
        /// onward.
        /// </summary>
        void Awake()
        {
            instance = this;
        }
        void Start()
        {
            firstStart = true;
        }
        /// <summary>
        /// Subscriptions made here are removed one for one in OnDisable, so disabling and
        /// re-enabling does not double the handlers.
        /// </summary>
        void OnEnable()
        {
            foreach (var item in cars)
            {
                item.Order += MakeOrder;
                item.CarLeft += CarMoveAway;
            }

            foreach (var item in cars)
            {
                foreach (var controller in item.brokenDetails)
                {
                    controller.TouchUpEvent += ControllerBrokenDetail;
                }
            }

            //Кнопки выбора новой детали
            foreach (var item in ButtonsDetails)
            {
                item.ButtonPress += ChooseDetail;
                item.TouchUpEvent += ControllerNewDetail;                
            }
            //Кнопка запуска мотора
            ButtonFixMotor.ObjTouchUp += FixMotorButton;
        }
        void OnDisable()
        {
            foreach (var item in cars)
            {
                item.Order -= MakeOrder;
                item.CarLeft -= CarMoveAway;
            }

            foreach (var item in cars)
            {
                foreach (var controller in item.brokenDetails)
                {
                    controller.TouchUpEvent -= ControllerBrokenDetail;
                }
            }

            //Кнопки выбора новой детали
            foreach (var item in ButtonsDetails)
            {
                item.ButtonPress -= ChooseDetail;
                item.TouchUpEvent -= ControllerNewDetail;                
            }
            //Кнопка запуска мотора
            ButtonFixMotor.ObjTouchUp -= FixMotorButton;
        }
        /// <summary>
        /// Stores the task count and delays the first car by one second through DOVirtual.
        /// </summary>
        public void StartNewGame(int tasks)
        {
            this.tasks = tasks;            
            DOVirtual.DelayedCall(1f, GetNewCar);
        }
        /// <summary>
        /// Handles release of a broken part. A drop within radiusTrashcan discards it and counts
        /// it; any other drop sends it back with TurnBack.
        /// </summary>
        public void ControllerBrokenDetail(DetailsController controller)
        {
            TutorialManager.Instance.SetState(gameState.carRepairBrokenDetails);

            float dist = Vector3.Distance(controller.transform.position, trashcan.transform.position);
            if (dist <= radiusTrashcan)
            {
                // играем звук выброса детали
                int rnd = UnityEngine.Random.Range(1, 4);
                // Random.Range with ints excludes the upper bound, so rnd is 1 to 3 and picks one
                // of three trash sounds.
                AudioController.PlaySound("trash_" + rnd);

                controller.HideObj(trashcan.transform.position);

                quantityDetailsInTrashcan++;

                // если уже выбросили все детали
                if (quantityDetailsInTrashcan >= car.QuantityBrokenDetails)
                {
                    // Uses >= so the switch to the new-parts stage fires once the count reaches
                    // the car's broken-part total. After a one-second delay it resets the count,
                    // swaps the trashcan for the panel and hides the leftover broken parts.
                    DOVirtual.DelayedCall(1f, () =>
                    {
                        // сбрасываем колличество
                        quantityDetailsInTrashcan = 0;

                        trashcan.HideTrashcan();
                        panel.ShowPanel();

                        AudioController.PlayStream(AudioController.ReaderSource, "n-49", false, true);

                        // прячем сломанные детали
                        car.HideAllBrokenDetails();

                        TutorialManager.Instance.SetState(gameState.carRepairNewDetails);
                    });
                }

                // Marks the slot as empty. ControllerNewDetail only fits a new part into a slot
                // whose onCar is false.
                controller.onCar = false;
            }
            else
            {
                controller.TurnBack();
            }
        }
        /// <summary>
        /// Handles release of the dragged new detail. It tests each part slot within 2 units of the
        /// slot's StartPosition, then checks whether the car is finished, then returns the detail
        /// if nothing accepted it.
        /// </summary>
        void ControllerNewDetail()
        {
            TutorialManager.Instance.SetState(gameState.carRepairNewDetails);

            newDetail.StopDrag();

            bool turnBack = true;


            foreach (var item in car.brokenDetails)
            {
                float dist = Vector3.Distance(newDetail.transform.position, item.StartPosition);

                // если деталь в порядке
                if (dist <= 2 && newDetail.Type == item.type && !item.broken)
                {
                    AudioController.PlaySound("Error");
                    print("Данная деталь в порядке и замене не подлежит");
                    break;
                }               

                // The slot must be broken and already emptied into the trashcan (onCar false). The
                // detail snaps to StartPosition, the slot is marked fitted and not broken, and the
                // car shows the intact attachment.
                if (dist <= 2 && newDetail.Type == item.type && !item.onCar)
                {
                    turnBack = false;
                    currentButtonNewDetailPanel = null;
                    item.onCar = true;
                    item.broken = false;

                    newDetail.transform.position = item.StartPosition;
                    newDetail.TurnBack();

                    //включаем новую часть
                    car.ShowNewDetail(newDetail.Type);

                    //Деталь установлена
                    chooseDetail = false;
                    break;
                }
            }

            // проверка на то, все ли сломанные детали заменили на новые
            bool lastCheck = true;
            // Runs after every drop, including failed ones. It stops at the first part still
            // flagged broken.
            foreach (var item in car.brokenDetails)
            {
                if (item.broken)
                {
                    print(item.name);
                    lastCheck = false;
                    break;
                }
            }
            // Every part is repaired, so the panel closes, the car leaves, the reward is counted
            // and every detail button is restored to full size.
            if (lastCheck) 
            {
                panel.HidePanel();
                car.MoveAway();
                counter.Calculation(reward);
                foreach (var item in ButtonsDetails)
                {
                    if (item.transform.localScale != Vector3.one)
                    {
                        item.transform.localScale = Vector3.one;
                    }
                }

                TutorialManager.Instance.SetState(gameState.carMoveAway);
				
            }      
                

            // No slot accepted the detail. The detail goes back, another choice is allowed, and
            // the chosen button is shown again.
            if (turnBack)
            {
                newDetail.TurnBack();
                chooseDetail = false;
                //Возвращаем в панель
                if (currentButtonNewDetailPanel != null)
                {
                    currentButtonNewDetailPanel.transform.localScale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// Handler for the car's Order event. With a broken motor it waits for the fix button;
        /// otherwise it finishes straight away.
        /// </summary>
        private void MakeOrder()
        {
            if (car.BrokenMotor)
            {
                ButtonFixMotor.gameObject.SetActive(true);

                AudioController.PlayStream(AudioController.ReaderSource, "n-42", false, true);

                TutorialManager.Instance.SetState(gameState.carRepairBrokenMotorFixButton);
            }
            else
            {                
                MotorFixed();
            }
        }

        /// <summary>
        /// Plays the driver's reactions, then two seconds later switches off the tutorial and sends
        /// the car away.
        /// </summary>
        public void MotorFixed()
        {
            car.HappyDriverInCar();
            car.DriverWaving();
            DOVirtual.DelayedCall(2, () =>
            {
                TutorialManager.Instance.SwitchOff();
                CarMoveAway();
            });
        }

        /// <summary>
        /// Hides the button so it cannot be pressed twice, then hands control to
        /// FixMotorButtonPressedEvent listeners.
        /// </summary>
        private void FixMotorButton(SpriteTouchHandler obj)
        {            
            ButtonFixMotor.gameObject.SetActive(false);

            if (FixMotorButtonPressedEvent != null)
            {
                FixMotorButtonPressedEvent(true);
            }
        }

        /// <summary>
        /// Hides the fix button and stops the current car's smoke. It is called from outside once
        /// the motor work is done.
        /// </summary>
        public void HideFixMotorButton()
        {
            ButtonFixMotor.gameObject.SetActive(false);
            car.HideSmoke();
        }
        /// <summary>
        /// Returns without doing anything when the pool is empty, so car keeps its previous value.
        /// </summary>
        private void GetNewCar()
        {
            if (cars.Count == 0)
            {
                return;
            }

            // The int overload excludes the upper bound, so rnd is a valid index from 0 to
            // cars.Count - 1.
            int rnd = UnityEngine.Random.Range(0, cars.Count);

            car = cars[rnd];            

            // Holds only code 2, so each car arrives with just a broken motor and a
            // quantityBrokenDetails of 1.
            var list = new System.Collections.Generic.List<int>
            {
                2
            };
            
            // The intro audio plays once per session, and only when audioPlay is set. Every other
            // arrival gets one of three random client lines.
            if (audioPlay)
            {
                if (firstStart)
                {
                    firstStart = false;
                    GameManagerBase<GameManager>.PlayAudio(Scenes.Workshop, () => 
                    {
                        Debug.Log("Audio Workshop");
                    });
                }
                else
                {
                    newClientAudio();
                }
            }
            else
            {
                newClientAudio();
            }

            // Damage is applied before GetCar, so the car drives in already showing its broken
            // state and smoke.
            car.SetBrokenDetails(list);
            car.GetCar();
            car.SadDriverInCar();
        }
        /// <summary>
        /// Shared by the CarLeft event and MotorFixed. When the "Riding" exit completes, the car is
        /// deactivated and GameOverEvent is raised.
        /// </summary>
        private void CarMoveAway()
        {
            car.MoveAway("Riding", () =>
            {
                car.gameObject.SetActive(false);

                if (GameOverEvent != null)
                {
                    GameOverEvent();
                }
            });
        }
        /// <summary>
        /// Handler for a detail button press. A DetailID such as "X-roof" is accepted only when "X"
        /// equals car.CarrId and no other detail is being dragged.
        /// </summary>
        private void ChooseDetail(ChooseDetail detail)
        {
            // Finds the kit whose KitId matches the car. If none matches, kit keeps whatever it
            // held before.
            foreach (var item in kits)
            {
                if (item.KitId == car.CarrId)
                {
                    kit = item;
                    break;
                }
            }
            // DetailID is split on the hyphen. The part after it selects the sprite and Type; a
            // name outside the five cases leaves both unchanged but still starts the drag.
            var detailId = detail.DetailID.Split('-');

            if (detailId[0] == car.CarrId && !chooseDetail)
            {
                chooseDetail = true;

                switch (detailId[1])
                {
                    case "trunk":
                        newDetail.Ren.sprite = kit.Trunk;
                        newDetail.Type = DetailType.trunk;
                        break;
                    case "roof":
                        newDetail.Ren.sprite = kit.Roof;
                        newDetail.Type = DetailType.roof;
                        break;
                    case "hood":
                        newDetail.Ren.sprite = kit.Hood;
                        newDetail.Type = DetailType.hood;
                        break;
                    case "bottom":
                        newDetail.Ren.sprite = kit.Bottom;
                        newDetail.Type = DetailType.bottom;
                        break;
                    case "door":
                        newDetail.Ren.sprite = kit.Door;
                        newDetail.Type = DetailType.door;
                        break;
                }
               
                newDetail.StartDrag();
                currentButtonNewDetailPanel = detail;
                // Shrinking the button to zero hides it while its detail is dragged.
                // ControllerNewDetail restores it to Vector3.one on a failed drop or when the car
                // is done.
                detail.transform.localScale = Vector3.zero;
            }                   
            else
            {
                // если деталь не подходит или деталь уже выбрана
                int rnd = UnityEngine.Random.Range(1, 4);
                AudioController.PlayStream(AudioController.ReaderSource, "mistake_" + rnd, false, true);

                print("Эта деталь не подходит, для этой машины");
            }
        }

        private void newClientAudio()
        {
            // Random.Range(0, 3) yields 0 to 2, so one of the three arrival lines always plays and
            // the default branch is not reached.
            int rnd = UnityEngine.Random.Range(0, 3);

            switch (rnd)
            {
                case 0:// играем звук прибытия машины
                    playAudio("n-17");
                    break;
                case 1:
                    playAudio("n-18");
                    break;
                case 2:
                    playAudio("n-19");
                    break;
                default:
                    break;
            }
        }

        private void playAudio(string name)
        {
            AudioController.PlayStream(AudioController.ReaderSource, name, false, true);
        }
    }
}
