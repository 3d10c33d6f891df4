/*
 * Runs the broken-engine repair game. StartGame opens the hood and calls Reset, which reads the
 * broken part from GameSettings, marks each DetailController broken or new, and lays out the panel
 * buttons. A broken motor or battery first needs its handle tapped, which raises CogwheelGame or
 * PipingGame. Once both finished flags are true, broken parts can be dragged to the trashcan; then
 * replacements are dragged from the panel back onto them. When no part is hidden, the water and
 * oil stage starts, and its game-over event closes the hood and raises GameOverEvent.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Workshop
{
    public class BrokenMotorManager : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer brokenMotorCarColor;

        [SerializeField]
        private ParticleSystem smoke;
        [SerializeField]
        private ParticleSystem sparks_rain;
        [SerializeField]
        private ParticleSystem stars;
        [SerializeField]
        private ParticleSystem wellDone;
        [SerializeField]
        private DetailController[] details;
        [SerializeField]
        private NewDetail newDetail;
        [SerializeField]
        private Trashcan trashcan;
        [SerializeField]
        private PanelController panel;
        [SerializeField]
        private ChooseDetail[] buttons;
        [SerializeField]
        private SpriteTouchHandler fixMotor;
        [SerializeField]
        private SpriteTouchHandler fixWire;
        [SerializeField]
        private Animator hood;
        [SerializeField]
        private CogwheelManager cog;
        [SerializeField]
        private PipingManager piping;
        [SerializeField]
        private Color helpDetailColor;
        [SerializeField]
        private SpriteRenderer[] helpDetailsSpriteRenderer;
        [SerializeField]
        private SpriteRenderer[] lightBrokenDetailSpriteRenderer;
        [SerializeField]
        private Sprite[] helpDetailImage;
        [SerializeField]
        private Sprite[] lightBrokenDetailImage;
        [SerializeField]
        private WaterOilManager waterOilManager;

        /// <summary>
        /// Holds the last pressed button when its part is not broken; while set,
        /// CheckPositionNewDetail ignores the release.
        /// </summary>
        private ChooseDetail UnbrokenDetail;
        /// <summary>
        /// False only while the motor is broken and its handle has not been tapped;
        /// TryStartPlayPazleGame waits for this and fixWireFinished together.
        /// </summary>
        private bool fixMotorFinished;
        private bool fixWireFinished;
        private bool newCar;
        private Sequence seq;
        /// <summary>
        /// Button whose replacement is being dragged; it sits at zero scale during the drag and is
        /// restored if the drop misses.
        /// </summary>
        private ChooseDetail currentDetail;
        /// <summary>
        /// Button of the broken part, placed in a visible slot by Reset and pulsed by
        /// ShowHelpNewDetails.
        /// </summary>
        private ChooseDetail brokenDetailButton;
        /// <summary>
        /// Looping help pulse on brokenDetailButton, kept so it can be killed.
        /// </summary>
        private Tween tween;

        public System.Action CogwheelGame;
        public System.Action PipingGame;
        public System.Action GameOverEvent;

        public SpriteRenderer BrokenMotorCarColor
        {
            get { return brokenMotorCarColor; }
            set { brokenMotorCarColor = value; }
        }

        /// <summary>
        /// Reset runs after the open trigger, so the parts, handles and buttons are set while the
        /// hood animates.
        /// </summary>
        public void StartGame()
        {
            AudioController.PlaySound("OpenOldBrokenHood");
            OpenHood();
            Reset();
        }

        /// <summary>
        /// The same handlers are removed in OnDisable, so a disable and re-enable does not register
        /// them twice.
        /// </summary>
        private void OnEnable()
        {
            foreach (var det in details)
            {
                det.FingerUp += CheckPositionBrokenDetail;
            }

            foreach (var button in buttons)
            {
                button.TouchUpEvent += CheckPositionNewDetail;
                button.ButtonPress += PressButtonNewDetailPanel;
            }

            waterOilManager.WaterOilGameOverEvent += gameOverWaterOil;
            waterOilManager.PanelShowed += waterOilPanelShowed;

            fixMotor.ObjTouchUp += GoToCogwheel;
            fixWire.ObjTouchUp += GoToPiping;
        }

        private void OnDisable()
        {
            foreach (var det in details)
            {
                det.FingerUp -= CheckPositionBrokenDetail;
            }

            foreach (var button in buttons)
            {
                button.TouchUpEvent -= CheckPositionNewDetail;
                button.ButtonPress -= PressButtonNewDetailPanel;
            }

            waterOilManager.WaterOilGameOverEvent -= gameOverWaterOil;
            waterOilManager.PanelShowed -= waterOilPanelShowed;

            fixMotor.ObjTouchUp -= GoToCogwheel;
            fixWire.ObjTouchUp -= GoToPiping;
        }

        public void OpenHood()
        {
            hood.SetTrigger("open");
            TutorialManager.Instance.SetState(gameState.brokenMotorPipingAndCogwheel);
        }

        private void CloseHood()
        {
            AudioController.PlaySound("CloseHood");
            hood.SetTrigger("close");
        }

        /// <summary>
        /// Receives FingerUp, which a part raises only while its PlayPazleGame is true.
        /// </summary>
        private void CheckPositionBrokenDetail(DetailController controller)
        {
            TutorialManager.Instance.SetState(gameState.brokenMotorBrokenDetails);


            // Within 2 world units of the trashcan the part is thrown away with trash_1, trash_2
            // or trash_3 (integer Range excludes 4); otherwise it flies back to its start.
            float distance = Vector2.Distance(controller.transform.position, trashcan.transform.position);
            if (distance < 2f)
            {
                int trashSound = UnityEngine.Random.Range(1, 4);
                AudioController.PlaySound("trash_" + trashSound.ToString());
                controller.HideObj(trashcan.transform.position);
            }
            else
            {
                controller.TurnBack();
            }

            // True when no part is both broken and still visible; with one broken part it turns
            // true as soon as that part is trashed.
            bool newCar = true;


            foreach (var det in details)
            {
                if (!det.Hide && det.Broken)
                {
                    newCar = false;
                    break;
                }
            }

            if (newCar)
            {
                congratulation();
                // After one second the trashcan goes and the panel opens; button scales are set
                // back to one because a help pulse or a zero-scale drag can leave them changed.
                DOVirtual.DelayedCall(1f, () =>
                {
                    trashcan.HideTrashcan();
                    foreach (var button in buttons)
                    {
                        if (button.transform.localScale != Vector3.one)
                        {
                            button.transform.localScale = Vector3.one;
                        }
                    }
                    panel.ShowPanel();
                    AudioController.PlayStream(AudioController.ReaderSource, "n-46", loop: false, async: true);
                    TutorialManager.Instance.SetState(gameState.brokenMotorNewDetails);
                });
            }
        }

        /// <summary>
        /// Receives a button's release; the dragged replacement counts as placed when it is within
        /// 1 unit of a part's start position, its name matches and that part is still in the drag
        /// stage.
        /// </summary>
        private void CheckPositionNewDetail()
        {
            TutorialManager.Instance.SetState(gameState.brokenMotorNewDetails);

            // A press on a part that isn't broken already played a mistake line and started no
            // drag, so the release is ignored.
            if (UnbrokenDetail != null)
            {
                return;
            }
            bool show = false;
            foreach (var det in details)
            {
                float dist = Vector2.Distance(det.StartPosition, newDetail.transform.position);

                if (dist < 1f && newDetail.CurrentDetailName == det.DetailName && det.PlayPazleGame)
                {
                    // The button is marked hidden and the part becomes new again, losing its
                    // pulsing highlight.
                    currentDetail.hiden = true;
                    det.TurnBackAsNew();
                    hideLightBrokenDetail(det.DetailName);
                    show = true;
                }
            }
            // On a miss the button reappears and no button is held.
            if (!show && currentDetail != null)
            {
                currentDetail.transform.localScale = Vector3.one;
                currentDetail = null;
            }

            // Trashed parts keep Hide true until TurnBackAsNew, so the panel closes only when
            // every trashed part has been replaced.
            bool panelHide = true;

            foreach (var det in details)
            {
                if (det.Hide)
                {
                    panelHide = false;
                    break;
                }
            }

            if (panelHide)
            {
                panel.HidePanel();
                congratulation();
                newDetail.StopDrag();
                newDetail.gameObject.SetActive(false);
                waterOilManager.ShowWaterOilPanel();
            }

            // The replacement is stopped and hidden on every release, hit or miss.
            newDetail.StopDrag();
            newDetail.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs when the water and oil panel appears; every button goes back to its StartPosition
        /// with hiden cleared.
        /// </summary>
        private void waterOilPanelShowed()
        {
            TutorialManager.Instance.SetState(gameState.brokenMotorWaterOil);
            AudioController.PlayStream(AudioController.ReaderSource, "n-47", loop: false, async: true);
            foreach (var button in buttons)
            {
                button.transform.localPosition = button.StartPosition;
                button.hiden = false;
            }
        }

        /// <summary>
        /// Removes itself first so a repeated game-over event does not replay the ending; OnEnable
        /// adds it again.
        /// </summary>
        private void gameOverWaterOil()
        {
            waterOilManager.WaterOilGameOverEvent -= gameOverWaterOil;
            congratulation();
            CloseHood();
            DOVirtual.DelayedCall(2f, () => { if (GameOverEvent != null) GameOverEvent(); });
        }

        /// <summary>
        /// Reset calls this when no mini-game is needed. Each handle is hidden, with its tutorial
        /// step, only while still active. When both flags are true, every broken part becomes
        /// draggable and the trashcan appears a second later.
        /// </summary>
        public void TryStartPlayPazleGame()
        {
            if (fixMotorFinished)
            {
                if (fixMotor.gameObject.activeSelf)
                {
                    fixMotor.gameObject.SetActive(false);
                    TutorialManager.Instance.SetState(gameState.brokenMotorPiping);
                }
            }
            if (fixWireFinished)
            {
                if (fixWire.gameObject.activeSelf)
                {
                    fixWire.gameObject.SetActive(false);
                    TutorialManager.Instance.SetState(gameState.brokenMotorCogwheel);
                }
            }
            if (fixMotorFinished && fixWireFinished)
            {
                foreach (var det in details)
                {
                    if (det.Broken)
                    {
                        det.PlayPazleGame = true;
                    }
                }
                DOVirtual.DelayedCall(1f, () =>
                {
                    trashcan.ShowTrashcan();
                    AudioController.PlayStream(AudioController.ReaderSource, "n-45", loop: false, async: true);
                    TutorialManager.Instance.SetState(gameState.brokenMotorBrokenDetails);
                });
            }
        }

        /// <summary>
        /// Finds the part named by the button's DetailID. A broken one starts a replacement drag.
        /// Any other is stored in UnbrokenDetail and answered with a random mistake_1 to mistake_3
        /// line.
        /// </summary>
        public void PressButtonNewDetailPanel(ChooseDetail detail)
        {
            UnbrokenDetail = null;
            foreach (var det in details)
            {
                if (detail.DetailID == det.DetailName)
                {
                    if (det.Broken)
                    {
                        currentDetail = detail;
                        // The button shrinks to zero so it looks picked up while NewDetail follows
                        // the finger.
                        detail.transform.localScale = Vector3.zero;
                        newDetail.gameObject.SetActive(true);
                        newDetail.ChooseNewDetail(detail.DetailID);
                    }
                    else
                    {
                        UnbrokenDetail = detail;
                        int mistake = UnityEngine.Random.Range(1, 4);
                        AudioController.PlayStream(AudioController.ReaderSource, "mistake_" + mistake.ToString(), loop: false, async: true);
                    }
                }
            }
        }

        private void Reset()
        {
            // Every part is first taken out of the drag stage so nothing can be moved until
            // TryStartPlayPazleGame allows it.
            waterOilManager.Reset();
            foreach (var det in details)
            {
                det.PlayPazleGame = false;
            }

            string brokenDetail = GameSettings.GetBrokenEngineDetail();
            // Both flags start true; only a broken motor or battery sets its own flag false.
            fixMotorFinished = true;
            fixWireFinished = true;

            bool hidePos = false;

            foreach (var det in details)
            {
                det.PlayPazleGame = false;
                if (brokenDetail != det.DetailName)
                {
                    det.AssignDetail(false);
                }
                else
                {
                    det.AssignDetail(true);
                    // Starts the pulsing highlight of the broken part in opaque white.
                    setImage(brokenDetail, lightBrokenDetailImage, false);
                    if (det.DetailName == "motor")
                    {
                        // A broken motor needs the cogwheel game first: level 0 is set and hidden,
                        // the fixMotor handle is shown and smoke starts.
                        cog.SetLevel(true, 0);
                        cog.HideCurrentLevel();
                        fixMotor.gameObject.SetActive(true);
                        fixMotorFinished = false;
                        hidePos = true;
                        smoke.Play();
                    }

                    if (det.DetailName == "battery")
                    {
                        piping.SetLevel(true, 0);
                        piping.HideCurrentLevel();
                        fixWire.gameObject.SetActive(true);
                        fixWireFinished = false;
                        hidePos = true;
                        sparks_rain.Play();
                    }
                }
            }

            // With no mini-game pending, broken parts become draggable at once.
            if (!hidePos)
            {
                TryStartPlayPazleGame();
            }

            // Every button is first pushed to x 1180, away from the four slots at x 80, 300, 520
            // and 740 (i * 220 + 80).
            foreach (var button in buttons)
            {
                button.transform.localPosition = new Vector3(1180, button.transform.localPosition.y, button.transform.localPosition.z);
            }
            // Picks the broken part's slot from 0 to 3; a value of 2, for example, places its
            // button at x 520.
            int random = UnityEngine.Random.Range(0, 4);

            foreach (var button in buttons)
            {
                if (brokenDetail == button.DetailID)
                {
                    int x = random * 220 + 80;
                    button.transform.localPosition = new Vector3(x, button.transform.localPosition.y, button.transform.localPosition.z);
                    brokenDetailButton = button;
                    break;
                }
            }



            // Takes up to three other buttons in array order from the first six, skipping the
            // broken one, to fill the free slots; all others stay at x 1180.
            Queue<ChooseDetail> bones = new Queue<ChooseDetail>();

            for (int i = 0; i < 6; i++)
            {
                if (bones.Count == 3)
                {
                    break;
                }

                if (buttons[i].DetailID == brokenDetail)
                {
                    continue;
                }

                bones.Enqueue(buttons[i]);
            }

            // Free slots are filled in order; with random 1 the queued buttons land at x 80, 520
            // and 740. Their y and z are taken from buttons[i], the button with that array index.
            for (int i = 0; i < 4; i++)
            {
                if (i == random)
                {
                    continue;
                }
                int newX = i * 220 + 80;
                var dequeue = bones.Dequeue();
                dequeue.transform.localPosition = new Vector3(newX, buttons[i].transform.localPosition.y, buttons[i].transform.localPosition.z);
            }
        }

        /// <summary>
        /// The flag is set before CogwheelGame is raised, so the next TryStartPlayPazleGame sees
        /// the motor as done.
        /// </summary>
        private void GoToCogwheel(SpriteTouchHandler obj)
        {
            fixMotorFinished = true;
            fixMotor.gameObject.SetActive(false);
            if (CogwheelGame != null)
            {
                CogwheelGame();
            }
        }

        private void GoToPiping(SpriteTouchHandler obj)
        {
            fixWireFinished = true;
            fixWire.gameObject.SetActive(false);
            if (PipingGame != null)
            {
                PipingGame();
            }
        }

        /// <summary>
        /// Jumps to the water and oil stage, turning off both handles and both effects.
        /// </summary>
        public void EditorWaterOil()
        {
            fixMotor.gameObject.SetActive(false);
            fixWire.gameObject.SetActive(false);
            smoke.Stop();
            sparks_rain.Stop();
            waterOilManager.ShowWaterOilPanel();

        }

        /// <summary>
        /// Swaps the active hood: the old animator's object is switched off and the given one on.
        /// The given one is kept for OpenHood and CloseHood, and because the parameter hides the
        /// field, this.hood is used.
        /// </summary>
        public void SetColorHood(Sprite color, Animator hood)
        {
            this.brokenMotorCarColor.sprite = color;
            if (this.hood != null)
            {
                this.hood.gameObject.SetActive(false);
            }
            hood.gameObject.SetActive(true);
            this.hood = hood;

        }

        /// <summary>
        /// Shared celebration for trashing all broken parts, replacing them and finishing water and
        /// oil.
        /// </summary>
        private void congratulation()
        {
            stars.Play();
            wellDone.Play();
            AudioController.PlaySound("StarsSound");
        }

        /// <summary>
        /// Finds the highlight renderer whose object name equals detailName, then the sprite in
        /// arrayImage with that same name. It shows that sprite pulsing between its scale and 1.1
        /// every second without end. With no matching renderer or sprite, nothing changes.
        /// </summary>
        private void setImage(string detailName, Sprite[] arrayImage, bool helpColor)
        {
            var helpSpriteRen = lightBrokenDetailSpriteRenderer.Where((ren) => ren.name == detailName).FirstOrDefault();

            for (int i = 0; i < arrayImage.Length; i++)
            {
                if (helpSpriteRen != null && arrayImage[i].name == helpSpriteRen.name)
                {
                    helpSpriteRen.sprite = arrayImage[i];
                    helpSpriteRen.transform.DOScale(1.1f, 1f).SetLoops(-1, LoopType.Yoyo);

                    if (helpColor == true)
                    {
                        helpSpriteRen.color = helpDetailColor;
                    }
                    else
                    {
                        helpSpriteRen.color = new Color(1f, 1f, 1f, 1f);
                    }
                    break;

                }
            }
        }

        /// <summary>
        /// Clears the highlight sprite and kills its pulse; with no matching renderer it does
        /// nothing.
        /// </summary>
        private void hideLightBrokenDetail(string detailName)
        {
            var helpSpriteRen = lightBrokenDetailSpriteRenderer.Where((ren) => ren.name == detailName).FirstOrDefault();

            if (helpSpriteRen != null)
            {
                helpSpriteRen.sprite = null;
                helpSpriteRen.transform.DOKill();
            }
        }

        /// <summary>
        /// Restarts the pulse on the broken part's button, killing a running one first so two loops
        /// never overlap.
        /// </summary>
        public void ShowHelpNewDetails()
        {
            if (brokenDetailButton != null)
            {
                if (tween != null && tween.IsPlaying())
                {
                    tween.Kill();
                }
                tween = null;
                tween = brokenDetailButton.transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
        }

        /// <summary>
        /// Acts only while the pulse plays; the button then eases back to scale one over half a
        /// second.
        /// </summary>
        public void HideHelpNewDetails()
        {
            if (tween != null && tween.IsPlaying())
            {
                tween.Kill();
                brokenDetailButton.transform.DOScale(1f, 0.5f);
            }
        }
    }
}
