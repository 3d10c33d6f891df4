/*
 * Shows timed tutorial hints for the painting stages: either a pulsing colour button or one of two
 * finger-swipe animations. SetState first cancels the current hint through TurnOff. It then
 * schedules the hint for the new stage with a DOTween delayed call stored in the inherited timer,
 * so only one pending hint exists at a time. The delay is the inherited timeWait, except that in
 * the first painting game each stage's first hint comes after 1 second. Releasing any control
 * panel button also calls TurnOff, and reaching carMoveAway marks the first painting game as over.
 */
using UnityEngine;
using Caligraphy;
using DG.Tweening;
using System.Collections.Generic;

namespace Painting
{
    public class TutorialManager : TutorialManagerBase<TutorialManager, gameStage>
    {
        [Range(1f, 2f)]
        [SerializeField]
        private float rangeButtonScale;
        [SerializeField]
        private FingerSwipe fingerSwipe;
        [SerializeField]
        private FingerSwipe fingerPlatformSwipe;

        [SerializeField]
        private ControlPanel controlPanel;
        [SerializeField]
        private CarPainting car;

        [SerializeField]
        private RectTransform redButton;
        [SerializeField]
        private RectTransform yellowButton;
        [SerializeField]
        private RectTransform greenButton;
        [SerializeField]
        private RectTransform purpleButton;
        [SerializeField]
        private RectTransform orangeButton;

        

        /// <summary>
        /// Maps each paint colour to its button. It is filled once in Start, so the choosePaint
        /// lookup finds only these five colours.
        /// </summary>
        public Dictionary<CarColor, RectTransform> buttons = new Dictionary<CarColor, RectTransform>();
        private RectTransform currentButton;
        private Vector3 startButtonScale;
        private Tween tempButton;

        private bool choosePaintFirstTime;
        private bool liftUpFirstTime;
        private bool paintingFirstTime;
        private bool putDownFirstTime;

        /// <summary>
        /// Set in Start, and SprayController reaches the tutorial through it.
        /// </summary>
        public static TutorialManager Instance;
        // Use this for initialization
        void Start()
        {
            Instance = this;

            controlPanel.ButtonUp += TurnOff;
            

            buttons.Add(CarColor.Green, greenButton);
            buttons.Add(CarColor.Red, redButton);
            buttons.Add(CarColor.Orange, orangeButton);
            buttons.Add(CarColor.Purple, purpleButton);
            buttons.Add(CarColor.Yellow, yellowButton);

            // The four first-time flags stay false unless this is the first painting game, so in
            // any other game every stage waits timeWait.
            if (GameSettings.FirstGameState(firstGame.firstPainting))
            {

                startButtonScale = redButton.transform.localScale;

                choosePaintFirstTime = true;
                liftUpFirstTime = true;
                paintingFirstTime = true;
                putDownFirstTime = true;
            }
        }

        void OnDestroy()
        {
            controlPanel.ButtonUp -= TurnOff;
 
        }

        public override void SetState(gameStage gameState)
        {
            
            TurnOff();

            var delay = timeWait;
            switch (gameState)
            {
                case gameStage.choosePaint:
                    delay = timeWait;
                    if (choosePaintFirstTime)
                    {
                        choosePaintFirstTime = false;
                        delay = 1f;
                    }
                    timer = DOVirtual.DelayedCall(delay, () =>
                    {
                        // If the car's colour has no entry, TryGetValue sets currentButton to null
                        // and only a message is printed.
                        bool temp = buttons.TryGetValue(car.PaintingColor, out currentButton);
                        if (currentButton != null)
                        {
                            // Loops forever between the current scale and rangeButtonScale, and
                            // only the DOKill in TurnOff ends it.
                            currentButton.DOScale(rangeButtonScale, 0.5f).SetLoops(-1, LoopType.Yoyo);
                        }
                        else
                        {
                            print("currentButton Null");
                        }

                    });
                    break;

                case gameStage.liftUp:

                    if (liftUpFirstTime)
                    {
                        liftUpFirstTime = false;
                        delay = 1f;
                    }

                    // The voice line starts right away, not after the delay like the swipe hint.
                    AudioController.PlayStream(AudioController.ReaderSource, "n-36", false, true);
                    timer = DOVirtual.DelayedCall(delay, () =>
                    {
                        fingerPlatformSwipe.On();
                    });

                    break;

                case gameStage.painting:

                    if (paintingFirstTime)
                    {
                        paintingFirstTime = false;
                        delay = 1f;
                    }
                    timer = DOVirtual.DelayedCall(delay, () =>
                    {
                        fingerSwipe.On();
                    });
                    break;

                case gameStage.putDown:
                    if (putDownFirstTime)
                    {
                        putDownFirstTime = false;
                        delay = 1f;
                    }
                    timer = DOVirtual.DelayedCall(delay, () =>
                    {
                        fingerPlatformSwipe.On();
                    });
                    break;

                case gameStage.carMoveAway:

                    // Once the first-game state is cleared, later Start calls leave the first-time
                    // flags false, so the 1-second delays no longer apply.
                    if (GameSettings.FirstGameState(firstGame.firstPainting))
                    {
                        GameSettings.FirstGameOver(firstGame.firstPainting);
                    }
                    break;
            }
        }

        public override void TurnOff()
        {
            if (currentButton != null)
            {
                currentButton.DOKill();
                // Scales the button back to 1, not to the stored start scale, and the check skips
                // the tween when it is already at 1.
                if (currentButton.localScale != Vector3.one)
                {
                    currentButton.DOScale(1, 0.2f);
                }
                currentButton = null;
            }

            fingerPlatformSwipe.Off();
            fingerSwipe.Off();
            // Kills a delayed call that is still waiting, so its hint cannot appear after the
            // state has changed.
            if (timer != null && timer.IsActive())
            {
                timer.Kill();
            }
        }
    } 
}
