/*
 * Owns the achievement database as a scene singleton and routes game events to it. The first
 * access to Instance finds or creates the component and calls Load. Load pulls the database asset
 * from Resources, syncs it with the platform service through its Reset, and then loads saved
 * progress. NotifyTrigger passes a situation string to every unfinished achievement and saves the
 * whole list. LoadAchievement applies one saved record, of the form name;count;count;..., to the
 * matching achievement and re-syncs it.
 */
using System;
using UnityEngine;

public class AchievementManager: MonoBehaviour
{
    private AchievementDatabase _achievementDatabase;
    /// <summary>
    /// Collects the achievements that report activation during the latest NotifyTrigger; it is
    /// cleared at the start of each call.
    /// </summary>
    private BetterList<Achievement> _achievementActivationHelper;
    private bool _loaded = false;
    private bool _saveAchievements = false;
    
    #region properties

    public AchievementDatabase AchievementList
    {
        get { return _achievementDatabase; }
    }

    public bool Loaded
    {
        set { _loaded = value; }
        
        get { return _loaded; }
    }
    
    #endregion
    
    #region Singleton implementation  
    
    private static AchievementManager _instance = null;
    
    public static AchievementManager Instance
    {
        get
        {

            // Unity's object test is false for both null and destroyed instances, so a destroyed
            // manager is replaced.
            if(!_instance)
            {
                _instance = FindObjectOfType(typeof(AchievementManager)) as AchievementManager;
                if(!_instance)
                {
                    var instance = new GameObject();
                    instance.name = "AchievementManager";
                    _instance = instance.AddComponent(typeof(AchievementManager)) as AchievementManager; 
                }
                
                // Load runs only once per instance; later accesses return the already loaded
                // manager.
                if(!_instance.Loaded)
                {
                    _instance.Load();      
                }
            }
            
            return _instance; 
        }
    }
    
    #endregion

    public void Load()
    {
        // The asset is loaded from Resources on the first Load only and reused after that.
        if (_achievementDatabase == null)
        {
            _achievementDatabase = Resources.Load("Achievement/AchievementDatabase", typeof(AchievementDatabase)) as AchievementDatabase;
        }
        
        // Platform sync happens before saved counts are loaded.
        _achievementDatabase.Reset();
        PlayerSaveUtil.Instance.LoadAchievements();
        
        if (_saveAchievements)
        {
            PlayerSaveUtil.Instance.SaveAchievements(_achievementDatabase.Achievements);
        }
        
        _achievementActivationHelper = new BetterList<Achievement>();
        _loaded = true;
    }
    
    public void Reset()
    {
        // Clears every achievement's own progress, then re-syncs with the service, which can
        // immediately re-complete achievements the service still shows unlocked.
        Array.ForEach(_achievementDatabase.Achievements, achievement => achievement.Reset());
        _achievementDatabase.Reset();
    }

    /// <summary>
    /// Returns false and changes nothing when the name is unknown. E.g. "Runner;3;5;" splits into
    /// four fields, and the loop stops before the last one, so Triggers[0]=3 and Triggers[1]=5.
    /// int.Parse throws on non-numeric fields.
    /// </summary>
    public bool LoadAchievement(string achievementParse)
    {
        var retVal = true;
        string[] fields = achievementParse.Split(';');

        string achievementName = fields[0];
        var achievement = _achievementDatabase.FindAchievement(achievementName);

        if (achievement == null)
        {
            retVal = false;
        }
        else
        {
            for (var i = 1; i < fields.Length - 1; i++)
            {
                achievement.Triggers[i - 1].Count = int.Parse(fields[i]);
            }

            // On Amazon the sync is skipped entirely unless the service is ready; elsewhere the
            // database's own sign-in check applies.
            if (SocialManager.Instance.IsAmazonPlatform)
            {
                if (AGSClient.IsServiceReady())
                {
                    Debug.Log("AmazonGCLog: entered a service ready code!");
                    _achievementDatabase.SyncAchievGoogle(achievement);
                }
            }
            else
            {
                _achievementDatabase.SyncAchievGoogle(achievement);
            }

        }
        return retVal;
    }
    
    public void NotifyTrigger(string situation)
    {
        _achievementActivationHelper.Clear();
        for (int i = 0; i < _achievementDatabase.Achievements.Length; ++i)
        {
            var achievement = _achievementDatabase.Achievements[i];

            // Achievements whose status is exactly 1 are finished and receive no further triggers.
            if (achievement.VerifyStatus() != 1)
            {
                achievement.NotifyTrigger(situation);
            
                // For each open achievement the trigger is applied first, then the counter check,
                // then the activation check.
                if(achievement.VerifyCounter())
                {
                    achievement.FlushProgress();
                }

                if (achievement.VerifyActivation())
                {
                    _achievementActivationHelper.Add(achievement);
                }
            }
        }
        // Saves after every notification, even when no achievement changed.
        PlayerSaveUtil.Instance.SaveAchievements(_achievementDatabase.Achievements);
        
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
