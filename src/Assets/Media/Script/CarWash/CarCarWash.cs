/*
 * Runs one car through the wash. When the car arrives, it resets the car's Spine skeleton to its
 * intact attachments. When washing starts, it plays the stop animation and starts the dirt mask
 * half a second later. StartWipe restarts the foam mask for wiping. The dirt and foam MaskCarWash
 * components report completion with their type name, and CleaningMaskFinish passes that name on
 * unchanged, so listeners receive "dirt" or "foam". Start makes the foam sprite transparent while
 * keeping its colour, and StartWipe repeats this so the foam starts transparent for each wipe.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CarWash
{
    public class CarCarWash : CarBase
    {
        [SerializeField]
        private Spine.Unity.SkeletonAnimation carAnimation;

        [SerializeField]
        private MaskCarWash dirt;
        [SerializeField]
        private SpriteRenderer dirtSprite;
        [SerializeField]
        private MaskCarWash foam;
        [SerializeField]
        private SpriteRenderer foamSprite;

        /// <summary>
        /// Raised with the finished mask's type name; the game manager subscribes to it.
        /// </summary>
        public Action<string> CleaningMaskFinish;

        /// <summary>
        /// Spine slot names for the intact body parts; GetCar uses each string as both the slot
        /// name and the attachment name.
        /// </summary>
        private const string bottom = "nuz";
        private const string trunk = "Krulo zadne";
        private const string hood = "Krulo verx";
        private const string door = "Dveri";
        private const string roof = "dax";

        /// <summary>
        /// Attachment slots for the damaged parts; GetCar clears each of them so a newly arrived
        /// car shows no damage.
        /// </summary>
        private const string brokenBottom = "polomka nuz";
        private const string brokenHood = "Krulo verx polomka";
        private const string brokenTrunk = "Krulo zadne verx polomka";
        private const string brokenRoof = "dax verx polomka";
        private const string brokenDoor = "Dveri polomka";

        private const string window = "vikno bokove";

        /// <summary>
        /// Foam colour as set in the scene, captured in Start so its RGB can be reused with a
        /// different alpha.
        /// </summary>
        private Color startFoamColor;

        public MaskCarWash Dirt
        {
            get
            {
                return dirt;
            }
        }

        public MaskCarWash Foam
        {
            get
            {
                return foam;
            }
        }

        public SpriteRenderer FoamSprite
        {
            get
            {
                return foamSprite;
            }
        }

        /// <summary>
        /// Subscribes here and unsubscribes in OnDisable, so a disabled car relays no mask events.
        /// </summary>
        private void OnEnable()
        {
            dirt.CleaningEnd += CleaningEnd;
            foam.CleaningEnd += CleaningEnd;
        }

        private void OnDisable()
        {
            dirt.CleaningEnd -= CleaningEnd;
            foam.CleaningEnd -= CleaningEnd;
        }

        private void Start()
        {
            startFoamColor = foamSprite.color;
            foamSprite.color = new Color(startFoamColor.r, startFoamColor.g, startFoamColor.b, 0);
        }

        public void StartWash()
        {
            // A non-looping stop animation on track 0 replaces the looping ride animation.
            carAnimation.state.SetAnimation(0, "Stopping", false, string.Empty);

            // After 0.5 s, while the stop animation plays, the static dirt sprite is swapped for
            // the erasable dirt mask.
            DOVirtual.DelayedCall(0.5f, () =>
            {
                dirtSprite.enabled = false;
                dirt.StartMask();
            });
        }

        public void HideDirtyMaskSprite()
        {
            // Sets the shader's _Alpha to zero on the dirt mask's renderer, so the dirt no longer
            // shows once the foam has covered it.
            dirt.dust.GetComponent<Renderer>().material.SetFloat("_Alpha", 0f);
        }

        public void StartWipe()
        {
            // Resets the foam to fully transparent; StartMask then resets the foam mask's texture
            // and shader alpha.
            foamSprite.color = new Color(startFoamColor.r, startFoamColor.g, startFoamColor.b, 0);
            foam.StartMask();
        }

        public override void GetCar()
        {
            dirtSprite.enabled = true;
            carAnimation.state.SetAnimation(0, "Riding", true, string.Empty);

            // Damaged attachments are cleared first and the intact ones restored next, before
            // base.GetCar runs.
            carAnimation.skeleton.SetAttachment(brokenDoor, null);
            carAnimation.skeleton.SetAttachment(brokenRoof, null);
            carAnimation.skeleton.SetAttachment(brokenBottom, null);
            carAnimation.skeleton.SetAttachment(brokenHood, null);
            carAnimation.skeleton.SetAttachment(brokenTrunk, null);

            carAnimation.skeleton.SetAttachment(door, door);
            carAnimation.skeleton.SetAttachment(bottom, bottom);
            carAnimation.skeleton.SetAttachment(hood, hood);
            carAnimation.skeleton.SetAttachment(trunk, trunk);
            carAnimation.skeleton.SetAttachment(roof, roof);

            base.GetCar();
        }

        private void CleaningEnd(string type)
        {
            if (CleaningMaskFinish != null)
                CleaningMaskFinish(type);
        }

        public override void MoveAway()
        {
            base.MoveAway();
            // Restarts the looping ride animation once base.MoveAway has run.
            carAnimation.state.SetAnimation(0, "Riding", true, string.Empty);
        }
    }
}
