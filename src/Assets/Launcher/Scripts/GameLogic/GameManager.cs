/*
 * Runs one refueling round of the Refill scene, linking the car, pistols, fuel machine, fade
 * screen and payment screens through events subscribed in Start. A car's order stores the fuel
 * type and amount and slides the pistol panel in. A correct pistol drop starts the worker
 * animation, whose end opens the fuel machine. The end of filling fades to checkout, either the
 * card terminal or the checkout screen. Payment fades back to the station, and the car's departure
 * calls NewCar again, which ends the scene once countQuest reaches zero.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using DG.Tweening;
using OBTAVEL_Prototype;
using UnityEngine.UI;
using Spine;


namespace Refill
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField]
        private Car car;
        [SerializeField]
        private List<PistolController> pistolControllers;
        [SerializeField]
        private GasStationManager gasStationManager;
        [SerializeField]
        private Camera mainCamera;
        [SerializeField]
        private Transform startCameraPoint;
        [SerializeField]
        private Transform endCameraPoint;
        [SerializeField]
        private Transform gasStationPoint;
        [SerializeField]
        private Transform pistolPanalPosition;
        [SerializeField]
        private Transform pistolPanel;
        [SerializeField]
        private ParticleSystem congratulation;
        [SerializeField]
        private ParticleSystem wellDone;
        [SerializeField]
        private ParticleSystem stars;
        [SerializeField]
        private GameObject pistol;
        [SerializeField]
        private Cloud cloud;
        [SerializeField]
        private bool audioPlay;
        [SerializeField]
        private FadeScreen fadeScreen;
        [SerializeField]
        private GameObject gasStation;
        [SerializeField]
        private GameObject checkOut;
        [SerializeField]
        private TerminalManager terminalManager;
        


        /// <summary>
        /// Panel position recorded in Start, before any tween moves it; CheckPistol slides the
        /// panel back to it.
        /// </summary>
        private Vector3 pistolPanelStartPosition;

        private PistolController currentController;

        private Sequence seq;

        /// <summary>
        /// Fuel type of the current order, set in GetOrder and compared with the dropped pistol's
        /// type in CheckPistol.
        /// </summary>
        private FuelType type;

        private int quantityFuel;

        /// <summary>
        /// Cars left to serve. Starting at 1, the first NewCar serves one car and the next NewCar
        /// ends the scene.
        /// </summary>
        private int countQuest = 1;

        /// <summary>
        /// Set by the first Awake only; GasStationManager.ShowMachine reads QuantityFuel through
        /// Instance.
        /// </summary>
        private static GameManager instance;

        private Vector2 startScalePanelPistal;

        /// <summary>
        /// firstStart makes the intro clip play instead of a client line, and only on the first
        /// NewCar when audioPlay is set.
        /// </summary>
        private bool firstQuest, firstStart;

        private int payment;

        public int QuantityFuel
        {
            get
            {
                return quantityFuel;
            }
        }

        public static GameManager Instance
        {
            get
            {
                return instance;
            }
        }

        private void Awake()
        {
            firstQuest = true;
            firstStart = true;
            if (instance == null)
            {
                instance = this;
            }
        }

        // Use this for initialization
        void Start()
        {
            // The subscriptions are the only links between the steps of a round, so each handler
            // below runs when its source raises the event.
            AnimationManager.Instance.CurrentAnimationEnd += AnimationEnd;
            AnimationManager.Instance.WorkerFinishJob += CarMoveAway;

            car.OrderEvent += GetOrder;
            car.CarLeft += NewCar;

            gasStationManager.FillingEndEvent += FillingEnd;

            terminalManager.FinishedEvent += OnPayOk;
            CheckOutController.OnPayOk += OnPayOk;

            fadeScreen.ScreenIsBlack += FadeScreenHandler;
            fadeScreen.FadeComplite += FadeScreenComplite;

            foreach (var controller in pistolControllers)
            {
                controller.TouchUpEvent += CheckPistol;
            }

            // Must be read before GetOrder tweens the panel, or the return position would be
            // wrong.
            pistolPanelStartPosition = pistolPanel.position;

            mainCamera.transform.position = startCameraPoint.position;
            // The camera pans for 5 seconds while NewCar below brings in the first car.
            mainCamera.transform.DOMove(endCameraPoint.position, 5f);

            NewCar();
        }

        void OnDestroy()
        {
            AnimationManager.Instance.CurrentAnimationEnd -= AnimationEnd;
            AnimationManager.Instance.WorkerFinishJob -= CarMoveAway;

            car.OrderEvent -= GetOrder;
            car.CarLeft -= NewCar;

            gasStationManager.FillingEndEvent -= FillingEnd;

            terminalManager.FinishedEvent -= OnPayOk;
            CheckOutController.OnPayOk -= OnPayOk;

            fadeScreen.ScreenIsBlack -= FadeScreenHandler;
            

            foreach (var controller in pistolControllers)
            {
                controller.TouchUpEvent -= CheckPistol;
            }
        }

        

        /// <summary>
        /// Runs once the GameOver fade has finished and the station is visible again.
        /// </summary>
        private void FadeScreenComplite(string obj)
        {
            if (obj == "GameOver")
            {
                cloud.HideCloud();
                AnimationManager.Instance.WorkerMoveBack();
            }

        }

        /// <summary>
        /// Runs while the screen is fully black, so the swap between station and payment screens is
        /// hidden.
        /// </summary>
        private void FadeScreenHandler(string obj)
        {
            if (obj == "GameOver")
            {
                gasStation.SetActive(true);
                checkOut.SetActive(false);
                terminalManager.HideTerminal();
            }

            if (obj == "CheckOut")
            {
                gasStation.SetActive(false);
                // The settings decide whether payment uses the card terminal or the checkout
                // screen.
                var task = GameSettings.TaskForRefill();
                if (task == "terminal")
                {
                    // The float price is truncated, so 12.7 becomes 12 on the terminal.
                    terminalManager.StartGame((int)gasStationManager.Price);
                }
                else
                {
                    checkOut.SetActive(true);
                }
            }
        }

        /// <summary>
        /// The terminal and the checkout screen both end here, so either payment path returns to
        /// the station the same way.
        /// </summary>
        private void OnPayOk()
        {
            print("Well done!!!");
            fadeScreen.Fade_Screen("GameOver");
        }

        /// <summary>
        /// Called from Start and again on CarLeft. With countQuest starting at 1, the first call
        /// brings a car and the second marks the task complete and loads the Hangar scene.
        /// </summary>
        public void NewCar()
        {          
            if (countQuest == 0)
            {
                print("Game Over");
                TaskIsComplete();
                SceneLoader.Instance.SwitchToScene(Scenes.Hangar);
            }
            else
            {
                #region NewCarAudio

                // When audioPlay is off, every car gets a random client line and the intro clip
                // never plays.
                if (audioPlay)
                {
                    if (firstStart)
                    {
                        firstStart = false;
                        GameManagerBase<GameManager>.PlayAudio(Scenes.Refill, () => { print("Audio Refill"); });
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

                #endregion

                car.GetCar();
                countQuest--;
            }
        }

        public void CarMoveAway()
        {
            car.MoveAway();
        }

        /// <summary>
        /// Raised by the car. It stores the order for CheckPistol, and ShowMachine reads
        /// quantityFuel later.
        /// </summary>
        private void GetOrder(FuelType fuelType, int quantity)
        {
            type = fuelType;
            quantityFuel = quantity;
            cloud.ShowCloudType(fuelType);

            // After a 1.5 second pause the panel slides in over 1 second. Pistols get their
            // colliders and Working flag only on arrival, so they cannot be dragged while the
            // panel moves.
            pistolPanel.DOMove(pistolPanalPosition.position, 1f).SetDelay(1.5f).OnComplete(() =>
            {
                AudioController.PlayStream(AudioController.ReaderSource, "n-27", false, true);
                foreach (var controller in pistolControllers)
                {
                    controller.col.enabled = true;
                }
                foreach (var controller in pistolControllers)
                {
                    controller.Working = true;
                }
                TutorialManager.Instance.SetState(gameState.makeOrder);
                AudioController.PlayStream(AudioController.ReaderSource, "n-28", false, true);
                showPistol();
            });
        }

        private void FillingEnd()
        {
            fadeScreen.Fade_Screen("CheckOut");
        }

        /// <summary>
        /// Raised when a pistol is released. A drop within 3 world units of the tank with the
        /// ordered type is accepted. A wrong type plays a mistake clip, and a drop too far away
        /// just returns the pistol; in both cases the tutorial is re-armed.
        /// </summary>
        private void CheckPistol(PistolController controller)
        {
            TutorialManager.Instance.SwitchOff();
            float distanceToTank = Vector2.Distance(controller.transform.position, car.Tank.position);

            if (distanceToTank < 3)
            {
                if (controller.type == type)
                {
                    // Turning every pistol off stops a second drop while the worker animation
                    // runs.
                    foreach (var cont in pistolControllers)
                    {
                        cont.Working = false;
                    }

                    currentController = controller;
                    var cameraFOV = mainCamera.orthographicSize;

                    AudioController.PlaySound("StarsSound");
                    stars.Play();
                    controller.TurnPistolBack();
                    AnimationManager.Instance.WorkerMakeJob(currentController.type);

                    // After 1 second the panel slides back over 1 second, and the pistol object is
                    // then hidden.
                    pistolPanel.DOMove(pistolPanelStartPosition, 1f).SetDelay(1f).OnComplete(() =>
                    {
                        controller.TurnPistolBack();
                        hidePistol();
                    });
                }
                else
                {
                    // The int overload excludes the upper bound, so num is 1, 2 or 3.
                    int num = UnityEngine.Random.Range(1, 4);
                    AudioController.PlayStream(AudioController.ReaderSource, "mistake_" + num, false, true);
                    TutorialManager.Instance.SetState(gameState.makeOrder);
                    controller.TurnPistolBack();
                }
            }
            else
            {
                controller.TurnPistolBack();
                TutorialManager.Instance.SetState(gameState.makeOrder);
            }
        }

        /// <summary>
        /// Only the end of AssistantForCarUp matters; it opens the fuel machine and moves the
        /// tutorial on to filling.
        /// </summary>
        private void AnimationEnd(TrackEntry trackEntry)
        {
            if (trackEntry.Animation.Name == "AssistantForCarUp")
            {
                var cameraFOV = mainCamera.orthographicSize;

                gasStationManager.ShowMachine();

                TutorialManager.Instance.SetState(gameState.fillingMachine);
                return;
            }
        }

        private void showPistol()
        {
            pistol.SetActive(true);
        }

        private void hidePistol()
        {
            pistol.SetActive(false);
        }

        private void newClientAudio()
        {
            // The int overload returns 0, 1 or 2, so one of the three clips always plays.
            int randomValue = Random.Range(0, 3);
            switch (randomValue)
            {
                case 0:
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

        private void TaskIsComplete()
        {
            GameSettings.TaskIsComplete();
        }
    }
}
