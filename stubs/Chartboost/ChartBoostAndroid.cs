// Stand-in for Chartboost's Android plugin (ChartBoostAndroid, ChartBoostAndroidManager): after init, caching an
// interstitial always succeeds; showing a cached one logs it and finishes it. Answers come on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ChartBoostAndroid
{
    static bool _started;
    static readonly HashSet<string> _cached = new HashSet<string>();

    static string Location(string location) => location ?? "Default";

    /// <summary>
    /// init ignores appId and appSignature and only marks the stub as started. The real plugin uses
    /// them to start a Chartboost session.
    /// </summary>
    public static void init(string appId, string appSignature) { _started = true; }

    public static void onStart() { }

    public static void onDestroy() { }

    public static void cacheInterstitial(string location)
    {
        string where = Location(location);
        if (!_started) { PluginCallbacks.Later(() => ChartBoostAndroidManager.DidFailToLoadInterstitial(where)); return; }
        _cached.Add(where);
        PluginCallbacks.Later(() => ChartBoostAndroidManager.DidCacheInterstitial(where));
    }

    public static bool hasCachedInterstitial(string location) => _cached.Contains(Location(location));

    public static void showInterstitial(string location)
    {
        string where = Location(location);
        _cached.Remove(where);
        Debug.Log("Chartboost: showing interstitial (" + where + ")");
        PluginCallbacks.Later(() => ChartBoostAndroidManager.DidFinishInterstitial(where));
    }
}

public static class ChartBoostAndroidManager
{
    public static event Action<string> didCacheInterstitialEvent;
    public static event Action<string> didFailToLoadInterstitialEvent;
    public static event Action<string> didFinishInterstitialEvent;

    internal static void DidCacheInterstitial(string location) => didCacheInterstitialEvent?.Invoke(location);
    internal static void DidFailToLoadInterstitial(string location) => didFailToLoadInterstitialEvent?.Invoke(location);
    internal static void DidFinishInterstitial(string location) => didFinishInterstitialEvent?.Invoke(location);
}
