// Stand-in for the AdColony plugin (AdColony): after Configure a rewarded (V4VC) video is always ready; showing one
// logs it and, on the next frame, raises started, finished and a successful V4VC result (one unit of the zone's reward).
using UnityEngine;

public static class AdColony
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate();
    public delegate void V4VCResultDelegate(bool success, string name, int amount);

    public static VideoStartedDelegate OnVideoStarted;
    public static VideoFinishedDelegate OnVideoFinished;
    public static V4VCResultDelegate OnV4VCResult;
    static string _zone;

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        _zone = zoneIds.Length > 0 ? zoneIds[0] : null;
    }

    public static bool IsV4VCAvailable() => _zone != null;

    public static void ShowV4VC(bool popupResult)
    {
        Debug.Log("AdColony: showing video ad (" + _zone + ")");
        string zone = _zone;
        PluginCallbacks.Later(() =>
        {
            OnVideoStarted?.Invoke();
            OnVideoFinished?.Invoke();
            OnV4VCResult?.Invoke(true, zone, 1);
        });
    }
}
