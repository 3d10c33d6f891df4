/*
 * A car that drives in, places a random fuel order and drives away, timing each step off animation
 * end events relayed by AnimationManager. GetCar moves it to the parking x and plays Stopping;
 * when Stopping ends, MakeOrder raises OrderEvent with a fuel type and an amount. MoveAway plays
 * the driver's wave. When the wave ends, the car drives to the finish, is deactivated and reset to
 * the start, and CarLeft is raised.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using OBTAVEL_Prototype;
using UnityEngine;

namespace Refill
{
    public class Car :CarBase
    {
        /// <summary>
        /// Inclusive bounds of the fuel amount that MakeOrder picks.
        /// </summary>
        [SerializeField] [Range(5, 100)] int fuelCountMin;
        [SerializeField] [Range(5, 100)] int fuelCountMax;

        public Action<FuelType, int> OrderEvent; //Делегат Заказа

        public Transform Tank;   //Место из которого вылетает топливо

        protected override void Start()
        {
            // Subscribed in Start, so AnimationManager.Instance must already have been set by its
            // Awake.
            AnimationManager.Instance.CurrentAnimationEnd += AnimationEnd;

            AssignRandomCar();

            driver.AssignRandomDriver();
            driver.AssignRandomDriver();

        }

        private void OnDestroy()
        {
            AnimationManager.Instance.CurrentAnimationEnd -= AnimationEnd;
        }

        /// <summary>
        /// Подъезжают к заправке
        /// </summary>
        public override void GetCar()
        {
            AudioController.PlaySound("GetCar");
            AnimationManager.Instance.CarMove();

            // `speed` is the tween duration in seconds; on arrival CarMakeOrder plays Stopping,
            // and the end of Stopping calls MakeOrder.
            transform.DOLocalMoveX(parking.transform.position.x, speed).OnComplete(AnimationManager.Instance.CarMakeOrder);
        }

        public override void MoveAway()
        {
            AnimationManager.Instance.DriverHandWaveShort();
        }

        void AnimationEnd(TrackEntry trackEntry)
        {
            // End events from every listed skeleton arrive here, so the step is chosen by
            // animation name alone.
            if (trackEntry.Animation.Name == "Stopping")
            {
                MakeOrder();

                return;
            }

            if (trackEntry.Animation.Name == "HandWaveShort")
            {
                AudioController.PlaySound("GetCar");
                AnimationManager.Instance.CarMove();

                transform.DOLocalMoveX(finish.transform.position.x, speed).OnComplete(() =>
                {
                    // Hidden and moved back to the start position, ready for the next GetCar.
                    gameObject.SetActive(false);
                    transform.position = start.position;

                    if (CarLeft != null)
                    {
                        CarLeft();
                    }
                });

                return;
            }

        }

        protected override void MakeOrder()
        {
            //Рандомно стави мтип топлива
            FuelType type = FuelType.red;
            type = OBTAVEL_Prototype.Utils.GetRandomEnum<FuelType>();

            //Количество топлива в баке
            int fuelCount = UnityEngine.Random.Range(fuelCountMin, fuelCountMax + 1);

            if (OrderEvent != null)
            {
                OrderEvent(type, fuelCount);
            }
        }

        protected override void AssignRandomCar()
        {
            base.AssignRandomCar();

            // Int range 1 to 4; for example, 3 selects "koleso3 zad Nakladka3" and "koleso3 per
            // Nakladka3".
            int animationNum = UnityEngine.Random.Range(1, 5);

            SetAttachment("koleso zad Nakladka", "koleso" + animationNum + " zad Nakladka" + animationNum);
            SetAttachment("koleso per Nakladka", "koleso" + animationNum + " per Nakladka" + animationNum);
            SetAttachment("koleso zad zdute", "koleso zad zdute");
            SetAttachment("koleso per zdute", "koleso per zdute");
        }
    }
}
