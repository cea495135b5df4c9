// Stand-in for Flurry's Android analytics plugin (FlurryAndroid): the session start and each event are logged
// as `Flurry: <event> {k=v, ...}`.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool initializeInMainThread, bool enableTestAds, bool enableLogging) =>
        Debug.Log("Flurry: session started (" + apiKey + ")");

    public static void logEvent(string eventName, bool isTimed) => logEvent(eventName, new Dictionary<string, string>(), isTimed);

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) =>
        Debug.Log("Flurry: " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}" + (isTimed ? " (timed)" : ""));
}
