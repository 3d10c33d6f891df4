/*
 * Drives one customer car through a tire-service round. GetCar rolls in a random car and rolls
 * damage for the front and back wheels through a ListDamagesCreator. It then picks matching Spine
 * riding, stopping and idle animations and swaps the wheel and bolt attachments.
 * AssignDamageNextSide later applies the damage for the other two sides from the same list. The
 * jack is a per-frame rotation of one wheel pivot: SetPivot chooses the pivot, StartJackControl
 * and StopJackControl drive it, and the static CarLifted and CarDown actions announce the end of
 * travel. Manometer state changes arrive through a static event and pick pump-up or failed
 * animations for the wheel flagged by SetFlatTireFrontWheel.
 */
using Spine.Unity;
using UnityEngine;
using System;
using DG.Tweening;

namespace TireService_2
{
    public class Car : CarBase
    {
        /// <summary>
        /// Bolt objects for each wheel; hideBolts disables them in array order, so the first
        /// entries are the ones that go missing.
        /// </summary>
        [SerializeField] GameObject[] boltsFrontWheel;
        [SerializeField] GameObject[] boltsBackWheel;
        /// <summary>
        /// Degrees per second added to or taken from the pivot's z rotation while the jack moves.
        /// </summary>
        [SerializeField] private float jackSpeed;
        [SerializeField] private Transform pivotFrontWheel;
        [SerializeField] private Transform pivotBackWheel;
        [SerializeField] private FingerSwipe[] fingers;

        /// <summary>
        /// The bolt array last picked by hideBolts, front or back depending on the wheel it was
        /// called with; null until a bolt damage or a Broken wheel has been applied.
        /// </summary>
        public GameObject[] Bolts => bolts;

        /// <summary>
        /// Set by SetPivot and rotated by Update, so SetPivot has to run before StartJackControl.
        /// </summary>
        private Transform pivotWheel;
        private ListDamagesCreator listDamages;
        public ListDamagesCreator ListDamages
        {
            get
            {
                if (listDamages != null)
                    return listDamages;
                else
                    return null;
            }
        }

        public FingerSwipe[] Fingers => fingers;

        private string animationTypeRiding;
        private string animationTypeStopping;
        private string animationTypeParking;
        private GameObject[] bolts;

        /// <summary>
        /// liftCar and lowerCar keep lift and lower mutually exclusive, and Update acts on
        /// whichever is set.
        /// </summary>
        private bool lift;
        private bool lower;
        /// <summary>
        /// Bounds of the z angle, as Unity reports it in 0 to 360, inside which the jack keeps
        /// moving: (0, 10] for the front pivot and (349.9, 360] for the back.
        /// </summary>
        private float range_1;
        private float range_2;
        /// <summary>
        /// SetPivot points Movement_Up and Movement_Down at movementCar_1 or movementCar_2, because
        /// the front pivot rises as z grows and the back pivot rises as z falls.
        /// </summary>
        private delegate void Movement(Vector3 vec);
        private Movement Movement_Up;
        private Movement Movement_Down;

        protected override void Start()
        {
            base.Start();
            // The Manometer event is static, so OnDestroy removes the handler to keep a destroyed
            // car from receiving it.
            Manometer.WheelStateEvent += ManometerStateHandler;
        }

        private void OnDestroy()
        {
            Manometer.WheelStateEvent -= ManometerStateHandler;
       }

        private void Update()
        {
            if (lift) {
                Vector3 vec = pivotWheel.localRotation.eulerAngles; 
                // Zero is let through explicitly because a lowered wheel sits at 0, which is
                // outside both ranges. Front example: z climbs 0, 0.5 … 10.2; at 10.2 the test
                // fails and the pivot is snapped to 10. Back example: z falls from 0, wraps to
                // about 359.5 and stays inside (349.9, 360] until it drops below 349.9, then it is
                // snapped to 350.
                if (vec.z == 0 || (vec.z <= range_1 && vec.z > range_2))
                {
                    Movement_Up(vec);
                }
                else
                {
                    CarLifted?.Invoke();
                    // The snapped limits 350 and 10 lie inside their ranges, so a following lower
                    // starts moving at once instead of stopping immediately.
                    if (pivotWheel == pivotBackWheel)
                        pivotWheel.localRotation = Quaternion.Euler(new Vector3(vec.x, vec.y, 350));
                    else
                        pivotWheel.localRotation = Quaternion.Euler(new Vector3(vec.x, vec.y, 10));
                    liftCar(false);
                }
            }

            if (lower) {
                Vector3 vec = pivotWheel.localRotation.eulerAngles;
                // Lowering leaves the range by wrapping. Front z falls past 0 to about 359.8, and
                // back z rises past 360 to a small positive value. Either one fails the test, and
                // the pivot is set to exactly 0.
                if (vec.z == 0 || (vec.z <= range_1 && vec.z > range_2))
                {
                    Movement_Down(vec);
                }
                else
                {
                    CarDown?.Invoke();
                    pivotWheel.localRotation = Quaternion.Euler(new Vector3(vec.x, vec.y, 0));
                    lowerCar(false);
                }
            }
        }

