// Stand-in for Prime31's Google Play Game Services plugin (PlayGameServices, GPGManager, GPGAchievementMetadata, ...):
// no Google account is signed in, so authenticate fails (on a later frame, through GPGManager), isSignedIn stays false,
// and achievement and score calls are only logged (unlocking raises the unlock-failed event).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayGameServices
{
    public static bool isSignedIn() => false;

    public static void authenticate()
    {
        Debug.Log("PlayGameServices: sign-in failed, no Google account");
        PluginCallbacks.Later(() => GPGManager.AuthenticationFailed("SIGN_IN_FAILED: no Google account"));
    }

    public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
    {
        Debug.Log("PlayGameServices: unlock " + achievementId + " not sent (not signed in)");
        PluginCallbacks.Later(() => GPGManager.UnlockAchievementFailed(achievementId, "not signed in"));
    }

    public static void incrementAchievement(string achievementId, int numSteps) =>
        Debug.Log("PlayGameServices: increment " + achievementId + " by " + numSteps + " not sent (not signed in)");

    public static void submitScore(string leaderboardId, long score) =>
        Debug.Log("PlayGameServices: score " + score + " for " + leaderboardId + " not sent (not signed in)");

    public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow) =>
        Debug.Log("PlayGameServices: scores of " + leaderboardId + " not loaded (not signed in)");

    /// <summary>
    /// Always an empty list in this stub; the plugin returns the game's achievement metadata.
    /// </summary>
    public static List<GPGAchievementMetadata> getAllAchievementMetadata() => new List<GPGAchievementMetadata>();
}

public static class GPGManager
{
    /// <summary>
    /// Neither succeeded event is raised anywhere in this stub; only the two failed events ever
    /// fire.
    /// </summary>
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<string> authenticationFailedEvent;
    public static event Action<string, bool> unlockAchievementSucceededEvent;
    public static event Action<string, string> unlockAchievementFailedEvent;

    internal static void AuthenticationFailed(string error) => authenticationFailedEvent?.Invoke(error);
    internal static void UnlockAchievementFailed(string id, string error) => unlockAchievementFailedEvent?.Invoke(id, error);
}

public class GPGAchievementMetadata
{
    public string achievementId;
    public string name;
    public GPGSAchievementState state;
}

public enum GPGSAchievementState { STATE_UNLOCKED }

public enum GPGLeaderboardTimeScope { AllTime }
