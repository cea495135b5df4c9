// Stand-in for Amazon GameCircle (AGSClient, AGSAchievementsClient, AGSAchievement): no player is signed in to
// GameCircle, so the service never becomes ready; achievement requests fail (on a later frame) and progress is only logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AGSClient
{
    public static event Action ServiceReadyEvent;

    public static bool IsServiceReady() => false;

    public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
    {
        Debug.Log("GameCircle: no player signed in, service not ready");
    }
}

public static class AGSAchievementsClient
{
    public static event Action<List<AGSAchievement>> RequestAchievementsSucceededEvent;
    public static event Action<string> RequestAchievementsFailedEvent;

    public static void Initialize() { }

    public static void RequestAchievements()
    {
        PluginCallbacks.Later(() => RequestAchievementsFailedEvent?.Invoke("GameCircle service not ready"));
    }

    public static void UpdateAchievementProgress(string achievementId, float progress)
    {
        Debug.Log("GameCircle: achievement " + achievementId + " progress " + progress + " not sent (not signed in)");
    }
}

public class AGSAchievement
{
    public string id;
    public string title;
    public bool isUnlocked;
}