        [ContextMenu("Get Car")]
        public override void GetCar()
        {
            // Damage must be rolled before the riding animation starts, because AssignDamage fills
            // in the animation names used below.
            AssignRandomCar();
            AssignDamage();
            driver.SadDriverInCar();
            driver.TurnDriver(true);
            AudioController.PlaySound("GetCar");

            fa.state.SetAnimation(0, animationTypeRiding, true);
            // Rides the car in along local x over speed seconds with a looping riding animation.
            // On completion the stopping animation plays once, and MakeOrder switches to the
            // matching idle.
            CarTransform.DOLocalMoveX(parking.transform.position.x, speed).SetEase(Ease.Linear).OnComplete(() =>
            {
                fa.state.SetAnimation(0, animationTypeStopping, false);
                MakeOrder();
            });
        }

        [ContextMenu("Move Away")]
        public override void MoveAway()
        {
            base.MoveAway();
            driver.HappyDriverInCar();
        }

        protected override void MakeOrder()
        {
            base.MakeOrder();
            SetAnimation(animationTypeParking, false);
        }

        public static Action CarLifted;
        public static Action CarDown;

        /// <summary>
        /// Strings other than "up" and "down" are ignored.
        /// </summary>
        public void StartJackControl(string state)
        {
            if (state == "up")
                liftCar(true);
            if (state == "down")
                lowerCar(true);
        }

        /// <summary>
        /// Clears both flags, so Update leaves the pivot where it is without firing CarLifted or
        /// CarDown.
        /// </summary>
        public void StopJackControl()
        {
            liftCar(false);
            lowerCar(false);
        }

        void liftCar(bool state)
        {
            if (state)
            {
                lower = false;
                lift = true;
            }
            else
                lift = false;
        }

        void lowerCar(bool state)
        {
            if (state)
            {
                lift = false;
                lower = true;
            }
            else
                lower = false;
        }

        private void AssignDamage()
        {
            bool brokenWeel = false;
            bool wheelWithBolts = false;
            bool blowWheel = false;

            listDamages = new ListDamagesCreator();
            // Indices 0 and 1 are cast to CarSides and read from the new list; index 0 dresses the
            // front wheel slot and index 1 the back.
            for (int i = 0; i < 2; i++)
            {
                TypeDamage damage = listDamages[(CarSides)i];

                if (i == 0)
                    assignWheelsDamages(damage, "koleso per zdute");

                if (i == 1)
                    assignWheelsDamages(damage, "koleso zad zdute");

                if (damage == TypeDamage.Broken)
                    brokenWeel = true;

                if (damage == TypeDamage.BlowAway)
                    blowWheel = true;

                if (damage == TypeDamage.Wheel_1_Bolt || damage == TypeDamage.Wheel_2_Bolts || damage == TypeDamage.Wheel_3_Bolts || damage == TypeDamage.Normal)
                    wheelWithBolts = true;
            }

            // Broken outranks BlowAway, which outranks the bolt and Normal damages, so a car with
            // one Broken and one BlowAway wheel gets the flat-tire animations. If neither wheel
            // matches any of these, for example two Pumped wheels, the three animation names keep
            // their earlier values.
            if (brokenWeel)
            {
                animationTypeRiding = "RidingFlatTireFront";
                animationTypeStopping = "StoppingFlatTireFront";
                animationTypeParking = "IdleFlatTireFront";
                return;
            }

            if (blowWheel)
            {
                animationTypeRiding = "RidingBrokenFrontWheel";
                animationTypeStopping = "StoppingBrokenFrontWheel";
                animationTypeParking = "IdleBrokenFrontWheel";
                return;
            }

            if (wheelWithBolts)
            {
                animationTypeRiding = "Riding";
                animationTypeStopping = "Stopping";
                animationTypeParking = "Idle";
                return;
            }

        }

