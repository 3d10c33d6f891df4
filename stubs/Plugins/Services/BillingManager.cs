// Stand-in for the studio's in-app billing wrapper BillingManager. There is no store here: each purchase is
// answered on the next engine frame through ManagerGoogle.OnAdsEnabled, with true (ads stay on: not bought)
// unless a test set Paid. Only a test's own code sets Paid; Engine.Reset() sets it back to false (set it after).
using UnityEngine;

public class BillingManager
{
    private static BillingManager instance;
    private static int pending;

    public static bool Paid;

    static BillingManager()
    {
        Engine.Tick += Answer;
        Engine.Resetting += () =>
        {
            Paid = false;
            pending = 0;
        };
    }

    public static BillingManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BillingManager();
            }
            return instance;
        }
    }

    public void Purchase(string productId)
    {
        pending++;
    }

    private static void Answer()
    {
        for (; pending > 0; pending--)
        {
            ManagerGoogle.AdsEnabled(!Paid);
        }
    }
}
