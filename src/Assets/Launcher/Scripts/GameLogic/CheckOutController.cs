using System;
using UnityEngine;
using UnityEngine.UI;

namespace Refill
{
    // The check-out the gas station opens when the fuel is paid in cash: it shows the price of the fuel and the
    // client pays with a tap on the pay button.
    public class CheckOutController : MonoBehaviour
    {
        [SerializeField]
        private Text price;
        [SerializeField]
        private SpriteTouchHandler payButton;

        public static Action OnPayOk;

        private void OnEnable()
        {
            price.text = BufferManager.GetVar(BufferManager.Vars.FuelCost).ToString();
            payButton.ObjTouchUp += pay;
        }

        private void OnDisable()
        {
            payButton.ObjTouchUp -= pay;
        }

        private void pay(SpriteTouchHandler button)
        {
            payButton.ObjTouchUp -= pay;
            if (OnPayOk != null)
                OnPayOk();
        }
    }
}