        /// <summary>
        /// Reads sides 2 and 3 from the list built by AssignDamage, so GetCar must have run first.
        /// Side 2 goes onto the front wheel slot and side 3 onto the back, with an idle animation
        /// swapped in for BlowAway and Broken.
        /// </summary>
        public void AssignDamageNextSide()
        {
            for (int i = 2; i < 4; i++)
            {
                TypeDamage damage = listDamages[(CarSides)i];

                if (i == 2)
                {
                    if(damage == TypeDamage.BlowAway)
                        SetAnimation("IdleBrokenFrontWheel");
                    if(damage == TypeDamage.Broken)
                        SetAnimation("IdleFlatTireFront");

                    assignWheelsDamages(damage, "koleso per zdute");
                }

                else if(i == 3)
                {
                    if (damage == TypeDamage.BlowAway)
                        SetAnimation("IdleBrokenBackWheel");
                    if (damage == TypeDamage.Broken)
                    {
                        ResetAnimation();
                        SetAnimation("IdleFlatTireBack");
                    }

                    assignWheelsDamages(damage, "koleso zad zdute");
                }
            }
        }

        /// <summary>
        /// Dresses the slot chosen by side "front" or "back" according to type: "broken" shows the
        /// broken wheel, "zero" clears the slot, and "new" restores the slot's own attachment plus
        /// the model 5 overlay.
        /// </summary>
        public void AssignWheel(string side, string type)
        {
            string wheel = string.Empty;

            if (side == "front")
                wheel = "koleso per zdute";
            if (side == "back")
                wheel = "koleso zad zdute";

            if (type == "broken")
                SetAttachment(wheel, "5koleso5polomka");
            if (type == "zero")
                SetAttachment(wheel, null);
            if (type == "new")
            {
                SetAttachment(wheel, wheel);
                if (wheel == "koleso zad zdute")
                    SetAttachment("koleso zad Nakladka", "koleso" + 5 + " zad Nakladka" + 5);
                else 
                    SetAttachment("koleso per Nakladka", "koleso" + 5 + " per Nakladka" + 5);
            }
        }

        /// <summary>
        /// Puts the attachment for one damage type on a wheel slot. BlowAway is the only type that
        /// swaps in a different wheel attachment (slot name plus "3"). Broken shows the broken
        /// wheel and clears the overlay slot, and the bolt types keep the wheel but hide 1, 2 or 3
        /// of its bolts.
        /// </summary>
        private void assignWheelsDamages(TypeDamage type, string wheel)
        {
            bool needUpperNakladka = true;

            switch (type)
            {
                case TypeDamage.Normal:
                    SetAttachment(wheel, wheel);
                    break;
                case TypeDamage.BlowAway:
                    SetAttachment(wheel, wheel + "3");
                    break;
                case TypeDamage.Pumped:
                    SetAttachment(wheel, wheel);
                    break;
                case TypeDamage.Broken:
                    needUpperNakladka = false;
                    // Hides no bolt but still points bolts at this wheel's array.
                    hideBolts(0, wheel);
                    SetAttachment(wheel, "5koleso5polomka");
                    break;
                case TypeDamage.Wheel_1_Bolt:
                    SetAttachment(wheel, wheel);
                    hideBolts(1, wheel);
                    break;
                case TypeDamage.Wheel_2_Bolts:
                    SetAttachment(wheel, wheel);
                    hideBolts(2, wheel);
                    break;
                case TypeDamage.Wheel_3_Bolts:
                    SetAttachment(wheel, wheel);
                    hideBolts(3, wheel);
                    break;
            }

            // Every type except Broken gets the model 5 overlay on the matching front or back
            // slot.
            if (needUpperNakladka)
            {
                int modelId = 5;
                if (wheel == "koleso zad zdute")
                    SetAttachment("koleso zad Nakladka", "koleso" + modelId.ToString() + " zad Nakladka" + modelId.ToString());
                else
                    SetAttachment("koleso per Nakladka", "koleso" + modelId.ToString() + " per Nakladka" + modelId.ToString());
            }
            else
            {
                if (wheel == "koleso zad zdute")
                    SetAttachment("koleso zad Nakladka", null);
                else
                    SetAttachment("koleso per Nakladka", null);
            }
        }

