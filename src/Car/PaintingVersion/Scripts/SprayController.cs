/*
 * Drives the on-screen spray can for the painting stage. The can slides in and out with DOTween.
 * While it is active, a touch on it starts the stream animation, a looping spray sound and the
 * finger-following drag, and releasing the touch stops them. SetMaskSpray hands the target
 * MaskCamera to the Spray component, and SetColorPaintStream picks the stream sprite. Starting and
 * stopping painting also switch the tutorial hints off or re-arm them through
 * TutorialManager.Instance.
 */
using UnityEngine;
using Caligraphy;
using DG.Tweening;

namespace Painting
{
    public class SprayController : SpriteTouchHandler
    {
        [SerializeField]
        private Animator streamAnimator;
        [SerializeField]
        private SpriteRenderer streamColor;
        [SerializeField]
        private Spray spray;
        [SerializeField]
        private Transform invisiblePoint;
        [SerializeField]
        private Transform visiblePoint;
        [SerializeField]
        private Transform pointToPaint;

        [Header("Цвета краски")]
        [SerializeField]
        private Sprite redStream;
        [SerializeField]
        private Sprite greenStrem;

        [SerializeField]
        private Sprite purpleStream;
        [SerializeField]
        private Sprite yellowStream;
        [SerializeField]
        private Sprite orangeStream;

        private Sequence seq;
        private SpriteRenderer render;

        /// <summary>
        /// True only between the end of ShowSpray's 2-second move and the next HideSpray, and
        /// touches are ignored while it is false.
        /// </summary>
        private bool activateSpray;

        public System.Action Spraying;

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        void Start()
        {
            render = GetComponent<SpriteRenderer>();
            // The enumerator is built once here and reused. Starting the same instance again after
            // StopCoroutine resumes it from where it last yielded rather than restarting it.
            TransformPosition = followFinger();
        }

        protected override void TouchStart(Gesture gesture)
        {
            Debug.Log(gesture.pickedObject + "   " + activateSpray);
            // A touch counts only if it is on this object and activateSpray is set, so touches
            // during the slide-in animation do nothing.
            if (gesture.pickedObject == gameObject &&activateSpray)
            {
                startPainting();
            }
        }

        protected override void TouchUp(Gesture gesture)
        {
            if (gesture.pickedObject == gameObject &&activateSpray)
            {
                stopPainting();
            }
        }

        private void startPainting()
        {
            if (Spraying != null)
            {
                Spraying();
            }
            AudioController.PlayStream("Spraying",true,false);

            TutorialManager.Instance.TurnOff();
            DragStart();
            streamAnimator.SetBool("On", true);

        }

        private void stopPainting()
        {
            AudioController.StopStream("Spraying");

            // Each release re-arms the painting hint, which TutorialManager shows after its delay.
            TutorialManager.Instance.SetState(gameStage.painting);

            streamAnimator.SetBool("On", false);
            DragStop();
        }

        private void DragStart()
        {
            StartCoroutine(TransformPosition);
        }

        private void DragStop()
        {
            StopCoroutine(TransformPosition);
        }

        public void SetColorPaintStream(CarColor color)
        {
            // CarColor values without a case leave the current stream sprite unchanged.
            switch (color)
            {
                case CarColor.Green:
                    streamColor.sprite = greenStrem;
                    break;

                case CarColor.Red:
                    streamColor.sprite = redStream;
                    break;

                case CarColor.Yellow:
                    streamColor.sprite = yellowStream;
                    break;

                case CarColor.Purple:
                    streamColor.sprite = purpleStream;
                    break;

                case CarColor.Orange:
                    streamColor.sprite = orangeStream;
                    break;
            }
        }

        public void SetMaskSpray(MaskCamera mask)
        {
            spray.Mask = mask;
            mask.PointToPaint = pointToPaint;
            // Resets the stream, sound and drag so that a new mask starts with the spray off.
            stopPainting();
        }

        public void ShowSpray()
        {
            seq = DOTween.Sequence();

            seq.Append(transform.DOMove(visiblePoint.position, 2))
                .OnComplete(() => activateSpray = true);
        }

        public void HideSpray()
        {
            activateSpray = false;
            // stopPainting sets the tutorial state to painting, so the putDown state set
            // afterwards is the one that stays.
            stopPainting();
            transform.DOMove(invisiblePoint.position, 2);
            TutorialManager.Instance.SetState(gameStage.putDown);
        }

        void gi()
        {
            activateSpray = true;
        }

    }
}
