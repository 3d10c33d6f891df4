/*
 * Plays a Spine worker who changes a wheel. PutNewWheel walks to the change position and starts
 * TakeTheWheel. Spine events inside the animations swap the wheel attachment on WeaponR and raise
 * TakeWheelEvent or PutWheelEvent. EndAnimation chains the walks: back to the waiting spot, swap
 * to the new wheel, return and play PutTheWheel, then walk back and raise FinishedEvent. Each walk
 * is a linear move lasting walkTime with footsteps looping, and FlipX mirrors the skeleton on the
 * walks back.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using UnityEngine;

namespace TireService_2
{
    public class Worker : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation worker;
        [SerializeField]
        private Transform WaitingPosition;
        [SerializeField]
        private Transform PositionToChangeWheel;
        [SerializeField]
        private float walkTime;

        public Action FinishedEvent;

        public Action TakeWheelEvent;
        public Action PutWheelEvent;

        /// <summary>
        /// Each enable resets the skeleton, clears the mirroring, puts the worker at the waiting
        /// spot and hooks the Spine event and end callbacks that OnDisable removes.
        /// </summary>
        public void OnEnable()
        {
            worker.Initialize(false);
            worker.skeleton.FlipX = false;
            transform.position = WaitingPosition.position;
            worker.state.Event += OnEvent;
            worker.state.End += EndAnimation;
        }

        public void OnDisable()
        {
            worker.state.Event -= OnEvent;
            worker.state.End -= EndAnimation;
        }

        /// <summary>
        /// Matches Spine event names fired inside animations. PutTheWheel raises PutWheelEvent
        /// before emptying the hand slot, and TakeTheWheel fills the slot before raising
        /// TakeWheelEvent.
        /// </summary>
        private void OnEvent(Spine.TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data.name == "PutTheWheel")//Прикладываем колесо
            {
                AudioController.PlaySound("koleso 2");
                if (PutWheelEvent != null)
                {
                    PutWheelEvent();
                }

                worker.skeleton.SetAttachment("WeaponR", null);
            }

            if (e.Data.name == "TakeTheWheel")
            {
                AudioController.PlaySound("koleso 2");
                worker.skeleton.SetAttachment("WeaponR", "Wheels/5koleso5polomka");
                if (TakeWheelEvent != null)
                {
                    TakeWheelEvent();
                }
            }
        }

        /// <summary>
        /// Runs when Spine reports a track entry ended and branches on the animation's name; other
        /// animations are ignored.
        /// </summary>
        private void EndAnimation(Spine.TrackEntry trackEntry)
        {
            if (trackEntry.Animation.Name.Equals("TakeTheWheel"))
            {
                worker.skeleton.FlipX = true;
                worker.state.SetAnimation(0, "Walk2", true);
                // Carries the old wheel to the waiting spot, where it is swapped for the new one.
                // A full change has four walks of walkTime each, so a walkTime of 2 gives 8 s of
                // walking.
                transform.DOMove(WaitingPosition.position, walkTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    AudioController.PlaySound("koleso 1");
                    // Footsteps stop here and are restarted by the next move's OnStart.
                    AudioController.StopStream("shagi");
                    worker.skeleton.FlipX = false;
                    worker.skeleton.SetAttachment("WeaponR", "Wheels/koleso5");

                    transform.DOMove(PositionToChangeWheel.position, walkTime).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        AudioController.StopStream("shagi");
                        worker.state.SetAnimation(0, "PutTheWheel", false);
                    }).OnStart(() =>
                    {
                        AudioController.PlayStream("shagi", true, true);
                    });
                    //Worker ставить колесо
                }).OnStart(() =>
                {
                    AudioController.PlayStream("shagi", true, true);
                });
            }

            // After placing the wheel the worker walks back, and FinishedEvent is raised only on
            // arrival.
            if (trackEntry.Animation.Name.Equals("PutTheWheel"))
            {
                worker.skeleton.FlipX = true;
                worker.state.SetAnimation(0, "Walk", true);
                transform.DOMove(WaitingPosition.position, walkTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    AudioController.StopStream("shagi");

                    if (FinishedEvent != null)
                    {
                        FinishedEvent();
                    }
                }).OnStart(() =>
                {
                    AudioController.PlayStream("shagi", true, true);
                });
            }
        }

        /// <summary>
        /// Starts a wheel change; the ContextMenu attribute also lets it be run from the
        /// component's Inspector menu.
        /// </summary>
        [ContextMenu("Bring new wheel")]
        public void PutNewWheel()
        {
            AudioController.PlaySound("koleso 1");
            // Empties the hand slot so the worker walks in without a wheel.
            worker.skeleton.SetAttachment("WeaponR", null);
            worker.state.SetAnimation(0, "Walk", true);
            AudioController.PlayStream("shagi", true, true);
            transform.DOMove(PositionToChangeWheel.position, walkTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                AudioController.StopStream("shagi");
                worker.state.SetAnimation(0, "TakeTheWheel", false);
            });
        }
    }
}
