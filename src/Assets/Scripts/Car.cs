/*
 * Manages one repairable car in the workshop, built on CarBase. SetBrokenDetails marks which parts
 * are broken and swaps the skeleton's attachments to match. While enabled, each entry in
 * brokenDetails has its HoldItem event wired to HideBrokenDetail and its PutBackItem event wired
 * to ShowBrokenDetail. CarRepairsManager later calls ShowNewDetail as new parts are fitted,
 * HideAllBrokenDetails once every broken part is trashed, and MoveAway when the car leaves. The
 * quantityBrokenDetails and brokenMotor values are rebuilt on each SetBrokenDetails call and read
 * by the manager to decide the next step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Workshop
{
    public class Car : CarBase
    {        
        [SerializeField]
        private string carrId;        
        [SerializeField]
        private ParticleSystem smoke;        
        [SerializeField]
        private Sprite brokenHoodColorSprite;
        [SerializeField]
        private Animator hoodAnimator;

        /// <summary>
        /// Counts list entries in the last SetBrokenDetails call that matched one of the five
        /// codes, repeats included. CarRepairsManager compares its trash count against this number.
        /// </summary>
        private int quantityBrokenDetails;
        /// <summary>
        /// Set to true only by code 2 in SetBrokenDetails. MakeOrder in CarRepairsManager reads it
        /// to decide whether the motor-fix button appears.
        /// </summary>
        private bool brokenMotor;        

        public Animator HoodAnimator
        {
            get
            {
                return hoodAnimator;
            }
        }
        public Sprite BrokenHoodColorSprite
        {
            get
            {
                return brokenHoodColorSprite;
            }
        }
        public bool BrokenMotor
        {
            get
            {
                return brokenMotor;
            }
        }
        public int QuantityBrokenDetails
        {
            get
            {
                return quantityBrokenDetails;
            }
        }        
        public string CarrId
        {
            get
            {
                return carrId;
            }
        }
        /// <summary>
        /// Part controllers for this car, matched to a part by their type field. They are flagged
        /// broken by SetBrokenDetails, and they are also the objects CarRepairsManager listens to
        /// for drops.
        /// </summary>
        public DetailsController[] brokenDetails;        
                   
        /// <summary>
        /// Runs fa.Initialize(false) and SetColor before subscribing. Picking up a broken part then
        /// hides its broken attachment, and putting it back shows it again.
        /// </summary>
        private void OnEnable()
        {
            fa.Initialize(false);      
            SetColor();
            foreach (var detail in brokenDetails)
            {
                detail.HoldItem += HideBrokenDetail;
                detail.PutBackItem += ShowBrokenDetail;
            }
        }
        /// <summary>
        /// Removes the same two handlers OnEnable added, so re-enabling does not attach them twice
        /// and a disabled car stops reacting to its parts.
        /// </summary>
        private void OnDisable()
        {            
            foreach (var detail in brokenDetails)
            {
                detail.HoldItem -= HideBrokenDetail;
                detail.PutBackItem -= ShowBrokenDetail;
            }
        }
        /// <summary>
        /// Passes "Riding" and "Stopping" with false to the base GetCar, then has driver pick a
        /// random driver for this visit.
        /// </summary>
        public override void GetCar()
        {
            base.GetCar("Riding","Stopping",false);
            driver.AssignRandomDriver();
        }
        /// <summary>
        /// After the base leave logic, turns off every part's renderer so dropped or leftover parts
        /// are not drawn once the car drives off.
        /// </summary>
        public override void MoveAway()
        {
            base.MoveAway();
            foreach (var item in brokenDetails)
            {
                item.Ren.enabled = false;
            }
        }
        /// <summary>
        /// Puts "Idle" on track 0 before the base order logic runs.
        /// </summary>
        protected override void MakeOrder()
        {
            fa.state.SetAnimation(0, "Idle", false, string.Empty);
            base.MakeOrder();
        }
        /// <summary>
        /// Starts from a clean state each call: both counters are reset, every intact attachment is
        /// shown, and every broken one plus window is cleared. Then each code in list is applied.
        /// For example, list {0, 4} swaps bottom and door to their broken attachments, flags the
        /// bottom and door controllers as broken, and leaves quantityBrokenDetails at 2.
        /// </summary>
        public void SetBrokenDetails(List<int> list)
        {
            brokenMotor = false;
            quantityBrokenDetails = 0;            
           
            fa.skeleton.SetAttachment(bottom, bottom);
            fa.skeleton.SetAttachment(trunk, trunk);
            fa.skeleton.SetAttachment(hood, hood);
            fa.skeleton.SetAttachment(roof, roof);
            fa.skeleton.SetAttachment(door, door);
            fa.skeleton.SetAttachment(brokenBottom, null);
            fa.skeleton.SetAttachment(brokenTrunk, null);
            fa.skeleton.SetAttachment(brokenHood, null);
            fa.skeleton.SetAttachment(brokenRoof, null);
            fa.skeleton.SetAttachment(brokenDoor, null);
            fa.skeleton.SetAttachment(window, null);

            // Codes map as 0 bottom, 1 trunk, 2 motor/hood, 3 roof, 4 door. Any other value is
            // ignored and is not counted.
            foreach (var detail in list)
            {
                switch (detail)
                {
                    case 0:
                        fa.skeleton.SetAttachment(bottom, null);
                        fa.skeleton.SetAttachment(brokenBottom, brokenBottom);

                        quantityBrokenDetails++;

                        foreach (var item in brokenDetails)
                        {
                            if (item.type == DetailType.bottom)
                            {
                                item.broken = true;
                            }
                        }                        
                        break;
                    case 1:
                        fa.skeleton.SetAttachment(trunk, null);
                        fa.skeleton.SetAttachment(brokenTrunk, brokenTrunk);

                        quantityBrokenDetails++;

                        foreach (var item in brokenDetails)
                        {
                            if (item.type == DetailType.trunk)
                            {
                                item.broken = true;
                            }
                        }
                        break;
                    // Unlike the other cases, code 2 swaps no attachment. It sets brokenMotor,
                    // starts smoke and flags the hood controllers as broken.
                    case 2:                      

                        quantityBrokenDetails++;

                        brokenMotor = true;
                        smoke.Play();
                        foreach (var item in brokenDetails)
                        {
                            if (item.type == DetailType.hood)
                            {
                                item.broken = true;
                            }
                        }
                        break;
                    case 3:
                        fa.skeleton.SetAttachment(roof, null);
                        fa.skeleton.SetAttachment(brokenRoof, brokenRoof);

                        quantityBrokenDetails++;

                        foreach (var item in brokenDetails)
                        {
                            if (item.type == DetailType.roof)
                            {
                                item.broken = true;
                            }
                        }
                        break;
                    case 4:
                        fa.skeleton.SetAttachment(door, null);
                        fa.skeleton.SetAttachment(brokenDoor, brokenDoor);

                        quantityBrokenDetails++;

                        foreach (var item in brokenDetails)
                        {
                            if (item.type == DetailType.door)
                            {
                                item.broken = true;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Handler for a part's HoldItem event. It clears the broken attachment of the part being
        /// held, so the car does not show it twice while the player drags it.
        /// </summary>
        public void HideBrokenDetail(DetailType type)
        {
            switch (type)
            {
                case DetailType.bottom:
                    fa.skeleton.SetAttachment(brokenBottom, null);
                    break;
                case DetailType.door:
                    fa.skeleton.SetAttachment(brokenDoor, null);
                    break;
                case DetailType.roof:
                    fa.skeleton.SetAttachment(brokenRoof, null);
                    break;
                case DetailType.hood:
                    fa.skeleton.SetAttachment(brokenHood, null);
                    break;
                case DetailType.trunk:
                    fa.skeleton.SetAttachment(brokenTrunk, null);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Handler for PutBackItem. It restores the broken attachment when a held part returns to
        /// the car.
        /// </summary>
        public void ShowBrokenDetail(DetailType type)
        {
            switch (type)
            {
                case DetailType.bottom:
                    fa.skeleton.SetAttachment(brokenBottom, brokenBottom);
                    break;
                case DetailType.door:
                    fa.skeleton.SetAttachment(brokenDoor, brokenDoor);
                    break;
                case DetailType.roof:
                    fa.skeleton.SetAttachment(brokenRoof, brokenRoof);
                    break;
                case DetailType.hood:
                    fa.skeleton.SetAttachment(brokenHood, brokenHood);
                    break;
                case DetailType.trunk:
                    fa.skeleton.SetAttachment(brokenTrunk, brokenTrunk);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Called by CarRepairsManager after a new part snaps into place. It shows the intact
        /// attachment for that part type.
        /// </summary>
        public void ShowNewDetail(DetailType type)
        {
            switch (type)
            {
                case DetailType.bottom:
                    fa.skeleton.SetAttachment(bottom, bottom);
                    break;
                case DetailType.door:
                    fa.skeleton.SetAttachment(door, door);
                    break;
                case DetailType.roof:
                    fa.skeleton.SetAttachment(roof, roof);
                    break;
                case DetailType.hood:
                    fa.skeleton.SetAttachment(hood, hood);
                    break;
                case DetailType.trunk:
                    fa.skeleton.SetAttachment(trunk, trunk);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Scaling to zero hides the part objects while keeping them active and subscribed.
        /// CarRepairsManager calls this after all broken parts are in the trashcan.
        /// </summary>
        public void HideAllBrokenDetails()
        {
            foreach (var item in brokenDetails)
            {
                item.transform.localScale = new Vector3(0, 0, 0);
            }
        }
        /// <summary>
        /// Stops the smoke started by code 2 in SetBrokenDetails. It is reached through
        /// CarRepairsManager.HideFixMotorButton.
        /// </summary>
        public void HideSmoke()
        {
            smoke.Stop();
        }
    }
}
