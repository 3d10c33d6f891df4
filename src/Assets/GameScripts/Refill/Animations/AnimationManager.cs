/*
 * Drives the Spine animations of the car, driver, worker and gas station, and walks the worker
 * along DOTween paths for a refuelling round trip. WorkerMakeJob starts the trip. From then on,
 * each leg is chained by end events that OnEndAnim receives from the skeletons in `animations`,
 * keyed on the animation name and on workerGoToCar. The outward pass goes start point, pump, car;
 * WorkerMoveBack starts the return pass car, pump, start point, which ends by raising
 * WorkerFinishJob. Other scripts reach the shared instance through Instance, and every start and
 * end event is relayed to them through CurrentAnimationStart and CurrentAnimationEnd.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Refill
{
    public class AnimationManager :MonoBehaviour
    {
        /// <summary>
        /// Scene points of the worker's route. The four pump points match the four FuelType cases
        /// used by WorkerMakeJob, and CarPoint is where the worker stands to fill the tank.
        /// </summary>
        [Header("Путь рабочего")]
        public Transform StartPoint;
        public Transform GasStationPointBlue;
        public Transform GasStationPointRed;
        public Transform GasStationPointYellow;
        public Transform GasStationPointGreen;
        public Transform CarPoint;

        /// <summary>
        /// Transform that the path tweens move; the animations themselves are played on the
        /// separate `Worker` skeleton field.
        /// </summary>
        [SerializeField] Transform worker;
        /// <summary>
        /// Passed to DOLocalPath as the tween duration, so it is the time in seconds for each
        /// walking leg whatever its length; a larger value means a slower walk.
        /// </summary>
        [SerializeField] float workerSpeed;

        /// <summary>
        /// Set by the first AnimationManager whose Awake runs; later instances leave it unchanged,
        /// and Instance stays null until some Awake has run.
        /// </summary>
        static AnimationManager instance;

        public static AnimationManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Pump position chosen by WorkerMakeJob, kept so that the return leg from the car goes
        /// back to the same pump.
        /// </summary>
        Vector2 currentGasStationPoint;
        /// <summary>
        /// Fuel type of the current order; it selects which pistol is attached and which hide
        /// animation the station plays.
        /// </summary>
        FuelType type;
        Sequence seq;
        /// <summary>
        /// True on the outward pass and false on the return pass. The same Up/Down pump animations
        /// are reused for both passes, and this flag decides what their end events do next.
        /// WorkerMakeJob sets it true, and it is set false when the worker leaves the car.
        /// </summary>
        bool workerGoToCar;

        /// <summary>
        /// Skeletons whose start, end and complete events are subscribed in Start; the worker chain
        /// and any external end listeners only hear skeletons that are in this list.
        /// </summary>
        public List<SkeletonAnimation> animations;

        public SkeletonAnimation Car;
        public SkeletonAnimation Driver;
        public SkeletonAnimation Worker;
        public SkeletonAnimation GasStation;

        public Action<Spine.TrackEntry> CurrentAnimationStart;
        public Action<Spine.TrackEntry> CurrentAnimationEnd;
        public Action /*делегат завершения работы(подачи топлива)*/ WorkerFinishJob;

        private void Awake()
        {

            if (instance == null)
            {
                instance = this;
            }
        }

        // Start is called before the first frame update
        private void Start()
        {
            // Every listed skeleton feeds the same three handlers, so the handlers tell skeletons
            // apart only by animation name; OnDestroy removes the same handlers from the same
            // list.
            foreach (SkeletonAnimation skeletonAnimation in animations)
            {
                skeletonAnimation.state.Start += OnStartAnim;
                skeletonAnimation.state.End += OnEndAnim;
                skeletonAnimation.state.Complete += OnLoopComplete;
            }
        }

        private void OnDestroy()
        {
            foreach (SkeletonAnimation skeletonAnimation in animations)
            {
                skeletonAnimation.state.Start -= OnStartAnim;
                skeletonAnimation.state.End -= OnEndAnim;
                skeletonAnimation.state.Complete -= OnLoopComplete;
            }
        }

        /// <summary>
        /// Relays Spine start events to CurrentAnimationStart subscribers; having none is allowed.
        /// </summary>
        public void OnStartAnim(Spine.TrackEntry trackEntry)
        {
            if (CurrentAnimationStart != null)
            {
                CurrentAnimationStart(trackEntry);
            }
        }

        /// <summary>
        /// Relays the end event to external listeners first, then advances the worker route. The
        /// names are checked in turn and each matching branch returns, so at most one route step
        /// runs per event.
        /// </summary>
        public void OnEndAnim(Spine.TrackEntry trackEntry)
        {
            if (CurrentAnimationEnd != null)
            {
                CurrentAnimationEnd(trackEntry);
            }

            // Pump pickup or putdown. On the outward pass, the worker takes the pistol of the
            // ordered colour into slot WeaponL1 and the station plays the matching hide animation.
            // On the return pass, the hand is emptied and the station goes back to Idle.
            if (trackEntry.Animation.Name == "AssistantForGasStationUp")
            {
                if (workerGoToCar)
                {
                    switch (type)
                    {
                        case FuelType.blue:
                            Worker.skeleton.SetAttachment("WeaponL1", "pistolBlue1");
                            GasStation.state.SetAnimation(0, "HideBluePistol", false);
                            break;
                        case FuelType.red:
                            Worker.skeleton.SetAttachment("WeaponL1", "pistolRed1");
                            GasStation.state.SetAnimation(0, "HideRedPistol", false);
                            break;
                        case FuelType.yellow:
                            Worker.skeleton.SetAttachment("WeaponL1", "pistolYellow1");
                            GasStation.state.SetAnimation(0, "HideYellowPistol", false);
                            break;
                        case FuelType.green:
                            Worker.skeleton.SetAttachment("WeaponL1", "pistolGreen1");
                            GasStation.state.SetAnimation(0, "HideGreenPistol", false);
                            break;
                    }

                }
                else
                {
                    // A null attachment name clears the slot, removing the pistol from the
                    // worker's hand.
                    Worker.skeleton.SetAttachment("WeaponL1", null);
                    GasStation.state.SetAnimation(0, "Idle", false);
                }



                return;
            }


            // Both pump legs queue Down right after Up, so its end marks the moment to walk on: to
            // the car when outward, or home when returning.
            if (trackEntry.Animation.Name == "AssistantForGasStationDown")
            {
                if (workerGoToCar)
                {
                    workerMoveToCar();
                }
                else
                {
                    workerMoveToStartPoint();
                }

                return;
            }


            // Played by WorkerMoveBack once filling is done; its end starts the walk back to the
            // pump.
            if (trackEntry.Animation.Name == "AssistantForCarDown")
            {
                workerMoveFromCarToGasStation();
                return;

            }


        }

        public void OnLoopComplete(Spine.TrackEntry trackEntry)
        {

        }



        //АНИМАЦИИ
        #region ANIMATIONS

        /// <summary>
        /// Машина едет
        /// </summary>
        public void CarMove()
        {
            Car.state.SetAnimation(0, "Riding", true);
        }
        /// <summary>
        /// Машина тормозит
        /// </summary>
        public void CarStop()
        {
            Car.state.SetAnimation(0, "Stopping", false);
        }
        /// <summary>
        /// Машина тормозит и начинает заказ
        /// </summary>
        public void CarMakeOrder()
        {
            // Only plays Stopping; the order itself is made by Car when the Stopping animation
            // ends.
            CarStop();
        }

        public void DriverHandWaveShort()
        {
            Driver.state.SetAnimation(0, "HandWaveShort", false);
        }


        /// <summary>
        /// Открыть крышку бака
        /// </summary>
        public void OpenTank()
        {
            Car.state.SetAnimation(0, "TankOpening", false);
        }
        /// <summary>
        /// Закрыть крышку бака
        /// </summary>
        public void CloseTank()
        {
            Car.state.SetAnimation(0, "TankClosing", false);
        }
        /// <summary>
        /// Открыть окно
        /// </summary>
        public void WindowOpening()
        {
            Car.state.SetAnimation(0, "WindowOpening", false);
        }
        /// <summary>
        /// Закрыть окно
        /// </summary>
        public void WindowClosing()
        {
            Car.state.SetAnimation(0, "WindowClosing", false);
        }

        /// <summary>
        /// Работник принял заказ
        /// </summary>
        /// <param name="t">Тип топлива заказа</param>
        public void WorkerMakeJob(FuelType t)
        {
            // Resets the playback speed to normal, since a previous step of a trip can leave it at
            // 1.3.
            Worker.state.TimeScale = 1;

            workerGoToCar = true;

            type = t;

            // Two-point path: the start point, then the pump for the ordered colour. If t matches
            // no case, the path keeps only the start point and currentGasStationPoint stays zero.
            List<Vector3> p = new List<Vector3>();
            p.Add(StartPoint.transform.position);

            currentGasStationPoint = Vector3.zero;

            switch (t)
            {
                case FuelType.blue:
                    p.Add(GasStationPointBlue.transform.position);
                    currentGasStationPoint = GasStationPointBlue.position;
                    break;
                case FuelType.red:
                    p.Add(GasStationPointRed.transform.position);
                    currentGasStationPoint = GasStationPointRed.position;
                    break;
                case FuelType.yellow:
                    p.Add(GasStationPointYellow.transform.position);
                    currentGasStationPoint = GasStationPointYellow.position;
                    break;
                case FuelType.green:
                    p.Add(GasStationPointGreen.transform.position);
                    currentGasStationPoint = GasStationPointGreen.position;
                    break;
            }


            Worker.state.SetAnimation(0, "Walk", true);

            // When the walk ends, Up plays at 1.3 speed and Down is queued to follow with no
            // delay. The end of Up fits the pistol, and the end of Down sends the worker to the
            // car through OnEndAnim.
            worker.DOLocalPath(p.ToArray(), workerSpeed, PathType.CatmullRom).OnStart(() =>
            {
                AudioController.PlayStream("shagi 2", false, true); //Звуки шаги
            }).SetEase(Ease.Linear).OnComplete(() =>
            {
                AudioController.StopStream("shagi 2");  //Звуки шаги
                Worker.state.SetAnimation(0, "AssistantForGasStationUp", false);

                Worker.state.TimeScale = 1.3f;

                Worker.state.AddAnimation(0, "AssistantForGasStationDown", false, 0);

            });
        }

        /// <summary>
        /// Идет от начального пути к машине
        /// </summary>
        void workerMoveToCar()
        {
            // Sorting order 1 draws the worker over lower-ordered renderers while at the car;
            // workerMoveToStartPoint sets it back to 0 on arrival home.
            Worker.GetComponent<UnityToolbag.SortingLayerExposed>().SetSortingOrder(1);



            List<Vector3> p = new List<Vector3>();

            // Starts from the worker's current position, wherever the pump leg left it.
            p.Add(worker.position);
            p.Add(CarPoint.position);

            Worker.state.SetAnimation(0, "Walk", true);
            Worker.state.TimeScale = 1;
            worker.DOLocalPath(p.ToArray(), workerSpeed, PathType.CatmullRom).OnStart(() =>
            {
                AudioController.PlayStream("shagi 2", false, true); // звуки Шаги 
            }).SetEase(Ease.Linear).OnComplete(() =>
            {
                AudioController.StopStream("shagi 2"); //Звуки шаги
                // The leg ends on AssistantForCarUp; nothing here continues the chain, which waits
                // for an outside call to WorkerMoveBack.
                Worker.state.SetAnimation(0, "AssistantForCarUp", false);

                Worker.state.TimeScale = 1.3f;
            });
        }

        /// <summary>
        /// Работник заполнил бак и заканчивает работать
        /// </summary>
        public void WorkerMoveBack()
        {
            // Called from outside when filling is done; the end of AssistantForCarDown triggers
            // workerMoveFromCarToGasStation in OnEndAnim.
            Worker.state.SetAnimation(0, "AssistantForCarDown", false);

            Worker.state.TimeScale = 1.3f;
        }

        /// <summary>
        /// Идет от машины до Автозаправки
        /// </summary>
        void workerMoveFromCarToGasStation()
        {
            // Mirrors the worker to face the other way for the walk back; it is unflipped when the
            // pump is reached.
            Worker.skeleton.FlipX = true;


            // Switches to the return pass before the pump animations replay, so their end events
            // clear the pistol and send the worker home.
            workerGoToCar = false;

            List<Vector3> p = new List<Vector3>();
            p.Add(worker.position);
            p.Add(currentGasStationPoint);

            // The walk is wrapped in a one-callback Sequence stored in seq; the callback starts
            // the walk from the position captured above when the sequence runs.
            seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                Worker.state.SetAnimation(0, "Walk", true);
                Worker.state.TimeScale = 1;

                worker.DOLocalPath(p.ToArray(), workerSpeed, PathType.CatmullRom).OnStart(() =>
                {
                    AudioController.PlayStream("shagi 2", false, true); //Звуки шаги
                }).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        AudioController.StopStream("shagi 2"); //Звуки шаги
                        Worker.skeleton.FlipX = false;
                        // The same Up then Down pair as the outward leg. Because workerGoToCar is
                        // now false, OnEndAnim empties the hand and then walks the worker to the
                        // start point.
                        Worker.state.SetAnimation(0, "AssistantForGasStationUp", false);

                        Worker.state.TimeScale = 1.3f;

                        Worker.state.AddAnimation(0, "AssistantForGasStationDown", false, 0);
                    });


            });
        }

        /// <summary>
        /// Идет от Автозаправки до начального пути
        /// </summary>
        void workerMoveToStartPoint()
        {
            // Final leg: walk home, restore the facing and the sorting order, play Idle1, then
            // notify WorkerFinishJob listeners.
            Worker.skeleton.FlipX = true;

            List<Vector3> p = new List<Vector3>();
            p.Add(worker.position);
            p.Add(StartPoint.position);

            Worker.state.SetAnimation(0, "Walk", true);
            Worker.state.TimeScale = 1;

            worker.DOLocalPath(p.ToArray(), workerSpeed, PathType.CatmullRom).OnStart(() =>
            {
                AudioController.PlayStream("shagi 2", false, true); //Звуки шаги
            }).SetEase(Ease.Linear).OnComplete(() =>
            {
                AudioController.StopStream("shagi 2"); //Звуки шаги
                Worker.skeleton.FlipX = false;
                Worker.state.SetAnimation(0, "Idle1", false);

                Worker.state.TimeScale = 1.3f;

                Worker.GetComponent<UnityToolbag.SortingLayerExposed>().SetSortingOrder(0);

                // Raised only here, after the worker is back at StartPoint, so listeners see the
                // whole round trip finished.
                if (WorkerFinishJob != null)
                {
                    WorkerFinishJob();
                }

            });
        }

        #endregion


        }
}
