/*
 * Shows a delayed hint during the mud and foam stages. After timeWait seconds the sponge pulses
 * between scale 1 and 1.2 and the finger animation starts, and a touch or a stage change cancels
 * the hint. currentState remembers the stage so that the parameterless SetState can restart the
 * hint when the player lets go. carMoveAway clears the stage, so no hint returns after that.
 */
using UnityEngine;
using DG.Tweening;

namespace CarWash
{
    public class TutorialManager : TutorialManagerBase<TutorialManager, gameState>
    {
        [SerializeField]
        private FingerSwipe finger;
        [SerializeField]
        private Transform sponge;

        private gameState? currentState;
        private Tween blink;

        private void Awake()
        {
            // Sets the singleton instance that callers reach through TutorialManager.Instance.
            instance = this;
        }

        public void SetState()
        {
            // With no stage set, for example after carMoveAway, there is nothing to show.
            if (!currentState.HasValue)
                return;

            if (currentState == gameState.foam)
                showTutorial();
            else if (currentState == gameState.mud)
                showTutorial();
        }

        public override void SetState(gameState state)
        {
            if (state == gameState.foam)
            {
                currentState = gameState.foam;

                showTutorial();
            }
            else if (state == gameState.mud)
            {
                currentState = gameState.mud;

                showTutorial();
            }
            else if (state == gameState.carMoveAway)
            {
                TurnOff();

                currentState = null;
            }
        }

        public override void TurnOff()
        {
            timer.Kill(false);
            blink.Kill();
            finger.Off();

            // Returns the sponge to normal size, but only if the pulse left it at another scale.
            if (sponge.localScale != Vector3.one)
                sponge.DOScale(1f, 0.2f);
        }

        private void showTutorial()
        {
            // Cancels any pending or running hint first, so only one timer and one pulse exist at
            // a time.
            TurnOff();
            timer = DOVirtual.DelayedCall(timeWait, () =>
            {
                // A loop count of -1 repeats forever, so the pulse runs until TurnOff kills blink.
                blink = sponge.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                finger.On();
            });
        }
    }
}
