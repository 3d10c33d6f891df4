/*
 * Drives the workshop minigame's scene flow by listening to events from the car repair, broken
 * motor, cogwheel and piping managers and moving the player between their four panels. Each move
 * fades a black sprite to opaque over one second, then hides it, resets it to transparent,
 * activates exactly one panel parent and deactivates the other three. The path runs from car
 * repair to the broken motor, then to a cogwheel or piping puzzle and back to the motor, then back
 * to car repair once the motor is fixed, and finally to the hangar scene when car repair reports
 * game over.
 */
using DG.Tweening;
using OBTAVEL_Prototype;
using UnityEngine;
using UnityEngine.UI;

namespace Workshop
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private CarRepairsManager carRepairsManager;
        [SerializeField] private CogwheelManager cogwheelManager;
        [SerializeField] private PipingManager pipingManager;
        [SerializeField] private BrokenMotorManager brokenMotorManager;
        [SerializeField] private SpriteRenderer blackScreen;

        private GameObject pipingLevel;
        private GameObject cogwheelLevel;
        /// <summary>
        /// The sprite's colour as read in Start, before any fade.
        /// </summary>
        private Color colorBlackScreen;
        /// <summary>
        /// Same RGB as the black screen with alpha 0, restored after each fade so the next fade to
        /// 1 starts fully transparent.
        /// </summary>
        private Color colorBlackScreenAlpha;
        /// <summary>
        /// Holds the latest transition sequence; each transition replaces it, while BrokenMotor
        /// uses a standalone tween instead.
        /// </summary>
        private Sequence seq;

        /// <summary>
        /// Every subscription here is removed in OnDisable, so a disabled manager receives none of
        /// these events.
        /// </summary>
        void OnEnable()
        {
            carRepairsManager.GameOverEvent += GameOverCarRepair;
            // The car repair manager supplies the bool that BrokenMotor takes, which decides
            // whether StartGame is called.
            carRepairsManager.FixMotorButtonPressedEvent += BrokenMotor;
            cogwheelManager.GameOverEvent += GameOverCogwheel;
            pipingManager.GameOverEvent += GameOverPiping;
            brokenMotorManager.GameOverEvent += GameOverBrokenMotor;
            brokenMotorManager.CogwheelGame += Cogwheel;
            brokenMotorManager.PipingGame += Piping;
        }

        void OnDisable()
        {
            carRepairsManager.GameOverEvent -= GameOverCarRepair;
            carRepairsManager.FixMotorButtonPressedEvent -= BrokenMotor;
            cogwheelManager.GameOverEvent -= GameOverCogwheel;
            pipingManager.GameOverEvent -= GameOverPiping;
            brokenMotorManager.GameOverEvent -= GameOverBrokenMotor;
            brokenMotorManager.CogwheelGame -= Cogwheel;
            brokenMotorManager.PipingGame -= Piping;
        }


        private void Start()
        {
            // Forced active so the opening fade-in is visible even if the screen was left inactive
            // in the scene.
            if (!blackScreen.gameObject.activeSelf)
            {
                blackScreen.gameObject.SetActive(true);
            }

            colorBlackScreen = blackScreen.color;
            colorBlackScreenAlpha = new Color(blackScreen.color.r, blackScreen.color.g, blackScreen.color.b, 0);
            seq = DOTween.Sequence();

            // Opening fade from the sprite's own alpha to 0 in one second; the first car repair
            // game starts with argument 1 only once the screen is clear.
            seq.Append(blackScreen.DOFade(0, 1)).AppendCallback(() =>
            {
                blackScreen.enabled = false;
                blackScreen.color = colorBlackScreenAlpha;
                carRepairsManager.StartNewGame(1);
            });
        }

        /// <summary>
        /// Returns to the motor with false so StartGame is skipped, then asks the motor manager for
        /// the next puzzle; that call runs at once, a second before the fade completes and the
        /// motor panel becomes active.
        /// </summary>
        private void GameOverCogwheel()
        {
            BrokenMotor(false);
            brokenMotorManager.TryStartPlayPazleGame();
        }

        /// <summary>
        /// Same return path as GameOverCogwheel, for the piping puzzle.
        /// </summary>
        private void GameOverPiping()
        {
            BrokenMotor(false);
            brokenMotorManager.TryStartPlayPazleGame();
        }

        /// <summary>
        /// Fades back to car repair; MotorFixed is called immediately, not after the fade.
        /// </summary>
        private void GameOverBrokenMotor()
        {
            CarRepair();
            carRepairsManager.MotorFixed();
        }

        /// <summary>
        /// Marks the task complete in GameSettings before the hangar scene is loaded.
        /// </summary>
        private void GameOverCarRepair()
        {
            TaskIsComplete();
            SceneLoader.Instance.SwitchToScene(Scenes.Hangar);
        }

        /// <summary>
        /// Opens the cogwheel panel and also hides the piping level, so only the cogwheel level
        /// shows.
        /// </summary>
        public void Cogwheel()
        {
            seq = DOTween.Sequence();
            // The renderer is enabled before the fade starts, because the previous transition
            // disabled it.
            seq.PrependCallback(() =>
                {
                    blackScreen.enabled = true;
                })
                .Append(blackScreen.DOFade(1, 1))
                .AppendCallback(() =>
                {
                    blackScreen.enabled = false;
                    blackScreen.color = colorBlackScreenAlpha;
                    cogwheelManager.transform.parent.gameObject.SetActive(true);
                    pipingManager.transform.parent.gameObject.SetActive(false);
                    brokenMotorManager.transform.parent.gameObject.SetActive(false);
                    carRepairsManager.transform.parent.gameObject.SetActive(false);
                    cogwheelManager.ShowCurrentLevel();
                    TutorialManager.Instance.SetState(gameState.cogwheel);
                    pipingManager.HideCurrentLevel();
                    AudioController.PlayStream(AudioController.ReaderSource, "n-43");
                });
        }

        /// <summary>
        /// Mirror of Cogwheel for the piping panel; PipingManager.ShowCurrentLevel needs a level
        /// already set.
        /// </summary>
        public void Piping()
        {
            seq = DOTween.Sequence();
            seq.PrependCallback(() => { blackScreen.enabled = true; })
                .Append(blackScreen.DOFade(1, 1))
                .AppendCallback(() =>
                {
                    blackScreen.enabled = false;
                    blackScreen.color = colorBlackScreenAlpha;
                    pipingManager.transform.parent.gameObject.SetActive(true);
                    cogwheelManager.transform.parent.gameObject.SetActive(false);
                    brokenMotorManager.transform.parent.gameObject.SetActive(false);
                    carRepairsManager.transform.parent.gameObject.SetActive(false);
                    cogwheelManager.HideCurrentLevel();
                    pipingManager.ShowCurrentLevel();
                    TutorialManager.Instance.SetState(gameState.piping);
                    AudioController.PlayStream(AudioController.ReaderSource, "n-44");
                });
        }

        /// <summary>
        /// The hood sprite and animator are handed over before the fade, so the motor panel shows
        /// the current car's hood; true calls StartGame, and false, used when returning from a
        /// puzzle, skips it.
        /// </summary>
        public void BrokenMotor(bool newCar)
        {
            blackScreen.enabled = true;
            brokenMotorManager.SetColorHood(carRepairsManager.Car.BrokenHoodColorSprite,
                carRepairsManager.Car.HoodAnimator);
            blackScreen.DOFade(1, 1f).OnComplete
            (
                () =>
                {
                    blackScreen.enabled = false;
                    blackScreen.color = colorBlackScreenAlpha;
                    pipingManager.transform.parent.gameObject.SetActive(false);
                    cogwheelManager.transform.parent.gameObject.SetActive(false);
                    brokenMotorManager.transform.parent.gameObject.SetActive(true);
                    carRepairsManager.transform.parent.gameObject.SetActive(false);
                    if (newCar)
                    {
                        brokenMotorManager.StartGame();
                    }

                    cogwheelManager.HideCurrentLevel();
                    pipingManager.HideCurrentLevel();
                }
            );
        }

        /// <summary>
        /// Fades back to the car repair panel, hides its fix-motor button and hides both puzzle
        /// levels.
        /// </summary>
        public void CarRepair()
        {
            seq = DOTween.Sequence();
            seq.PrependCallback(() => { blackScreen.enabled = true; })
                .Append(blackScreen.DOFade(1, 1))
                .AppendCallback(() =>
                {
                    blackScreen.enabled = false;
                    blackScreen.color = colorBlackScreenAlpha;
                    pipingManager.transform.parent.gameObject.SetActive(false);
                    cogwheelManager.transform.parent.gameObject.SetActive(false);
                    brokenMotorManager.transform.parent.gameObject.SetActive(false);
                    carRepairsManager.transform.parent.gameObject.SetActive(true);
                    carRepairsManager.HideFixMotorButton();
                    cogwheelManager.HideCurrentLevel();
                    pipingManager.HideCurrentLevel();
                });
        }

        private void TaskIsComplete()
        {
            GameSettings.TaskIsComplete();
        }
    }
}
