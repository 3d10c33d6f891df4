/*
 * Shows delayed tutorial hints for the tire service. SetState first clears any hint, then for the
 * pump steps schedules either a pulsing pump with a swipe finger or a touch finger with a voice
 * line. The first time each step runs in a game flagged as first, the delay is 1 or 2 seconds;
 * after that it is timeWait. The car-leaving state marks that first game as over. SwitchOff
 * restores the pump to the scale recorded in Start, so SetState should only be called after Start.
 */
using UnityEngine;
using DG.Tweening;

namespace TireService
{
    public class TutorialManager : MonoBehaviour
    {
        [SerializeField]
        private FingerSwipe fingerSwipeTutorial;
        [SerializeField]
        private FingerSwipe fingerTouchTutorial;
        [SerializeField]
        private Transform pump;
        [Range(0, 60)]
        [SerializeField]
        private float timeWait;

        private Vector3 startPumpScale;
        private Tween timer;

        private bool firstMovementPump;
        private bool firstPumpWheel;

        /// <summary>
        /// The first instance to wake becomes Instance; later instances do not replace it.
        /// </summary>
        private static TutorialManager instance;

        public static TutorialManager Instance
        {
            get
            {
                return instance;
            }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void Start()
        {
            // Recorded before any pulse so SwitchOff can scale the pump back to it.
            startPumpScale = pump.localScale;

            // Both short-delay flags are set only when GameSettings reports the first tire-service
            // game.
            if (GameSettings.FirstGameState(firstGame.firstTireService))
            {
                firstMovementPump = true;
                firstPumpWheel = true;
            }
        }

        public void SetState(gameState state)
        {
            SwitchOff();
            switch (state)
            {
                case gameState.movementPump:
                    {
                        if (firstMovementPump)
                        {
                            firstMovementPump = false;
                            // The flag is cleared at once, so later movementPump states wait
                            // timeWait instead of 1 second.
                            timer = DOVirtual.DelayedCall(1, () =>
                            {
                                // Grows each axis by 0.2 over 0.5 s and back, looping until
                                // SwitchOff kills the pump's tweens. Example: scale 1 pulses
                                // between 1 and 1.2.
                                pump.DOScale(new Vector3(startPumpScale.x + 0.2f, startPumpScale.y + 0.2f, startPumpScale.z + 0.2f), 0.5f).SetLoops(-1, LoopType.Yoyo);
                                fingerSwipeTutorial.On();
                            });
                        }
                        else
                        {
                            // Example: a timeWait of 10 shows the hint 10 s after the state is
                            // set, unless SetState or SwitchOff runs first.
                            timer = DOVirtual.DelayedCall(timeWait, () =>
                            {
                                pump.DOScale(new Vector3(startPumpScale.x + 0.2f, startPumpScale.y + 0.2f, startPumpScale.z + 0.2f), 0.5f).SetLoops(-1, LoopType.Yoyo);
                                fingerSwipeTutorial.On();
                            });
                        }
                        break;
                    }
                case gameState.pumpWheel:
                    {
                        if (firstPumpWheel)
                        {
                            firstPumpWheel = false;
                            timer = DOVirtual.DelayedCall(2, () =>
                            {
                                fingerTouchTutorial.On();
                                AudioController.PlayStream(AudioController.ReaderSource, "n-34", false, true);
                            });
                        }
                        else
                        {
                            timer = DOVirtual.DelayedCall(timeWait, () =>
                            {
                                fingerTouchTutorial.On();
                                AudioController.PlayStream(AudioController.ReaderSource, "n-34", false, true);
                            });
                        }
                        break;
                    }
                case gameState.carMoveAway:
                    {
                        SwitchOff();

                        // Marks the first game over only once, so the next Start leaves both
                        // short-delay flags false.
                        if (GameSettings.FirstGameState(firstGame.firstTireService))
                        {
                            GameSettings.FirstGameOver(firstGame.firstTireService);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        public void SwitchOff()
        {
            // Killing the stored call keeps a pending hint from appearing after its state has been
            // left.
            timer.Kill();
            pump.DOKill();
            // Returns the pump to its recorded scale in 0.1 s, after DOKill has stopped the pulse.
            pump.DOScale(new Vector3(startPumpScale.x, startPumpScale.y, startPumpScale.z), 0.1f);
            fingerTouchTutorial.Off();
            fingerSwipeTutorial.Off();
        }
    }
}
