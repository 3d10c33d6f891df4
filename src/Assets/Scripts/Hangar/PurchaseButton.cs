using UnityEngine;

// The buy button of the premium window; the inspector wires its click to HangarManager_2.BuyPremiumVersion.
public class PurchaseButton : MonoBehaviour
{
}
