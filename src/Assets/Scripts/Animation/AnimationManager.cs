/*
 * Drives the Spine animations and DOTween moves of a car and its driver. Riding stores the car and
 * starts its loop, and RidingBack and DriverMoveAway later act on that stored car. The driver
 * walks 10 units toward lower local x and then back, with its starting x kept between the two
 * walks. DriverWalksAway and DriverBackEvent are raised when each walk tween finishes, so
 * DriverMoveAway has to run before DriverBack for the saved position to be set.
 */
using Spine;
using DG.Tweening;
using Spine.Unity;
using System;
using UnityEngine;

namespace Painting
{
    public class AnimationManager : AnimationManagerBase<AnimationManager>
    {
        public Action DriverWalksAway = null;
        public Action DriverBackEvent = null;
        private SkeletonAnimation car;
        private float savePosition;

        /// <summary>
        /// Keeps the first instance as the shared singleton; a later copy leaves it unchanged.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }


        #region Functions

        /// <summary>
        /// Hooks OnEndAnim to the track's End event and stores the car, which RidingBack and
        /// DriverMoveAway rely on later.
        /// </summary>
        public void Riding(SkeletonAnimation currentCar)
        {
            currentCar.gameObject.SetActive(true);
            currentCar.state.End += OnEndAnim;
            currentCar.state.SetAnimation(0, "Riding", true);
            car = currentCar;
        }

        public void RidingBack()
        {
            car.state.SetAnimation(0, "RidingBack", true);
        }

        public void StopCar(SkeletonAnimation currentCar)
        {
            currentCar.state.SetAnimation(0, "Stoping", true);
        }

        public void DriverMoveAway(SkeletonAnimation currentDriver)
        {
            car.state.SetAnimation(0, "Idle", false);
            currentDriver.skeleton.FlipX = true;
            currentDriver.state.SetAnimation(0, "Walk", true);
            savePosition = currentDriver.transform.localPosition.x;
            // Covers 10 units in 4 seconds at constant speed; for example, from x = 3 the driver
            // ends at x = -7.
            currentDriver.transform.DOLocalMoveX(savePosition - 10, 4.0f).OnComplete(() => {
                if (DriverWalksAway != null)
                {
                    DriverWalksAway();
                }
            }).SetEase(Ease.Linear);
        }

        public void DriverBack(SkeletonAnimation currentDriver)
        {
            currentDriver.skeleton.FlipX = false;
            currentDriver.state.SetAnimation(0, "Walk", true);
            currentDriver.transform.DOLocalMoveX(savePosition, 4.0f).OnComplete(() => {
                if (DriverBackEvent != null)
                {
                    DriverBackEvent();
                }
                currentDriver.state.SetAnimation(0, "HandWaveShort", false);
            }).SetEase(Ease.Linear);
        }


        #endregion

        #region Events

        public override void OnEndAnim(TrackEntry trackEntry)
        {
            if (trackEntry.Animation.Name == "Riding")
            {
                print("end anim riding");
                // Unhooks the handler once the Riding entry ends, so it fires only once for each
                // Riding call.
                car.state.End -= OnEndAnim;
            }
        }

        #endregion
    }
}