        /// <summary>
        /// Disables the first quantity bolts of the front array when wheelType is the front slot
        /// name, otherwise of the back array. A quantity above the array length hides all of them,
        /// and nothing here re-enables bolts.
        /// </summary>
        private void hideBolts(int quantity, string wheelType)
        {
            int count = 0;
            if (wheelType == "koleso per zdute")
                bolts = boltsFrontWheel;
            else
                bolts = boltsBackWheel;

            foreach (GameObject bolt in bolts)
            {
                if (count == quantity)
                    break;
                bolt.SetActive(false);
                count += 1;
            }
        }

        private bool flatTireFrontWheel;
        /// <summary>
        /// Starts at state_4, so a first state_4 event plays the broken idle rather than a failed
        /// animation.
        /// </summary>
        private StateWheel currentState = StateWheel.state_4;

        /// <summary>
        /// currentState &lt; state compares the enum's underlying values. Moving to a higher state
        /// plays the failed animation numbered for the new state, and anything else plays the
        /// pump-up step. Example: state_2 then state_3 plays PumpUp…Failed2, while state_4 then
        /// state_3 plays PumpUp…1; state_1 always plays step 3.
        /// </summary>
        private void ManometerStateHandler(int percent, StateWheel state)
        {
            string anim = string.Empty;
            switch (state)
            {
                case StateWheel.state_1:
                    anim = flatTireFrontWheel ? "PumpUpFrontWheel3" : "PumpUpBackWheel3";
                    SetAnimation(anim, false);
                    break;
                case StateWheel.state_2:
                    if (currentState < state)
                    {
                        anim = flatTireFrontWheel ? "PumpUpFrontWheelFailed3" : "PumpUpBackWheelFailed3";
                        SetAnimation(anim, false);
                    }
                    else
                    {
                        anim = flatTireFrontWheel ? "PumpUpFrontWheel2" : "PumpUpBackWheel2";
                        SetAnimation(anim, false);
                    }
                    break;
                case StateWheel.state_3:
                    if (currentState < state)
                    {
                        anim = flatTireFrontWheel ? "PumpUpFrontWheelFailed2" : "PumpUpBackWheelFailed2";
                        SetAnimation(anim, false);
                    }
                    else
                    {
                        anim = flatTireFrontWheel ? "PumpUpFrontWheel1" : "PumpUpBackWheel1";
                        SetAnimation(anim, false);
                    }
                    break;
                case StateWheel.state_4:
                    if (currentState < state)
                    {
                        anim = flatTireFrontWheel ? "PumpUpFrontWheelFailed1" : "PumpUpBackWheelFailed1";
                        SetAnimation(anim, false);
                    }
                    else
                    {
                        anim = flatTireFrontWheel ? "IdleBrokenFrontWheel" : "IdleBrokenBackWheel";
                        SetAnimation(anim, false);
                    }
                    break;
            }

            // Remembered for the direction check on the next event.
            currentState = state;
        }

        /// <summary>
        /// Any side other than "front" selects the back pivot.
        /// </summary>
        public void SetPivot (string side)
        {
            if(side == "front")
            {
                range_1 = 10;
                range_2 = 0;
                pivotWheel = pivotFrontWheel;
                Movement_Up = movementCar_2;
                Movement_Down = movementCar_1;
            }
            else
            {
                range_1 = 360;
                range_2 = 349.9f;
                pivotWheel = pivotBackWheel;
                Movement_Up = movementCar_1;
                Movement_Down = movementCar_2;
            }
        }

        private void movementCar_1(Vector3 vec)
        {
            // The compound assignment changes only the local copy of the angles; the new z goes
            // straight into the rotation.
            pivotWheel.localRotation = Quaternion.Euler(new Vector3(vec.x, vec.y, vec.z -= jackSpeed * Time.deltaTime));
        }

        private void movementCar_2(Vector3 vec)
        {
            pivotWheel.localRotation = Quaternion.Euler(new Vector3(vec.x, vec.y, vec.z += jackSpeed * Time.deltaTime));
        }

        /// <summary>
        /// Chooses whether ManometerStateHandler plays front-wheel or back-wheel animations.
        /// </summary>
        public void SetFlatTireFrontWheel(bool state)
        {
            flatTireFrontWheel = state;
        }

        private void hp()
        {
            fa.state.SetAnimation(0, animationTypeStopping, false);
            MakeOrder();
        }
    }
}
