/*
 * Runs the painting scene. Each new car is randomly made either a whole car to repaint or a broken
 * car whose details are replaced first. It then goes through colour choice, a platform trip up for
 * spraying and back down, payment and departure. Events from the car, colour panel, spray,
 * platform and control panel are subscribed in OnEnable, and AnimationManager driver events in
 * Start, so most progress arrives through handlers here. The painted flag splits the platform
 * trip: the top stop before painting opens the spray view, and the bottom stop after painting pays
 * and releases the car. For broken cars, CreateList must run before ViewTopPanel, which consumes
 * the list it builds.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL_Prototype;
using UnityEngine;

namespace Painting
{
    public class GameManager : GameManagerBase<GameManager>
    {

        #region SerialField
        [SerializeField]
        private Camera cameraMain;

        [SerializeField]
        private PanelController panel;

        [SerializeField]
        public GameObject m_Bin;

        [SerializeField]
        public GameObject m_Grinder;

        [SerializeField]
        private SprayController sprayController;

        [SerializeField]
        private PlatformManager platformManager;

        [SerializeField]
        private SpriteRenderer screenSprite;

        [SerializeField]
        private Counter moneyCounter;

        [SerializeField]
        private ControlPanel controlPanel;

        [SerializeField]
        private GameObject m_TopPanel;

        [SerializeField, Header("Transforms")]
        private Transform cameraPoint;
        [SerializeField]
        private Transform door;
        [SerializeField]
        private Transform pointOpenDoor;
        [SerializeField]
        private Transform pointCloseDoor;
        [SerializeField]
        private Transform startPointCamera;
        [SerializeField]
        private Transform endPointCamera;
        [SerializeField]
        private Transform m_BinFinishPosition;
        [SerializeField]
        private Transform m_BinStartPosition;

        [SerializeField]
        private Transform m_TopPanelFinishPosition;
        [SerializeField]
        private Transform m_TopPanelStartPosition;

        [SerializeField]
        private Transform m_GrinderStartPosition;
        #endregion
        public AudioClip m_SoundGrinder;

        public SnapScrollRect m_ScrollRect;
        public RectTransform[] m_DetailsRT;
        /// <summary>
        /// Indices into m_DetailsRT that CreateList fills and ViewTopPanel empties while placing
        /// each icon, so the list is empty again after every ViewTopPanel call.
        /// </summary>
        private List<int> m_listOfDetailsID;
        /// <summary>
        /// Recorded in Start so PaintingFinish can zoom back out after ShowMask sets the size to
        /// 3.5.
        /// </summary>
        private float startCameraSize;
        private Sequence seq;
        /// <summary>
        /// The car field cast to CarPainting in OnEnable; used wherever a CarPainting-only event or
        /// method is needed.
        /// </summary>
        private CarPainting c;
        /// <summary>
        /// Cleared by NewCar and set by PaintingFinish; the platform end handlers read it to tell
        /// the trip up for spraying from the trip down after it.
        /// </summary>
        private bool painted;

        /// <summary>
        /// Chosen in NewCar with about even odds; MakeOrder, ColorChoose, DriverBack and
        /// PlatformLowestPosition branch on it.
        /// </summary>
        private bool m_TypeOfGame;///True - CarPainting, False - BrokenCarPainting

        public Action ViewTopPanelEvent;
        /// <summary>
        /// Pool of icon indices outside the car's own list, from which CreateList draws four extra
        /// icons.
        /// </summary>
        private List<int> temp;


        public SprayController GetSpray()
        {
            return sprayController;
        }
        public bool GameType
        {
            get { return m_TypeOfGame; }
        }
  

        /// <summary>
        /// The cast into c comes before the subscriptions that use it. OnDisable removes each
        /// handler added here plus the two AnimationManager handlers added in Start.
        /// </summary>
        void OnEnable()
        {
            Debug.Log("Enable");
            car.Order += MakeOrder;
            c = car as CarPainting;
            c.PaintingEndEvent += PaintingFinish;
            car.CarLeft += CarMoveAway;
            c.CarCreateObjToPaint += SetMaskInSpray;
            panel.ButtonPressEvent += ColorChoose;
            sprayController.Spraying += FirstSpraying;
            platformManager.PlatformLowestPosition += PlatformLowestPosition;
            platformManager.PlatformHighestPosition += PlatformHighestPosition;
            controlPanel.StartControlEvent += controlPanelStartControl;
            controlPanel.GameStageEvent += gameStageHandler;
        }

        void OnDisable()
        {
            Debug.Log("Disable");
            car.Order -= MakeOrder;
            c.PaintingEndEvent -= PaintingFinish;
            car.CarLeft -= CarMoveAway;
            c.CarCreateObjToPaint -= SetMaskInSpray;
            panel.ButtonPressEvent -= ColorChoose;
            sprayController.Spraying -= FirstSpraying;
            AnimationManager.Instance.DriverWalksAway -= PlatformMovement;
            AnimationManager.Instance.DriverBackEvent -= DriverBack;
            platformManager.PlatformLowestPosition -= PlatformLowestPosition;
            platformManager.PlatformHighestPosition -= PlatformHighestPosition;
            controlPanel.StartControlEvent -= controlPanelStartControl;
            controlPanel.GameStageEvent -= gameStageHandler;

        }

        void Start()
        {
            Debug.Log("Start");
            instance = this;
            // These two handlers are added here rather than in OnEnable, but they are still
            // removed in OnDisable.
            AnimationManager.Instance.DriverWalksAway += PlatformMovement;
            AnimationManager.Instance.DriverBackEvent += DriverBack;
            countQuest = 0;
            // Camera size and position are stored before any tween moves the camera, giving
            // PaintingFinish the point to return to.
            startCameraSize = cameraMain.orthographicSize;
            startPointCamera.position = cameraMain.transform.position;
            // The first car is created only after the door has finished opening over one second.
            door.DOLocalMoveY(pointOpenDoor.position.y, 1).OnComplete(() => NewCar());
            fq = true;
        }

        /// <summary>
        /// Lays the chosen icons out left to right in random order with a 20-unit gap before each,
        /// sizes their container to fit, sets one scroll snap point per icon and slides the panel
        /// in. Example with widths 100 then 60: first centre 70, running edge 120; second centre
        /// 170, edge 200; container width 220.
        /// </summary>
        public void ViewTopPanel()
        {
            for (int i = 0; i < m_DetailsRT.Length; i++)
            {
                m_DetailsRT[i].gameObject.SetActive(false);
            }
            int count = m_listOfDetailsID.Count;
            int x;
            RectTransform tempRT = null;
            float space = 20f;
            float distance = 0;
            for (int i = 0; i < count; i++)
            {
                // Picking a random remaining entry and removing it at the end of the pass gives a
                // shuffle with no repeats.
                x = UnityEngine.Random.Range(0, m_listOfDetailsID.Count);

                tempRT = m_DetailsRT[m_listOfDetailsID[x]];
                distance += tempRT.sizeDelta.x / 2 + space;

                tempRT.anchoredPosition = new Vector2(distance, -69.55f);

                distance += tempRT.sizeDelta.x / 2;

                Debug.Log(distance + "  |  " + tempRT.sizeDelta.x);
                Debug.Log(tempRT.anchoredPosition + "   " + tempRT.name);

                tempRT.gameObject.SetActive(true);

                m_listOfDetailsID.RemoveAt(x);
            }

            // The parent of the last placed icon is taken as the container for all of them; its
            // width is the last right edge plus one more gap.
            tempRT.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(distance + space, 0);
            m_ScrollRect.InitPoints(count);

            m_TopPanel.transform.DOMove(m_TopPanelFinishPosition.position, 1f);
        }

        public void HideTopPanel()
        {
            m_TopPanel.transform.DOMove(m_TopPanelStartPosition.position, 1f);
        }

        public void HideBin()
        {
            m_Bin.transform.DOMove(m_BinStartPosition.transform.position, 1f);
        }

        /// <summary>
        /// Forwards to the InitBrokenCar component on the current skeleton car, which must carry
        /// one.
        /// </summary>
        public void SetPartOfDetail(string detail)
        {
            c.CurrentSkeletonCar.gameObject.GetComponent<InitBrokenCar>().SetPartOfDetail(detail); ;
        }

        /// <summary>
        /// Returns InitBrokenCar's check: true only when the name matches a broken detail of the
        /// current car and the pointer is within 0.5 world units of that detail's example object.
        /// </summary>
        public bool ChekDetail(string detail)
        {
            return c.CurrentSkeletonCar.gameObject.GetComponent<InitBrokenCar>().ChekDetails(detail);
        }

        public void NextDetail()
        {
            c.NextDetails();
        }

        public override void NewCar()
        {
            Debug.Log("NewCar");
            // When audioPlay and fq are both set, fq is cleared and the Painting scene audio
            // plays; in every other case newClientAudio plays.
            if (audioPlay)
            { 
                if (fq)
                { 
                    fq = false;
                    PlayAudio(Scenes.Painting, () => { print("Audio Painting"); });
                }

                else
                    newClientAudio();
            }
            else
                newClientAudio();
            
            painted = false;
            // There is no previous skeleton when the first car is created, so the hide is skipped.
            if (c.CurrentSkeletonCar != null)
            {
                c.CurrentSkeletonCar.gameObject.SetActive(false);
            }
            // Random.value lies in 0..1, so each car type comes up about half the time.
            if (UnityEngine.Random.value > 0.5f)
            {
                c.GetCar();
                m_TypeOfGame = true;
            }
            else
            {
                c.GetBrokenCar();
                m_TypeOfGame = false;
            }
        }

        /// <summary>
        /// _list holds the detail indices 0-4 still whole. Each missing index is broken and maps to
        /// icon _type * 5 + i, so icons are grouped five per car type; four random other icons are
        /// then added. Example: _type 1 with 2 and 4 missing gives icons 7 and 9 plus four drawn
        /// from the rest.
        /// </summary>
        public void CreateList(List<int> _list, int _type)
        {
            temp = new List<int>();
            m_listOfDetailsID = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                if (!_list.Contains(i))
                {
                    m_listOfDetailsID.Add(_type * 5 + i);
                }
            }

            // Collects every icon not already chosen; it needs at least four entries for the draw
            // below.
            for (int i = 0; i < m_DetailsRT.Length; i++)
            {
                if (!m_listOfDetailsID.Contains(i))
                {
                    temp.Add(i);
                }
            }
            int k;
            for (int i = 0; i < 4; i++)
            {
                k = UnityEngine.Random.Range(0, temp.Count);
                m_listOfDetailsID.Add(temp[k]);
                temp.RemoveAt(k);
            }

            for (int i = 0; i < m_listOfDetailsID.Count; i++)
            {
                Debug.Log(m_DetailsRT[m_listOfDetailsID[i]]);
            }
        }

        /// <summary>
        /// Called by InitBrokenCar once every broken detail is replaced, giving the broken car the
        /// same colour-choice step that MakeOrder gives a whole car.
        /// </summary>
        public void StartPainting()
        {
            HideTopPanel();
            TutorialManager.Instance.SetState(gameStage.choosePaint);
            panel.ShowPanel();
            AudioController.PlayStream(AudioController.ReaderSource, "n-35", false, true);
        }


        /// <summary>
        /// Handles the car's Order event. A broken car instead gets the bin slid in over one
        /// second, and the tutorial is switched off three seconds later. Invoke finds
        /// TurnOffTutorial by name, so renaming that method breaks the call.
        /// </summary>
        protected override void MakeOrder()
        {
            Debug.Log("MakeOrder");
            if (m_TypeOfGame)
            {
                TutorialManager.Instance.SetState(gameStage.choosePaint);
                panel.ShowPanel();
                AudioController.PlayStream(AudioController.ReaderSource, "n-35", false, true);
            }
            else
            {
                m_Bin.SetActive(true);
                m_Bin.transform.DOMove(m_BinFinishPosition.position, 1f);
                TutorialManager.Instance.SetState(gameStage.painting);
                Invoke("TurnOffTutorial",3f);
            }



        }

        private void TurnOffTutorial()
        {
            TutorialManager.Instance.TurnOff();

        }


        /// <summary>
        /// Handles PaintingEndEvent. It returns the camera, hides the spray and sets painted before
        /// restarting the platform, so PlatformLowestPosition acts on the next bottom stop.
        /// </summary>
        private void PaintingFinish()
        {

            Debug.Log("PaintingFinish");

            cameraMain.DOOrthoSize(startCameraSize, 1);
            cameraMain.transform.DOMove(startPointCamera.transform.position, 1).OnComplete(() =>
                {
                    AudioController.PlayStream(AudioController.ReaderSource, "n-36", false, true);
                });
            sprayController.HideSpray();
            painted = true;
            platformManager.TurnOnPlatform();
        }

        /// <summary>
        /// Reached through AnimationManager's DriverBackEvent for a whole car, or called directly
        /// from PlatformLowestPosition for a broken one; the reward is credited before either kind
        /// of car leaves.
        /// </summary>
        private void DriverBack()
        {
            moneyCounter.Calculation(reward);
            if (GameType)
            {
                car.MoveAway();
                TutorialManager.Instance.TurnOff();
            }
            else
            {
                Debug.Log("2 moveaway");
                c.MoveAway();
            }

        }

        /// <summary>
        /// Handles CarLeft. countQuest counts further cars to serve: above zero it is decremented
        /// and another car starts; otherwise the door closes, and only then is the task completed
        /// and the Hangar scene loaded. With countQuest left at 0 from Start, the first departing
        /// car ends the scene.
        /// </summary>
        public override void CarMoveAway()
        {
            Debug.Log("CarMoveAway");
            if (countQuest <= 0)
            {
                door.DOLocalMoveY(pointCloseDoor.position.y, 1).OnComplete(() =>
                {
                    TaskIsComplete();
                    SceneLoader.Instance.SwitchToScene(Scenes.Hangar);
                });
            }
            else
            {
                countQuest--;
                NewCar();
            }
        }




        private void CloseDoor()
        {
            Debug.Log("CloseDoor");
            door.DOLocalMoveY(pointCloseDoor.position.y, 1);
        }

        /// <summary>
        /// Maps the button name to CarColor, with any unmatched name staying Grey, and compares it
        /// to the car's PaintingColor.
        /// </summary>
        void ColorChoose(string color)
        {
            Debug.Log("ColorChose");
            var carColor = CarColor.Grey;
            switch (color)
            {
                case "red":
                    carColor=CarColor.Red;
                    break;
                
                case "yellow":
                    carColor=CarColor.Yellow;
                    break;
                
                case "green":
                    carColor=CarColor.Green;
                    break;
                
                case "orange":
                    carColor=CarColor.Orange;
                    break;
                
                case "purple":
                    carColor=CarColor.Purple;
                    break;
            }

            if (carColor == (car as CarPainting).PaintingColor)
            {
                AudioController.PlaySound("StarsSound");
             
               if (GameType)
               {
                  c.HideCloud();
               }
                panel.HidePanel();
                sprayController.SetColorPaintStream(carColor);
                if (m_TypeOfGame)
                {
                    // For a whole car the driver walks off first, and the DriverWalksAway event
                    // then calls PlatformMovement; a broken car starts the platform at once.
                    AnimationManager.Instance.DriverMoveAway(c.CurrentSkeletonDriver);
                }
                else
                {
                    PlatformMovement();
                }

            }
            else
            {
                // Random.Range with integers excludes the upper bound, so one of three mistake
                // clips, 1 to 3, plays.
                int x = UnityEngine.Random.Range(1, 4);
                AudioController.PlayStream(AudioController.ReaderSource,"mistake_" + x.ToString() ,false, true);
                print("wrong");
            }
        }

        private void PlatformMovement()
        {
            Debug.Log("PlatformMovement");
            platformManager.TurnOnPlatform();
            TutorialManager.Instance.SetState(gameStage.liftUp);
        }



        /// <summary>
        /// Before painting, the top stop halts the platform and opens the spray view; once painted,
        /// it only hides the hint finger.
        /// </summary>
        private void PlatformHighestPosition()
        {
            Debug.Log("PlatformHighestPosition");
            controlPanel.HideHelpFinger();
            if (painted)
                return;
            platformManager.TurnOffPlatform();
            ShowMask();
        }

        /// <summary>
        /// Acts only after painting. A whole car waits for the driver animation, whose
        /// DriverBackEvent calls DriverBack, while a broken car calls DriverBack directly.
        /// </summary>
        private void PlatformLowestPosition()
        {
            Debug.Log("PlatformLowestPosition");
            controlPanel.HideHelpFinger();
            if (!painted)
                return;
            TutorialManager.Instance.TurnOff();
            platformManager.TurnOffPlatform();
            if (GameType)
            {
                AnimationManager.Instance.DriverBack(c.CurrentSkeletonDriver);
            }
            else
            {
                DriverBack();
            }
           


        }



        /// <summary>
        /// Zooms to size 3.5 and moves the camera to cameraPoint while keeping its own z. The spray
        /// is shown and the painting stage set only after the one-second move completes.
        /// </summary>
        private void ShowMask()
        {
            Debug.Log("ShowMask");
            c.PrepareCarPainting();
            cameraMain.DOOrthoSize(3.5f, 1);
            cameraMain.transform.DOMove(new Vector3(cameraPoint.transform.position.x, cameraPoint.transform.position.y, cameraMain.transform.position.z), 1).OnComplete(
                () =>
                {
                    sprayController.ShowSpray();
                    TutorialManager.Instance.SetState(gameStage.painting);
                    AudioController.PlayStream(AudioController.ReaderSource, "n-38", false, true);
                });
        }

        private void SetMaskInSpray(MaskCamera mask)
        {
            Debug.Log("SetMaskInSpray");
            sprayController.SetMaskSpray(mask);
        }

        private void FirstSpraying()
        {
            Debug.Log("FirstSpraying");
        }

        protected override void ControllerHandler(SpriteTouchHandler obj)
        {
            Debug.Log("ControllerHandler");
        }
        /// <summary>
        /// Any command turns the tutorial off; only "PutDown" and "LiftUp" also play a clip and
        /// show a hint finger at the matching end.
        /// </summary>
        void controlPanelStartControl(string command)
        {
            Debug.Log("controlPanelStartControl");
            TutorialManager.Instance.TurnOff();
            if (command == "PutDown")
            {
                AudioController.PlayStream(AudioController.ReaderSource, "n-39", false, true);
                controlPanel.ShowHelpFinger("bottom");
            }

            if (command == "LiftUp")
            {
                AudioController.PlayStream(AudioController.ReaderSource, "n-37", false, true);
                controlPanel.ShowHelpFinger("top");
            }

        }

        /// <summary>
        /// Stage strings are compared with the gameStage enum names, so only liftUp and putDown
        /// change the tutorial state.
        /// </summary>
        void gameStageHandler(string stage)
        {
            Debug.Log("gameStageHandler");
            if (stage == gameStage.liftUp.ToString())
            {
                TutorialManager.Instance.SetState(gameStage.liftUp);
            }

            if (stage == gameStage.putDown.ToString())
            {
                TutorialManager.Instance.SetState(gameStage.putDown);
            }

        }


    }

}
