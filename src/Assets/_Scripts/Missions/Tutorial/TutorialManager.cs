/*
 * Tutorial helper exposed as a singleton. The first instance to reach Awake claims Instance, and
 * later instances leave it as it is. SetState records the new state and calls SwitchOff. The timer
 * coroutine waits timeWait seconds, then activates a list of objects and remembers it.
 * showRightButtons waits the same time, splits GameManager.Instance.QuantityFuel into its decimal
 * digits, and schedules buttonScale for each digit half a second apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Refill
{
    public class TutorialManager : MonoBehaviour
    {
        #region instance
        private static TutorialManager instance;

        public static TutorialManager Instance
        {
            get
            {
                return instance;
            }
        }

        private void Awake()
        {
            // A later instance does not replace the stored instance and is not destroyed.
            if (instance == null)
            {
                instance = this;
            }
        }
        #endregion

        [SerializeField]
        [Range(5, 60)]
        private float timeWait;

        [SerializeField]
        private GameObject fingerPistolPanelSwipe;

        [SerializeField]
        private GasStationManager gasStation;

        private gameState state;
        private IEnumerator Timer;
        /// <summary>
        /// Objects most recently switched on by the timer coroutine.
        /// </summary>
        private List<GameObject> currentObjects;

        private bool makeOrder;
        private bool fillingMachine;

        private Vector3 startButtonScale;

        private void Start()
        {
        }

        public void SetState(gameState s)
        {
            state = s;
            SwitchOff();
            List<GameObject> temp = new List<GameObject>();
            switch (state)
            {
                case gameState.makeOrder:
                    break;
                case gameState.fillingMachine:
                    break;
            }
        }

        public void SwitchOff()
        {
        }

        private IEnumerator timer(List<GameObject> list)
        {
            yield return new WaitForSeconds(timeWait);
            currentObjects = list;
            foreach (GameObject item in list)
            {
                item.SetActive(true);
            }
            Timer = null;
        }

        private IEnumerator showRightButtons()
        {
            yield return new WaitForSeconds(timeWait);
            List<int> list = new List<int>();
            int temp = GameManager.Instance.QuantityFuel;
            // Zero or negative quantities produce no digits and no button animation.
            if (temp == 0 || temp < 0)
            {
                yield break;
            }
            // Finds the first power of ten greater than the value; for 305, x runs 1, 10, 100,
            // 1000 and stops because 305 / 1000 is 0.
            int x = 1;
            while (true)
            {
                int number = temp / x;
                if (number == 0) break;
                x = x * 10;
            }
            // Peels digits from the most significant one down: for 305, x = 100 gives 3, x = 10
            // gives 0, and x = 1 gives 5, so list is [3, 0, 5].
            while (true)
            {
                x = x / 10;
                if (x == 0) break;
                 if (temp != 0)
                {
                    int number = temp / x;
                    temp = temp - number * x;
                    list.Add(number);
                }
                else
                {
                    // Once the remainder reaches 0 the rest are zero digits, so 300 gives [3, 0,
                    // 0].
                    list.Add(0);
                }
            }
            DOVirtual.DelayedCall(0.1f, () =>
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Staggers the digits at 0, 0.5, 1.0 seconds and so on, in reading order.
                    float delay = i * 0.5f;
                    buttonScale(list[i], delay);
                }
            });
        }

        private void buttonScale(int buttonNumber, float delay)
        {
        }

        private int parseString(string s)
        {
            int number = -1;
            // TryParse writes number on failure too, so an unparsable string returns 0 and not the
            // initial -1.
            if (Int32.TryParse(s, out number))
            {
                return number;
            }
            return number;
        }
    }
}
