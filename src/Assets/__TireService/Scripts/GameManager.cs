/*
 * Runs the tire-service round. A car's Order registers both wheel targets and switches the pump
 * on. The pump reaching a wheel fires PumpOnPosition, which slides the manometer into view. The
 * manometer's LimitEvent at 100 percent hides the gauge, pays the reward, sends the car away,
 * plays effects and resets the pump after three seconds. CarLeft then brings the next car until
 * countQuest runs out, and after that BackHangar is called. Start plays the scene audio or the
 * new-client audio and requests the first car.
 */
using DG.Tweening;
using UnityEngine;

namespace TireService
{
    public class GameManager : GameManagerBase<GameManager>
    {
        [SerializeField]
        private Pump pump;

        [SerializeField]
        private Transform manometer;

        [SerializeField]
        private Transform frontWheelPumpPosition;

        [SerializeField]
        private Transform backWheelPumpPosition;

        [SerializeField]
        private Transform visiblePointManometer;

        [SerializeField]
        private Transform invisiblePointManometer;

        [SerializeField]
        private ParticleSystem congratulation;

        [SerializeField]
        private ParticleSystem wellDone;

        [SerializeField]
        private Counter counter;

        private Car carTireService;
        private Sequence seq;

        private bool firstStart;

        private void Awake()
        {
            // The first instance claims the shared instance, and later ones leave it as it is.
            if (GameManagerBase<GameManager>.instance == null)
            {
                GameManagerBase<GameManager>.instance = this;
            }
        }

        private void OnEnable()
        {
            // The as-cast yields null if car is not a TireService Car.
            carTireService = car as Car;
            pump.PumpOnPosition += PumpOnPosition;
            pump.Manometer.LimitEvent += WheelPumped;
            car.CarLeft += NewCar;
            car.Order += Order;
        }
        private void OnDisable()
        {
            pump.PumpOnPosition -= PumpOnPosition;
            pump.Manometer.LimitEvent -= WheelPumped;
            car.CarLeft -= NewCar;
            car.Order -= Order;
        }

        private void Start()
        {
            if (audioPlay)
                PlayAudio(OBTAVEL_Prototype.Scenes.TireService, () => 
                {
                    print("Audio TireService");
                });
            else
                newClientAudio();
            firstStart = true;
            car.GetCar();
            // With countQuest at 2, NewCar brings two more cars after this first one, and the
            // third departure leads to BackHangar.
            countQuest = 2;
        }

        private void WheelPumped(int percent)
        {
            // LimitEvent fires after every pump click with the running percent, and only the final
            // one, at 100 or more, ends the job.
            if (percent < 100)
                return;
            manometer.DOMove(invisiblePointManometer.position, 1);
            counter.Calculation(reward);
            car.MoveAway();
            congratulation.Play();
            wellDone.Play();
            // The delay lets the effects play before Reset turns the pump off and sends it back to
            // its start.
            DOVirtual.DelayedCall(3, () => pump.Reset());
        }

        public override void NewCar()
        {
            if (countQuest != 0)
            {
                newClientAudio();
                car.GetCar();
                countQuest--;
                if (firstStart)
                    firstStart = false;
            }
            else
            {
                BackHangar();
            }
        }
        private void Order()
        {
            AudioController.PlayStream(AudioController.ReaderSource, "n-33", false, true);
            TutorialManager.Instance.SetState(gameState.movementPump);
            // Both wheels become targets; the pump settles on whichever target is within 2 units
            // when it is released.
            pump.SetPumpPositionToPumping(frontWheelPumpPosition);
            pump.SetPumpPositionToPumping(backWheelPumpPosition);
            // Dragging and pumping are ignored by the pump until On is set here.
            pump.On = true;
        }
        private void PumpOnPosition()
        {
            AudioController.PlayStream(AudioController.ReaderSource, "n-32", false, true);
            TutorialManager.Instance.SetState(gameState.pumpWheel);
            manometer.DOMove(visiblePointManometer.position, 1);
        }
        public override void CarMoveAway()
        {
        }
        protected override void MakeOrder()
        {
        }
        protected override void ControllerHandler(SpriteTouchHandler obj)
        {
        }
    }
}
