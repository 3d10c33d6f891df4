/*
 * Hose that the player drags. While the tube is active, a touch on the hose raises Washing, starts
 * the follow-finger coroutine and turns the stream animation on, and releasing the touch stops
 * both. ShowTube and HideTube move the hose over 2 seconds between the visible and hidden points.
 * HideTube first stops any washing and refuses further touches. SetCleaningPosition hands a mask
 * to the Water component and gives that mask this hose's paint point.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CarWash
{
    public class WaterController : SpriteTouchHandler
    {
        [SerializeField]
        private Animator streamAnimator;
        [SerializeField]
        private Water water;
        [SerializeField]
        private Transform invisiblePoint;
        [SerializeField]
        private Transform visiblePoint;
        [SerializeField]
        private Transform pointToPaint;

        public Action Washing;

        private Sequence seq;
        private SpriteRenderer render;
        /// <summary>
        /// Gates touches: true from Start, cleared by HideTube, and set again when ShowTube's move
        /// completes.
        /// </summary>
        private bool activateTube;

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void Start()
        {
            activateTube = true;
            render = GetComponent<SpriteRenderer>();

            // Stored so that DragStart and DragStop act on the same coroutine instance.
            TransformPosition = followFinger();
        }

        protected override void TouchStart(Gesture gesture)
        {
            if (gesture.pickedObject == gameObject)
                if (activateTube)
                {
                    startWashing();
                }
        }

        protected override void TouchUp(Gesture gesture)
        {
            if (gesture.pickedObject == gameObject)
                if (activateTube)
                {
                    stopWashing();
                }
        }

        private void startWashing()
        {
            // Washing is raised on each touch-down, before dragging starts.
            if (Washing != null)
                Washing();

            DragStart();
            streamAnimator.SetBool("On", true);
        }

        private void stopWashing()
        {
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

        public void SetCleaningPosition(MaskCarWash mask)
        {
            water.Mask = mask;

            mask.PointToPaint = pointToPaint;
        }

        public void ShowTube()
        {
            seq = DOTween.Sequence();
            // OnComplete is attached to the whole sequence, so touches are accepted again only
            // after the 2 s move ends.
            seq.Append(transform.DOMove(visiblePoint.position, 2f)).OnComplete(() =>
            {
                activateTube = true;
            });
        }

        public void HideTube()
        {
            seq = DOTween.Sequence();
            // The callback runs first, so washing stops and touches are refused before the hide
            // move begins.
            seq.AppendCallback(() =>
            {
                activateTube = false;
                stopWashing();
            }).Append(transform.DOMove(invisiblePoint.position, 2f));
        }
    }       
}
