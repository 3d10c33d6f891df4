/*
 * A draggable fuel pistol that follows the pointer while touched and reports its release to
 * GameManager through TouchUpEvent. A drag starts only when Working is set and no return animation
 * is playing. The collider stays off from the start of the drag until TurnPistolBack's sequence
 * ends. TurnPistolBack rotates the pistol upright and moves it back to its starting local
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Refill
{

    public class PistolController : SpriteTouchHandler
    {
        public System.Action<PistolController> TouchUpEvent;

        public FuelType type;
        bool working;

        /// <summary>
        /// Holds the running drag coroutine so that TouchUp can stop that same instance.
        /// </summary>
        private IEnumerator MovePistol;
        private Sequence seq;
        SpriteRenderer ren;
        public Collider2D col;
        Vector3 startPosition;

        public bool Working
        {
            get
            {
                return working;
            }

            set
            {
                working = value;
            }
        }

        // Use this for initialization
        void Start()
        {
            col = GetComponent<Collider2D>();
            ren = GetComponent<SpriteRenderer>();
            startPosition = transform.localPosition;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// Starts a new drag only when no sequence is playing, so a pistol cannot be grabbed while
        /// it flies back.
        /// </summary>
        protected override void TouchStart(Gesture gesture)
        {
            if (gesture.pickedObject == gameObject)
            {
                if (working)
                {
                    if (seq == null || !seq.IsPlaying())
                    {
                        // Re-enabled only by the final callback of TurnPistolBack's sequence.
                        col.enabled = false;
                        MovePistol = transformPosition();
                        StartCoroutine(MovePistol);
                        TutorialManager.Instance.SwitchOff();
                    }
                }  
            }
        }

        /// <summary>
        /// Raises TouchUpEvent before stopping the drag. GameManager measures the distance to the
        /// tank from the position where the pistol was released.
        /// </summary>
        protected override void TouchUp(Gesture gesture)
        {
            if (gesture.pickedObject == gameObject)
            {
                if (working)
                {
                    if (TouchUpEvent != null)
                    {
                        TouchUpEvent(this);
                    }
                    if (MovePistol != null)
                    {
                        StopCoroutine(MovePistol);
                    }
                }
            }
        }

        /// <summary>
        /// The move's duration is distance divided by the inherited speed, so the return speed
        /// stays the same for any distance. On completion the pistol snaps to startPosition exactly
        /// and gets its collider back.
        /// </summary>
        public void TurnPistolBack()
        {
            seq = DOTween.Sequence();
            seq.Append(transform.DORotate(new Vector3(0, 0, 0), 0.1f));
            seq.Append(transform.DOLocalMove(startPosition, Vector2.Distance(transform.localPosition, startPosition) / speed)).OnComplete(() =>
            {
                transform.localPosition = startPosition;
            });
            seq.AppendCallback(() =>
            {
                col.enabled = true;
            });
        }

        /// <summary>
        /// Moves to 2 units left of pos, rotates to 270 degrees, then moves to 1 unit left, all at
        /// z -2.
        /// </summary>
        public void SetPistolTank(Vector3 pos)
        {
            seq = DOTween.Sequence();
            seq.Append(transform.DOMove(new Vector3(pos.x - 2, pos.y, -2f), 0.5f));
            seq.Append(transform.DORotate(new Vector3(0, 0, 270), 1f));
            seq.Append(transform.DOMove(new Vector3(pos.x - 1, pos.y, -2f), 0.5f));
        }

        /// <summary>
        /// Runs every frame until stopped, placing the pistol under the pointer at z -2.
        /// </summary>
        IEnumerator transformPosition()
        {
            while (true)
            {

                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                transform.position = new Vector3(transform.position.x, transform.position.y, -2f);
                yield return null;

            }
        }
    }
}
