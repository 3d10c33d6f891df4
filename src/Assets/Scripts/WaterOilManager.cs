/*
 * Runs the oil and water refill step. ShowWaterOilPanel slides the panel into view, raises
 * PanelShowed and shows both hint images. Releasing a bottle raises PositionCheck, which reaches
 * checkPosition. A bottle dropped within 1.5 units of its target is tweened there and hidden, and
 * the target skeleton is shown playing "Idle2". When Idle2 ends, waterOilOnPosition marks that
 * bottle done and lowers the target. Once both are done it raises WaterOilGameOverEvent and slides
 * the panel out. Reset restores everything for the next run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace Workshop
{
    public class WaterOilManager : MonoBehaviour
    {
        [SerializeField]
        private Transform waterOilPanel;
        [SerializeField]
        private Transform visiblePositionWaterOilPanel;
        [SerializeField]
        private Transform invisiblePositionWaterOilPanel;
        [SerializeField]
        private Spine.Unity.SkeletonAnimation oil;
        [SerializeField]
        private Spine.Unity.SkeletonAnimation water;   
        [SerializeField]
        private OilWaterController newWater;
        [SerializeField]
        private OilWaterController newOil;
        [SerializeField]
        private GameObject imageWater;
        [SerializeField]
        private GameObject imageOil;
        [SerializeField]
        private Transform HideOilWaterBottles;
        /// <summary>
        /// World positions written back to the oil and water skeletons' parents by Reset.
        /// </summary>
        [SerializeField]
        private Vector3 startOilPosition;
        [SerializeField]
        private Vector3 startWaterPosition;
        /// <summary>
        /// Raised when the panel finishes sliding in, just before the hint images are shown.
        /// </summary>
        public Action PanelShowed;
        /// <summary>
        /// Raised by whichever target finishes lowering second, once both bottles have AtPosition
        /// set.
        /// </summary>
        public Action WaterOilGameOverEvent;

        Sequence seq;
        OilWaterController tempOilWaterController;
        /// <summary>
        /// Looping pulse tweens from ShowHelp, kept so HideHelp can stop them.
        /// </summary>
        Tween tween_1, tween_2;

        /// <summary>
        /// Hides both targets until a bottle is poured. The End subscriptions let the Idle2 finish
        /// drive progress.
        /// </summary>
        private void OnEnable()
        {            
            oil.state.End += waterOilOnPosition;
            water.state.End += waterOilOnPosition;            
            oil.transform.parent.gameObject.SetActive(false);
            water.transform.parent.gameObject.SetActive(false);
            newWater.PositionCheck += CheckPositionOilWaterBottle;
            newOil.PositionCheck += CheckPositionOilWaterBottle;            
        }
        private void OnDisable()
        {            
            oil.state.End -= waterOilOnPosition;
            water.state.End -= waterOilOnPosition;
            newWater.PositionCheck -= CheckPositionOilWaterBottle;
            newOil.PositionCheck -= CheckPositionOilWaterBottle;            
        }
        /// <summary>
        /// Moves the targets back before deactivating them, and returns both bottles to the panel
        /// active.
        /// </summary>
        public void Reset()
        {         
            oil.transform.parent.position = startOilPosition;
            water.transform.parent.position = startWaterPosition;

            oil.transform.parent.gameObject.SetActive(false);
            water.transform.parent.gameObject.SetActive(false);

            newOil.gameObject.SetActive(true);
            newOil.BackToPanel();
            newWater.gameObject.SetActive(true);
            newWater.BackToPanel();           
        }
        /// <summary>
        /// Shared End handler for both skeletons. Only the end of "Idle2" counts as a finished
        /// pour.
        /// </summary>
        private void waterOilOnPosition(Spine.TrackEntry trackEntry)
        {
            if (trackEntry.Animation.Name.Equals("Idle2"))
            {
                // objName is compared with each skeleton's GameObject name, the same string
                // checkPosition passes when starting Idle2, so one handler can tell oil from
                // water.
                if (trackEntry.objName.Equals(oil.gameObject.name))
                {
                    newOil.AtPosition = true;

                    // Lowers the target to the hide height over one second. If the other bottle is
                    // not done yet, the tutorial state goes back to the oil and water step.
                    oil.transform.parent.transform.DOMoveY(HideOilWaterBottles.position.y, 1).OnComplete(() => {
                        if (newOil.AtPosition && newWater.AtPosition)
                        {
                            if (WaterOilGameOverEvent != null)
                            {
                                WaterOilGameOverEvent();
                            }
                        }
                        else
                        {
                            TutorialManager.Instance.SetState(gameState.brokenMotorWaterOil);
                        }
                    });
                    
                }
                if (trackEntry.objName.Equals(water.gameObject.name))
                {
                    newWater.AtPosition = true;

                    water.transform.parent.transform.DOMoveY(HideOilWaterBottles.position.y, 1).OnComplete(() => {
                        if (newOil.AtPosition && newWater.AtPosition)
                        {
                            if (WaterOilGameOverEvent != null)
                            {
                                WaterOilGameOverEvent();
                            }
                        }
                        else
                        {
                            TutorialManager.Instance.SetState(gameState.brokenMotorWaterOil);
                        }
                    });
                    
                }
            }

            // Runs on every End event. The panel leaves only when both bottles are marked at
            // position.
            if (newOil.AtPosition && newWater.AtPosition)
            {
                waterOilPanel.DOMove(invisiblePositionWaterOilPanel.position, 1);
            }                             
        }
        public void ShowWaterOilPanel()
        {
            waterOilPanel.DOMove(visiblePositionWaterOilPanel.position, 1).OnComplete(() => {
                if (PanelShowed != null)
                {
                    PanelShowed();
                }
                imageOil.SetActive (true);
                imageWater.SetActive (true);
            });           
        }
        /// <summary>
        /// Handler for both bottles' PositionCheck. The enum picks which target, bottle and hint
        /// image are tested.
        /// </summary>
        public void CheckPositionOilWaterBottle(WaterOil type)
        {
            if (type == WaterOil.oil)
            {
                checkPosition(oil, newOil,imageOil);               
            }

            if (type == WaterOil.water)
            {
                checkPosition(water, newWater,imageWater);               
            }                       
        }
        private void checkPosition(Spine.Unity.SkeletonAnimation skeleton, OilWaterController controller, GameObject image)
        {            
            // Uses Vector2.Distance, so the z difference between bottle and target is ignored.
            float dist = Vector2.Distance(controller.transform.position, skeleton.transform.parent.transform.position);

            if (dist < 1.5f)
            {
                // The pour sound waits two seconds: one for the move tween, the rest into the
                // Idle2 animation.
                DOVirtual.DelayedCall(2.0f, () => {
                    AudioController.PlaySound("waterBottlePourOut");
                });
                tempOilWaterController = controller;
                TutorialManager.Instance.SwitchOff();
                image.gameObject.SetActive (false);
                // Join runs the scale alongside the move over the same second, and OnComplete
                // fires after both finish.
                seq = DOTween.Sequence();
                seq.Append(controller.transform.DOMove(skeleton.transform.parent.transform.position, 1));
                seq.Join(controller.transform.DOScale(Vector3.one, 1)).OnComplete(() => 
                    {
                        controller.gameObject.SetActive(false);                     
                        skeleton.transform.parent.gameObject.SetActive(true);

                        string objName = skeleton.gameObject.name.ToString();
                        // Plays Idle2 once with the object name, then queues Idle. The end of
                        // Idle2 is what triggers waterOilOnPosition.
                        skeleton.state.SetAnimation(0, "Idle2", false, objName);
                        skeleton.state.AddAnimation(0, "Idle", false, 0f, String.Empty);
                    });               
            }
            else
            {
                // A drop beyond 1.5 units resets the tutorial state and sends the bottle back.
                TutorialManager.Instance.SetState(gameState.brokenMotorWaterOil);
                controller.TurnBack();
            }
        }
        /// <summary>
        /// Pulses only bottles not yet placed, scaling to 0.6 and back every half second
        /// indefinitely with Yoyo loops.
        /// </summary>
        public void ShowHelp()
        {
            if (!newWater.AtPosition)
            {
                tween_1 = null;
                tween_1 = newWater.transform.DOScale(0.6f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }

            if (!newOil.AtPosition)
            {
                tween_2 = null;
                tween_2 = newOil.transform.DOScale(0.6f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }            
        }
        /// <summary>
        /// Kills only pulses that are still playing, then eases the bottles back to their resting
        /// scales of 0.45 for water and 0.5 for oil.
        /// </summary>
        public void HideHelp()
        {
            if (tween_1 != null && tween_1.IsPlaying())
            {
                tween_1.Kill();
                newWater.transform.DOScale(0.45f, 1);
            }
            
            if (tween_2 != null && tween_2.IsPlaying())
            {
                tween_2.Kill();
                newOil.transform.DOScale(0.5f, 1);
            }
        }

    }
}
