/*
 * Drives the fuel machine, opened by GameManager once the worker animation ends. ShowMachine loads
 * the ordered amount and arms the start button. Holding that button runs two speed-based tweens:
 * one drains the remaining fuel to zero and moves the slider, the other counts the money up to the
 * price. Releasing the button kills both tweens, so filling moves forward only while the button is
 * held and resumes from the current values on the next press. When the fuel reaches zero the
 * machine hides itself and raises FillingEndEvent, which GameManager turns into the checkout fade.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using OBTAVEL_Prototype;

namespace Refill
{
    public class GasStationManager : MonoBehaviour
    {
        [SerializeField]
        private Text money;
        [SerializeField]
        private Text fuel;
        /// <summary>
        /// Price per unit of fuel; the price is quantity times coefficient plus 1.
        /// </summary>
        [SerializeField]
        private float coefficient;
        [SerializeField]
        private RectTransform startButton;
        [SerializeField]
        private Image startButtonImage;
        [SerializeField]
        private Sprite greenStartButton, redStartButton;
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private PanelController panel;
        [SerializeField]
        private SpriteTouchHandler[] buttons;
        [SerializeField]
        private SpriteTouchHandler ClearButton;
        [SerializeField]
        private SpriteTouchHandler StartButton;

        /// <summary>
        /// With SetSpeedBased the tweens treat this as units per second rather than a duration.
        /// </summary>
        [Range(1, 15)]
        [SerializeField]
        private float speed;

        public System.Action FillingEndEvent;

        private Tween tween_1, tween_2;
        /// <summary>
        /// Remaining fuel, rewritten on every update of the draining tween, so a new press starts
        /// from where the last one stopped.
        /// </summary>
        private float quantityFuels;
        private float quantityFuelsOnStart;
        private int countMoney;
        private string quantityFuelsString;
        private int countButtonClick;
        private bool start;
        /// <summary>
        /// Set in ShowMachine so that ShowCountFuel can turn the remaining fuel into a slider
        /// fraction.
        /// </summary>
        private float coefficient_1, coefficient_2;

        private float price;

        public string QuantityFuelsString
        {
            get
            {
                return quantityFuelsString;
            }
        }

        
        public float Price
        {
            get
            {
                return price;
            }
        }

        // Use this for initialization
        void Start()
        {
            // The buttons stay off until ShowMachine's panel callback turns them on.
            TurnOffMachinButtons(true);
            StartButton.ObjTouchStart += StartButtonPress;
            StartButton.ObjTouchUp += ReleaseStartButton;
            ClearButton.ObjTouchStart += ClearButtonPress;
            ClearButton.ObjTouchUp += ReleaseClearButton;
        }

        void OnDestroy()
        {
            StartButton.ObjTouchStart -= StartButtonPress;
            StartButton.ObjTouchUp -= ReleaseStartButton;
            ClearButton.ObjTouchStart -= ClearButtonPress;
            ClearButton.ObjTouchUp -= ReleaseClearButton;
        }

        /// <summary>
        /// The sound and the button push happen on every press, but filling starts only after
        /// ShowMachine has set start.
        /// </summary>
        public void StartButtonPress(SpriteTouchHandler h)
        {
            AudioController.PlaySound("ButtonPress");

            AudioController.PlayStream("benzin", true, false);

            var t = startButton.transform.DOKill();
            pushButton(StartButton.transform);

            if (start)
            {
                TutorialManager.Instance.SwitchOff();
                tween_1 = null;
                tween_2 = null;
                // Drains from the current remaining amount to 0; the OnComplete runs only if the
                // button is still held when the fuel reaches zero.
                tween_1 = DOVirtual.Float(quantityFuels, 0, speed, showFuelLeft).SetSpeedBased().OnComplete(() =>
                {
                    print("Filling End");
                    startButton.transform.DOKill();
                    AudioController.PlaySound("StarsSound");
                    FillingEnd();
                });

                // Example: 20 units at coefficient 0.5 gives 20 * 0.5 + 1 = 11.
                price = quantityFuelsOnStart * coefficient+1;
                // Counts from the money already shown. It runs at the same units per second as the
                // fuel, so the two counters can finish at different times.
                tween_2 = DOVirtual.Float(countMoney, price, speed, showMoney).SetSpeedBased();
            }
        }

        public void ClearButtonPress(SpriteTouchHandler h)
        {
            pushButton(ClearButton.transform);

            AudioController.PlaySound("ButtonPress");
            Reset();
        }

        private void ReleaseNumberButton(SpriteTouchHandler name)
        {
            releaseButton(name.transform);
        }

        /// <summary>
        /// Killing both tweens pauses filling. Their OnComplete does not run, so FillingEndEvent
        /// needs a hold that lasts until the fuel reaches zero.
        /// </summary>
        private void ReleaseStartButton(SpriteTouchHandler name)
        {
            tween_1.Kill();
            tween_2.Kill();
            releaseButton(StartButton.transform);
            AudioController.StopStream("benzin");
        }

        private void ReleaseClearButton(SpriteTouchHandler name)
        {
            releaseButton(ClearButton.transform);
        }

        public void ShowMachine()
        {
            quantityFuels = GameManager.Instance.QuantityFuel;
            quantityFuelsOnStart = quantityFuels;

            // The cast truncates: 7 units at 0.3 gives 3.1, stored as 3.
            BufferManager.SetVar(BufferManager.Vars.FuelCost, (int)(quantityFuelsOnStart * coefficient+1));

            fuel.text = quantityFuelsOnStart.ToString();

            startButtonImage.sprite = greenStartButton;
            startButton.DOScale(1.2f, 0.5f).SetDelay(2f).SetLoops(-1, LoopType.Yoyo);
            start = true;

            // With 20 units, coefficient_1 is 0.2 and coefficient_2 is 0.01.
            coefficient_1 = quantityFuelsOnStart / 100;
            coefficient_2 = 0.01f;

            panel.ShowPanel(() =>
            {
                TurnOffMachinButtons(false);
                AudioController.PlayStream(AudioController.ReaderSource, "n-30", false, true);
            });
        }

        public void HideMachine()
        {
            TurnOffMachinButtons(true);
            panel.HidePanel();
        }

        private void TurnOffMachinButtons(bool state)
        {
            foreach (var button in buttons)
            {
                button.TurnOff(state);
            }
            StartButton.TurnOff(state);
            ClearButton.TurnOff(state);
        }

        /// <summary>
        /// Resets only the displays, the button look and the entry fields; the remaining fuel, the
        /// money count and start keep their values.
        /// </summary>
        public void Reset()
        {
            startButton.transform.DOKill();
            startButton.DOScale(Vector3.one, 0.3f);
            startButtonImage.sprite = redStartButton;
            fuel.text = "0";
            money.text = "0";
            quantityFuelsString = string.Empty;
            countButtonClick = 0;
        }

        private void FillingEnd()
        {
            HideMachine();
            AudioController.StopStream("benzin");

            if (FillingEndEvent != null)
            {
                FillingEndEvent();
            }
        }

        private void showFuelLeft(float value)
        {
            quantityFuels = value;
            fuel.text = string.Format("{0:#0.0}", value);
            ShowCountFuel(quantityFuels);
        }

        private void showMoney(float value)
        {
            countMoney = (int)value;
            money.text = countMoney.ToString();
        }

        private void pushButton(Transform obj)
        {
            obj.DOScale(0.9f, 0.2f);
        }

        private void releaseButton(Transform obj)
        {
            obj.DOScale(1f, 0.2f);
        }

        /// <summary>
        /// Computes 1 - remaining / start. Example: 5 left of 20 gives 5 / 0.2 = 25, then 1 - 0.25
        /// = 0.75.
        /// </summary>
        private void ShowCountFuel(float countFuel)
        {
            float res = countFuel / coefficient_1;
            res = 1f - res * coefficient_2;
            slider.value = res;
        }
    }
}
