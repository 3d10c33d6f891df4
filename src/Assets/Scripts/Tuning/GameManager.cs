/*
 * Tuning-scene manager built on GameManagerBase: Start opens the test game panel in touch mode,
 * and each released panel item is sent back and has its object name printed. The other base
 * overrides have empty bodies, so ordering, new cars and cars leaving do nothing here.
 */
using UnityEngine;
using Spine.Unity;

namespace Tuning
{
    public class GameManager : GameManagerBase<GameManager>
    {
        [SerializeField]
        private WheelsManager wheelsManager;
        [SerializeField]
        private PaintingManager paintingManager;
        [SerializeField]
        private DetailsManager detailsManager;
        [SerializeField]
        private AerographyManager aerographyManager;

        [SerializeField]
        private SkeletonAnimation carAnimattion;

        [SerializeField]
        private GamePanel testGamePanel;

        private void Start()
        {
            testGamePanel.ShowPanel(GamePanel.Mode.touch);
        }

        protected override void OnEnable()
        {
            testGamePanel.ItemUp += ControllerHandler;
        }

        /// <summary>
        /// Removes the handler OnEnable added, so a disabled manager ignores the panel.
        /// </summary>
        protected override void OnDisable()
        {
            testGamePanel.ItemUp -= ControllerHandler;
        }

        private void ControllerHandler(PanelItem item)
        {
            item.TurnBack();
            print(item.gameObject.name);
        }

        protected override void ControllerHandler(SpriteTouchHandler obj)
        {
        }

        protected override void MakeOrder()
        {
        }

        public override void CarMoveAway()
        {
        }

        public override void NewCar()
        {
        }
    }
}
