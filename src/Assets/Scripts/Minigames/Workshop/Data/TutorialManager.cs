using System;
using DG.Tweening;
using UnityEngine;

namespace Workshop
{
    // The workshop's tutorial: `timeWait` seconds after the game enters a state without the player solving it,
    // the hint of that state shows (the tile to turn in the piping game, the part to choose on the new-details
    // panel, the bottles to pour); SwitchOff hides the hints.
    public class TutorialManager : MonoBehaviour
    {
        [SerializeField]
        private float timeWait;
        [SerializeField]
        private BrokenMotorManager brokenMotorManager;
        [SerializeField]
        private WaterOilManager waterOilManager;

        private Tween timer;

        private static TutorialManager instance;

        public Action ShowHelpPiping;
        public Action HideHelpPiping;

        public static TutorialManager Instance
        {
            get { return instance; }
        }

        private void Awake()
        {
            instance = this;
        }

        public void SetState(gameState state)
        {
            SwitchOff();
            timer = DOVirtual.DelayedCall(timeWait, () =>
            {
                switch (state)
                {
                    case gameState.piping:
                        if (ShowHelpPiping != null)
                            ShowHelpPiping();
                        break;
                    case gameState.brokenMotorNewDetails:
                        brokenMotorManager.ShowHelpNewDetails();
                        break;
                    case gameState.brokenMotorWaterOil:
                        waterOilManager.ShowHelp();
                        break;
                }
            });
        }

        public void SwitchOff()
        {
            timer.Kill();
            if (HideHelpPiping != null)
                HideHelpPiping();
            brokenMotorManager.HideHelpNewDetails();
            waterOilManager.HideHelp();
        }
    }
}
