/*
 * Keeps the game's achievement list as a ScriptableObject asset and reconciles each entry with the
 * platform's achievement service. Reset runs SyncAchievement over every entry; on Amazon it uses
 * the GameCircle client when that service is ready, and otherwise Google Play Games when signed
 * in. A locally completed achievement that the service shows as locked is unlocked remotely. A
 * remotely unlocked one that is incomplete locally is forced complete here and flagged, and Reset
 * then saves the list once. Sort and FindAchievement both work on achievement names.
 */
using System;
using System.Text;
using UnityEngine;

public class AchievementDatabase : ScriptableObject 
{
    [SerializeField]
    public Achievement[] _achievements;
    /// <summary>
    /// Set during a sync pass when a local achievement was forced complete; Reset reads it to
    /// decide whether to persist.
    /// </summary>
    private bool _saveAchievements;
    
    public Achievement[] Achievements
    {
        get { return _achievements; }
        set { _achievements = value; }
    }

    public void Reset()
    {
        // Cleared before the pass so that a save follows only changes made in this pass, not stale
        // ones.
        _saveAchievements = false;
        Array.ForEach(_achievements, SyncAchievement);

        if (_saveAchievements)
        {
            PlayerSaveUtil.Instance.SaveAchievements(Achievements);
        }
    }

    public void Sort()
    {
        Array.Sort(_achievements, CompareAchievement);
    }

    public void SyncAchievGoogle(Achievement achievement)
    {
        // Amazon builds do nothing unless the service is ready, and other builds do nothing unless
        // signed in, so an offline call leaves local state untouched.
        if (SocialManager.Instance.IsAmazonPlatform)
        {
            if (AGSClient.IsServiceReady())
            {
                Debug.Log("AmazonGCLog: entered a service ready code!");
                AGSAchievement achiev = AmazonGameCircleControl.Instance.GetAchievement(achievement.GoogleIdentifier);

                if (achiev != null)
                {
                    Debug.Log("achievement " + achiev.title + " is " + achiev.isUnlocked + " complete.");
                    Debug.Log("local achievement" + LocaleManager.GetString(achievement.TitleText) + " is " + achievement.VerifyStatus() + " complete.");
                }
                
                // A missing or locked remote entry is pushed as 100 percent progress, but only
                // when the local status is exactly 1.
                if (achiev == null || !achiev.isUnlocked)
                {
                    if (achievement.VerifyStatus() == 1)
                    {
                        Debug.Log("AmazonGCLog: unlocking achiev");
                        AGSAchievementsClient.UpdateAchievementProgress(achievement.GoogleIdentifier, 100);
                    }
                }
                else if (achiev != null && achiev.isUnlocked && achievement.VerifyStatus() < 1)
                {
                    // The remote copy wins when it is unlocked but local status is below 1, e.g.
                    // after a reinstall; the flag makes Reset save the change.
                    Debug.Log("AmazonGCLog: getting achiev unlocked");
                    achievement.ForceComplete();
                    _saveAchievements = true;
                }                                    
            }

        }
        else
        {
            if (PlayGameServices.isSignedIn())
            {
                var achiev = GooglePlayServicesControl.Instance.GetAchievement(achievement.GoogleIdentifier);
                
                if (achiev != null)
                {
                    Debug.Log("achievement " + achiev.name + " is " + achiev.state + " complete.");
                    Debug.Log("local achievement" + LocaleManager.GetString(achievement.TitleText) + " is " + achievement.VerifyStatus() + " complete.");
                }
                // Same reconciliation as the Amazon branch, using Play Games unlock state instead
                // of the isUnlocked flag.
                if (achiev == null || achiev.state != GPGSAchievementState.STATE_UNLOCKED)
                {
                    if (achievement.VerifyStatus() == 1)
                    {
                        PlayGameServices.unlockAchievement(achievement.GoogleIdentifier, false);
                    }
                }
                else if (achiev != null && achiev.state == GPGSAchievementState.STATE_UNLOCKED && achievement.VerifyStatus() < 1)
                {
                    achievement.ForceComplete();
                    _saveAchievements = true;
                }
            }
        }
    }   

    public void SyncAchievement(Achievement achievement)
    {

        SyncAchievGoogle(achievement);
    }     

    public Achievement FindAchievement(string achievementName)
    {
        // Matches on the name field; Array.Find returns null when no element matches.
        return Array.Find(_achievements, element => element.name == achievementName);
    }

    /// <summary>
    /// Null-safe comparer for Array.Sort that puts null entries first, e.g. (null, a) gives -1, and
    /// otherwise orders by culture-sensitive name comparison.
    /// </summary>
    private static int CompareAchievement(Achievement x, Achievement y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
            else
            {
                return x.name.CompareTo(y.name);
            }
        }
    }
}
