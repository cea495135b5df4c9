// Stand-in for the AdBuddiz plugin (AdBuddizBinding): once ads are cached an ad is always ready; showing one logs it.
using UnityEngine;

public static class AdBuddizBinding
{
    static bool _cached;

    public static void cacheAds() { _cached = true; }

    public static void showAd() => Debug.Log(_cached ? "AdBuddiz: showing ad" : "AdBuddiz: no ad ready (ads not cached)");
}
