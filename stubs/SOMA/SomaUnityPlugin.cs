// Stand-in for Smaato's SOMA banner plugin (SomaUnityPlugin, SomaEventManager, AdType): after initBannerView a banner
// always loads; loading one logs it and reports it received on the next frame (the landing page only opens on a tap).
using System;
using UnityEngine;

public enum AdType { ImageOnly }

public static class SomaUnityPlugin
{
    static bool _started;

    public static void initBannerView(int publisherId, int adSpaceId) { _started = true; }

    public static void setAdType(AdType adType) { }

    public static void setAutoReloadEnabled(bool enabled) { }

    public static void asyncLoadNewBanner()
    {
        if (!_started) { PluginCallbacks.Later(SomaEventManager.NoAdAvailable); return; }
        Debug.Log("SOMA: showing banner");
        PluginCallbacks.Later(SomaEventManager.ReceiveBanner);
    }
}

public static class SomaEventManager
{
    public static event Action onReceiveBannerEvent;
    public static event Action noAdAvailableEvent;
    public static event Action onWillOpenLandingPageEvent;
    public static event Action onWillCloseLandingPageEvent;

    internal static void ReceiveBanner() => onReceiveBannerEvent?.Invoke();
    internal static void NoAdAvailable() => noAdAvailableEvent?.Invoke();
}
