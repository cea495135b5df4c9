using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game afresh inside the test process, as a new start of the program would: the engine's
// runtime is reset with a new data folder, and the static state of the game's classes and the
// stand-ins goes back to what it was before any game code ran.
public static class GameRuntime
{
    static List<KeyValuePair<FieldInfo, object>> initialStatics;

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A new start on the given data folder (a fresh one when null), loading the scene when one is named.
    public static string Start(string scene = null, string dataDir = null)
    {
        RestoreStatics();
        dataDir = dataDir ?? NewDataDir();
        Engine.Reset(dataDir);
        if (scene != null) Engine.Load(scene);
        return dataDir;
    }

    public static GameObject Find(string name)
    {
        foreach (var go in Engine.Objects)
            if (go.name == name) return go;
        return null;
    }

    public static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

    // Frames until done() holds, for at most that many seconds.
    public static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Engine.FrameTime) Engine.Step();
    }

    // A run from Main's tap to start, as the program gets there (the first session unless the data folder says otherwise).
    public static HeroController StartRun(string dataDir = null, bool invulnerable = false)
    {
        Start("Main", dataDir);
        Engine.Step();
        GameUIManager.Instance.MainScreen.gameObject.SendMessage("TapToStart");
        Engine.Step();
        if (invulnerable) GameManager.Instance.Hero.SetInvulnerable(1000);
        return GameManager.Instance.Hero;
    }

    // These missions (Resources "Missions/ID") saved as the current ones, for the next start to load.
    public static void SaveMissions(params string[] ids)
    {
        PlayerPrefs.SetString("PlayerCurrentMissions", string.Join("&", ids.Select((id, i) =>
        {
            var info = (MissionInfo)Resources.Load("Missions/" + id);
            info.Indice = i + 1;
            return info.ConvertToString();
        })));
    }

    // What the game prints (Debug.Log and the stand-ins' logs) while the action runs.
    // The main menu's badge of that name on a new start with these coins: its label, or null when hidden.
    public static string MainMenuBadge(string name, int coins)
    {
        Start();
        PlayerPrefs.SetInt("PlayerWalletCurrency", coins);
        Engine.Load("Main");
        Engine.Step();
        var label = Find(name).GetComponent<AffordableItemsController>()._label;
        return label.gameObject.activeInHierarchy ? label.text : null;
    }

    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    static void RestoreStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (var assembly in new[] { typeof(GameManager).Assembly, typeof(UILabel).Assembly })
                foreach (var type in assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters || type.Namespace == "UnityEngine") continue;
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsLiteral && !field.IsInitOnly)
                            initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                }
        }
        foreach (var entry in initialStatics)
            entry.Key.SetValue(null, entry.Value);
    }
}
