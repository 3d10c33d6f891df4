// Stand-in for the studio's ads wrapper ManagerGoogle (AdMob). No ad is ever shown here, so no interstitial is
// showing or ever closes. IsAdmobEnabled() says whether the premium product ("admob") is owned: it is not, unless
// a test made the billing stand-in answer paid (BillingManager.Paid). OnAdsEnabled carries the purchase result.
using System;

public class ManagerGoogle
{
    private static ManagerGoogle instance;

    public static event Action<bool> OnAdsEnabled;

    public static event Action OnInterstitialClosed
    {
        add { }
        remove { }
    }

    public static ManagerGoogle Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ManagerGoogle();
            }
            return instance;
        }
    }

    public void ShowFullscreenBanner(bool first, bool second)
    {
    }

    public bool IsAdmobEnabled()
    {
        return BillingManager.Paid;
    }

    public bool GetInterstitialState()
    {
        return false;
    }

    internal static void AdsEnabled(bool enabled)
    {
        if (OnAdsEnabled != null)
        {
            OnAdsEnabled(enabled);
        }
    }
}
