/*
 * Runs the piping puzzle. SetLevel instantiates one level prefab, places the lamp and background,
 * subscribes CheckPiping to each piece controller's PressPiping, and gives every piece its
 * red-wire sprite. After every accepted turn, CheckPiping tests all pieces; when all are right it
 * plays the win effects, locks and unsubscribes the pieces, lights the lamp for 3 seconds and then
 * raises GameOverEvent for GameManager. ShowHelp and HideHelp, driven by TutorialManager events,
 * move a pointing finger onto a piece that is still wrong.
 */
using DG.Tweening;
using Launcher;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Workshop
{
    public class PipingManager : MonoBehaviour
    {
        [SerializeField] private Camera cameraMain;
        [SerializeField] private List<LevelInfo> levels;
        [SerializeField] private ParticleSystem wellDone;
        [SerializeField] private ParticleSystem stars;
        [SerializeField] private SpriteRenderer fon;
        [SerializeField] private Lamp lamp;
        [SerializeField] private GameObject fingerPipingTouch;


        /// <summary>
        /// Sprites for each piece type, used when SetSprites is given the red-wire set.
        /// </summary>
        [SerializeField] [Header("Red wires")]
        private Sprite angle;

        [SerializeField] private Sprite triangle;
        [SerializeField] private Sprite pipe;
        [SerializeField] private Sprite start_end;
        [SerializeField] private Sprite cross;
        public Action GameOverEvent;

        /// <summary>
        /// The instantiated copy in play, not the prefab in levels; each setLevel replaces it.
        /// </summary>
        private LevelInfo currentLevel;
        private Sequence seq;

        private void OnEnable()
        {
            TutorialManager.Instance.ShowHelpPiping += ShowHelp;
            TutorialManager.Instance.HideHelpPiping += HideHelp;
        }

        private void OnDisable()
        {
            TutorialManager.Instance.ShowHelpPiping -= ShowHelp;
            TutorialManager.Instance.HideHelpPiping -= HideHelp;
        }

        public void SetLevel(bool random, int level = 0)
        {
            // A fixed index outside 0 to Count-1 is ignored, and no level is loaded.
            if (random == false)
            {
                if (levels.Count > 0 && level < levels.Count && level >= 0)
                {
                    setLevel(level);
                }
            }
            else
            {
                // With int arguments Range excludes the upper bound, so the result is any index
                // from 0 to Count-1.
                int rand = UnityEngine.Random.Range(0, levels.Count);
                setLevel(rand);

            }
        }

        private void CheckPiping()
        {
            bool rightposition = true;

            // Stops at the first wrong piece.
            foreach (PipingInfo info in currentLevel.pipingInfoList)
            {
                if (info.RightPosition == false)
                {
                    rightposition = false;
                    break;
                }
            }

            if (rightposition == true)
            {
                AudioController.PlaySound("StarsSound");
                TutorialManager.Instance.SwitchOff();
                wellDone.Play();
                stars.Play();
                // Disabling and unsubscribing every controller freezes the solved board and stops
                // further checks.
                foreach (PipingController info in currentLevel.pipingListControllers)
                {
                    info.Enable = false;
                    info.PressPiping -= CheckPiping;
                }


                // The lamp turns on as the 3-second delay begins and off at its end, just before
                // GameOverEvent is raised.
                DOVirtual.DelayedCall(3, () =>
                {
                    lamp.TurnOff();
                    TutorialManager.Instance.SwitchOff();
                    if (GameOverEvent != null)
                    {
                        GameOverEvent();
                    }
                }).OnStart(() => { lamp.TurnOn(); });
            }
        }

        private void setLevel(int levelNumber)
        {
            // Instantiated at the prefab's LevelPosition with no rotation; the pieces' Start
            // methods, which build the accepted rotations and scramble the pieces, run after this
            // returns.
            currentLevel = (Instantiate(
                levels[levelNumber].gameObject, levels[levelNumber].LevelPosition,
                Quaternion.identity) as GameObject).GetComponent<LevelInfo>();
            lamp.SetLampPosition(levels[levelNumber].LampPosition, levels[levelNumber].LampAnglePosition);
            fon.sprite = levels[levelNumber].Fon;

            foreach (PipingController info in currentLevel.pipingListControllers)
            {
                info.PressPiping += CheckPiping;
            }

            // SetSprites gets the SpriteRenderer through GetComponent because PipingInfo.Ren is
            // assigned only in PipingInfo.Start, which has not run yet.
            SetSprites(currentLevel, wiresType.redWires);
        }

        private void SetSprites(LevelInfo level, wiresType type)
        {
            if (type == wiresType.redWires)
            {
                foreach (PipingInfo info in level.pipingInfoList)
                {
                    switch (info.Type)
                    {
                        case PipingType.angle:
                            info.GetComponent<SpriteRenderer>().sprite = angle;
                            break;
                        case PipingType.cross:
                            info.GetComponent<SpriteRenderer>().sprite = cross;
                            break;
                        case PipingType.pipe:
                            info.GetComponent<SpriteRenderer>().sprite = pipe;
                            break;
                        case PipingType.start_end:
                            info.GetComponent<SpriteRenderer>().sprite = start_end;
                            break;
                        case PipingType.triangle:
                            info.GetComponent<SpriteRenderer>().sprite = triangle;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing before any level has been set.
        /// </summary>
        public void HideCurrentLevel()
        {
            if (currentLevel != null)
            {
                currentLevel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Requires SetLevel to have run, because currentLevel is used directly.
        /// </summary>
        public void ShowCurrentLevel()
        {
            currentLevel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Finishes the level without checking pieces: it plays the same sound and particles and
        /// raises GameOverEvent after 2 seconds, but the controllers stay enabled and the lamp and
        /// tutorial are left alone.
        /// </summary>
        public void GameOverEditor()
        {

            AudioController.PlaySound("StarsSound");
            wellDone.Play();
            stars.Play();
            foreach (PipingController info in currentLevel.pipingListControllers)
            {
                info.PressPiping -= CheckPiping;
            }


            DOVirtual.DelayedCall(2f, () => { if (GameOverEvent != null) { GameOverEvent(); } });

        }

        private void ShowHelp()
        {
            // Keeps the position of the last wrong piece in list order; zero also means none was
            // found, and then the finger stays hidden.
            Vector2 pos = Vector2.zero;
            foreach (PipingInfo info in currentLevel.pipingInfoList)
            {
                if (info.RightPosition == false)
                {
                    pos = info.transform.position;
                }
            }
            if (pos == Vector2.zero)
            {
                return;
            }
            // Offsets the finger below and to the right of the piece's centre while keeping the
            // finger's own z.
            fingerPipingTouch.transform.position = new Vector3(pos.x+0.2f, pos.y-0.7f, fingerPipingTouch.transform.position.z);

            fingerPipingTouch.SetActive(true);
        }

        private void HideHelp()
        {
            fingerPipingTouch.SetActive(false);
        }

    }
}
