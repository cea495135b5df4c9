// Stand-in for the MediaBrix plugin (MediabrixPlugin): it calls back by message to the listener object named at
// Initialize, on a later frame: OnStarted after Initialize, OnAdReady after Load, and after Show of a loaded zone
// OnAdRewardConfirmation (when the load asked for a reward, i.e. its vars carry "rewardText") then OnAdClosed.
// Show of a zone not loaded answers onError; before Initialize there is no listener, so calls are only logged.
using System.Collections.Generic;
using UnityEngine;

public static class MediabrixPlugin
{
    static string _listener;
    static readonly Dictionary<string, Dictionary<string, string>> _loaded = new Dictionary<string, Dictionary<string, string>>();

    static void Send(string method, string message) => PluginCallbacks.Later(() =>
    {
        var target = GameObject.Find(_listener);
        if (target != null) target.SendMessage(method, message);
    });

    public static void Initialize(string baseUrl, string appId, string listenerObjectName)
    {
        _listener = listenerObjectName;
        Send("OnStarted", "");
    }

    public static void Load(string zone, Dictionary<string, string> vars)
    {
        if (_listener == null) { Debug.Log("MediaBrix: not initialized"); return; }
        _loaded[zone] = new Dictionary<string, string>(vars ?? new Dictionary<string, string>());
        Send("OnAdReady", zone);
    }

    public static void Show(string zone)
    {
        if (_listener == null) { Debug.Log("MediaBrix: not initialized"); return; }
        if (!_loaded.TryGetValue(zone, out var vars)) { Send("onError", "no ad loaded for zone " + zone); return; }
        _loaded.Remove(zone);
        Debug.Log("MediaBrix: showing ad (" + zone + ")");
        if (vars.ContainsKey("rewardText")) Send("OnAdRewardConfirmation", zone);
        Send("OnAdClosed", zone);
    }

    public static void Pause() { }

    public static void Resume() { }
}
