// Stand-in for the AdMob Android ad plug-in: plain, only the members the app's scripts call; no ad is shown, displays are logged and counted.
using UnityEngine;

public static class AdMobAndroid
{
    static bool interstitialLoaded_;

    /// <summary>How many interstitials have been displayed.</summary>
    public static int displayCount { get; private set; }

    public static void requestInterstital(string unitId)
    {
        interstitialLoaded_ = true;
        Debug.Log("interstitial requested and loaded: " + unitId);
    }

    public static bool isInterstitalReady()
    {
        return interstitialLoaded_;
    }

    public static void displayInterstital()
    {
        if (!interstitialLoaded_)
        {
            Debug.Log("no interstitial ready to display");
            return;
        }
        interstitialLoaded_ = false;
        displayCount++;
        Debug.Log("interstitial displayed");
    }
}
