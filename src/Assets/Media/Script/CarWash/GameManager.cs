/*
 * Runs the wash cycle. While quests remain, a random car arrives after a one-second delay. The
 * car's Order event starts the dirt mask and shows the sponge. Finishing the dirt, or a 30-second
 * timeout, sends the tube across to spray and fade in the foam, after which the sponge returns for
 * wiping. Finishing the foam lights the spotlights one by one and sends the car away, and its
 * CarLeft event calls NewCar again. Each callback acts on currentCar, and the tutorial stage moves
 * through mud, foam and carMoveAway.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CarWash
{
    public class GameManager : GameManagerBase<GameManager>
    {
        [SerializeField]
        private CarCarWash[] cars;
        [SerializeField]
        private GameObject[] spotLights;

        [SerializeField]
        [Header("Mop")]
        private FloorCloth sponge;
        [SerializeField]
        private Transform startPointMop;
        [SerializeField]
        private Transform endPointMop;
        [SerializeField]
        private float speedMop;

        [Header("Tube")]
        [SerializeField]
        private Transform tube;
        [SerializeField]
        private ParticleSystem water_1;
        [SerializeField]
        private ParticleSystem water_2;
        [SerializeField]
        private ParticleSystem water_3;
        [SerializeField]
        private Transform startPointTube;
        [SerializeField]
        private Transform endPointTube;
        [SerializeField]
        private float speedTube;

        /// <summary>
        /// Set in NewCar; all later callbacks act on whichever car was picked last.
        /// </summary>
        private CarCarWash currentCar;
        /// <summary>
        /// Holds the 30-second dirt timeout so that finishing the dirt earlier can cancel it.
        /// </summary>
        private Tween tween;

        protected override void OnEnable()
        {
            foreach (var item in cars)
            {
                item.Order += MakeOrder;
                item.CleaningMaskFinish += CleaningMaskFinish;
                item.CarLeft += CarMoveAway;
            }
        }

        protected override void OnDisable()
        {
            foreach (var item in cars)
            {
                item.Order -= MakeOrder;
                item.CleaningMaskFinish -= CleaningMaskFinish;
                item.CarLeft -= CarMoveAway;
            }
        }

        private void Start()
        {
            // With fq set, the first arrival takes the PlayAudio branch when audioPlay is on;
            // later arrivals use newClientAudio.
            fq = true;
            NewCar();
        }

        public override void NewCar()
        {
            DOVirtual.DelayedCall(1f, () =>
            {
                // Once countQuest reaches zero, no car is picked and BackHangar runs instead. For
                // example, with countQuest at 3, three cars are served and the fourth call returns
                // here.
                if (countQuest <= 0)
                {
                    BackHangar();
                    return;
                }

                if (audioPlay)
                {
                    if (fq)
                    {
                        fq = false;
                        PlayAudio(OBTAVEL_Prototype.Scenes.CarWash, () => { });
                    }
                    else
                        newClientAudio();
                }
                else
                    newClientAudio();

                // The int overload of Random.Range excludes the upper bound, so any index of cars
                // can come up, and the same car may repeat.
                var rand = Random.Range(0, cars.Length);
                currentCar = cars[rand];

                currentCar.GetCar();

                countQuest--;
            });
        }

        private void CleaningMaskFinish(string state)
        {
            if (state == "foam")
            {
                TutorialManager.Instance.SetState(gameState.carMoveAway);
                sponge.HideSponge();
                // Each spotlight turns on 0.5 s after the previous one. With 3 lights they appear
                // at 0, 0.5 and 1 s, and the car leaves at 0.5 × 3 + 1 = 2.5 s.
                var cnt = 0;
                foreach (var item in spotLights)
                {
                    DOVirtual.DelayedCall(0.5f * cnt, () =>
                    {
                        item.SetActive(true);
                    });

                    cnt++;
                }

                DOVirtual.DelayedCall(0.5f * cnt + 1f, () =>
                 {
                     currentCar.MoveAway();
                     foreach (var item in spotLights)
                     {
                         item.gameObject.SetActive(false);
                     }
                 });
            }

            if (state == "dirt")
            {
                // Cancels the timeout if the player finished first; otherwise the timeout would
                // run the dirt stage a second time.
                if (tween != null && tween.IsPlaying())
                {
                    print("Tween kill");
                    tween.Kill();
                }

                TutorialManager.Instance.TurnOff();
                sponge.HideSponge();
                // Because the tween is speed-based, speedTube is distance per second rather than a
                // duration.
                tube.DOLocalMoveX(endPointTube.position.x, speedTube, false)
                    .SetSpeedBased()
                    .OnComplete(() =>
                    {
                        AudioController.PlaySound("carWash_2");
                        water_1.Play();
                        water_2.Play();
                        water_3.Play();

                        // The foam fades in over 4 s after a 2 s delay while the water plays. Then
                        // the water stops, the dirt mask is hidden and the tube returns after a 1
                        // s delay.
                        currentCar.FoamSprite.DOFade(1, 4f).OnComplete(() =>
                        {
                            water_1.Stop();
                            water_2.Stop();
                            water_3.Stop();

                            currentCar.HideDirtyMaskSprite();
                            tube.DOLocalMoveX(startPointTube.position.x, speedTube, false)
                            .SetSpeedBased()
                            .SetDelay(1)
                            .OnComplete(() =>
                            {
                                TutorialManager.Instance.SetState(gameState.foam);
                                currentCar.StartWipe();
                                sponge.ShowSponge();
                                AudioController.PlayStream(AudioController.ReaderSource, "n-41", false, true);
                            });
                        }).SetDelay(2f);
                    });
            }
        }

        public override void CarMoveAway()
        {
            NewCar();
        }

        protected override void MakeOrder()
        {
            currentCar.StartWash();

            sponge.ShowSponge();
            AudioController.PlayStream(AudioController.ReaderSource, "n-40", false, true);
            TutorialManager.Instance.SetState(gameState.mud);
            // After 30 s the dirt stage finishes as if the player had cleaned it.
            tween = DOVirtual.DelayedCall(30f, () =>
            {
                CleaningMaskFinish("dirt");
            });
        }

        protected override void ControllerHandler(SpriteTouchHandler obj)
        {
        }
    }
}
