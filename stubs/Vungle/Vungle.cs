// Stand-in for the Vungle plugin (Vungle): after init an ad is always ready; showing one logs it and, on the next
// frame, reports it viewed to the end (watched = length, a 15 s test ad).
using System;
using UnityEngine;

public static class Vungle
{
    const double TestAdSeconds = 15;
    public static event Action<double, double> onAdViewedEvent;
    static bool _started;

    public static void init(string androidAppId, string iosAppId) { _started = true; }

    public static void setSoundEnabled(bool enabled) { }

    public static bool isAdvertAvailable() => _started;

    public static void displayIncentivizedAdvert(bool showCloseButton, string user)
    {
        Debug.Log("Vungle: showing incentivized ad");
        PluginCallbacks.Later(() => onAdViewedEvent?.Invoke(TestAdSeconds, TestAdSeconds));
    }
}
