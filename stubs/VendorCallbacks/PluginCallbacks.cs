// Stand-in for the native half of the vendor plugins: their answers come back on a later frame (as UnitySendMessage
// does on a device), never inside the call that asked. A hidden persistent object runs the queued answers in its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
    static PluginCallbacks _runner;
    static readonly List<Action> _queue = new List<Action>();

    public static void Later(Action answer)
    {
        if (_runner == null)
        {
            _queue.Clear();
            var go = new GameObject("PluginCallbacks");
            DontDestroyOnLoad(go);
            _runner = go.AddComponent<PluginCallbacks>();
        }
        _queue.Add(answer);
    }

    void Update()
    {
        var due = _queue.ToArray();
        _queue.Clear();
        foreach (var answer in due)
        {
            try { answer(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }

    void OnDestroy()
    {
        if (_runner == this) { _runner = null; _queue.Clear(); }
    }
}
