// Stand-in for the Heyzap SDK (HeyzapAds, HZInterstitialAd, HZInterstitialAdAndroid): after start a fetch always
// succeeds ("available") and the tag stays available (the SDK refetches after each show); showing logs it and reports
// "show" then "hide" to the display listener. Answers come on a later frame.
using System.Collections.Generic;
using UnityEngine;

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;
    public delegate void AdDisplayListener(string adState, string adTag);

    internal static bool Started;
    internal static AdDisplayListener Listener;

    public static void start(int flags, int appId) { Started = true; }

    public static void setDisplayListener(AdDisplayListener listener) { Listener = listener; }

    internal static void Tell(string state, string tag) => PluginCallbacks.Later(() => Listener?.Invoke(state, tag));
}

public static class HZInterstitialAdAndroid
{
    internal static readonly HashSet<string> Fetched = new HashSet<string>();

    public static void fetch(string tag)
    {
        if (!HeyzapAds.Started) { HeyzapAds.Tell("fetch_failed", tag); return; }
        Fetched.Add(tag);
        HeyzapAds.Tell("available", tag);
    }
}

public static class HZInterstitialAd
{
    public static bool isAvailable(string tag) => HeyzapAds.Started && HZInterstitialAdAndroid.Fetched.Contains(tag);

    public static void show(string tag)
    {
        Debug.Log("Heyzap: showing interstitial (" + tag + ")");
        HeyzapAds.Tell("show", tag);
        HeyzapAds.Tell("hide", tag);
    }
}
