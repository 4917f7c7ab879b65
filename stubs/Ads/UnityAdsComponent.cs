// Stand-in for the Unity Ads SDK wrapper: ad requests are printed, no ad is shown or fetched.
using UnityEngine;

public class UnityAdsComponent
{
    private static readonly UnityAdsComponent instance = new UnityAdsComponent();

    public static UnityAdsComponent Instance
    {
        get
        {
            return instance;
        }
    }

    public static implicit operator bool(UnityAdsComponent ads)
    {
        return ads != null;
    }

    public void Show(string placement)
    {
        Debug.Log("UnityAds: show " + placement);
    }

    public void HoldIntervalAdsForSeconds(float seconds)
    {
        Debug.Log("UnityAds: hold interval ads for " + seconds + " s");
    }
}
