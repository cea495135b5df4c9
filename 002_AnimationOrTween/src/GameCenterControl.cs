/*
 * Provides a lazily created singleton for game center services. Instance first looks for a
 * component already in the scene, and otherwise builds a new GameObject that survives scene loads.
 * Once any instance has been destroyed, a static flag stops Instance from searching or creating
 * again, so from then on it returns null. The friend counts and the achievement flag are the state
 * this class exposes.
 */
using UnityEngine;

/// <summary>
/// Singleton for game center services; creates a new instance on first access if none is found in the scene.
/// </summary>
public class GameCenterControl : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// OnDestroy sets this and nothing here clears it, so it stays true for the rest of the run and
    /// Instance stops creating replacements.
    /// </summary>
    public static bool _isDestroying = false;
    private bool _receivedTotalFriendsCount;
    private bool _receivedGameFriendsCount;
    private bool _achievementLoaded;

    #endregion

    #region Singleton

    static GameCenterControl _instance = null;
    public static GameCenterControl Instance
    {
        get
        {
            // The search runs only when the cached reference is empty and no destruction has
            // happened, so a found or created instance is reused on every later call.
            if (_instance == null && !_isDestroying)
            {
                _instance = FindObjectOfType(typeof(GameCenterControl)) as GameCenterControl;

                if (!_instance)
                {
                    _instance = new GameObject { name = "GameCenterControl" }.AddComponent(typeof (GameCenterControl)) as GameCenterControl;
                    
                    // Only an instance created here is kept across scene loads; one found already
                    // placed in the scene keeps its normal scene lifetime.
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    public void Start()
    {
        
    }

    public void OnDestroy()
    {
        // Runs for any GameCenterControl being destroyed, not just the cached one, and it clears
        // the cache as well as setting the flag.
        _isDestroying = true;
        _instance = null;
    }

    #endregion

    #region Properties

    public int TotalFriendsCount { get; private set; }

    public int GameFriendsCount { get; private set; }

    public bool AchievementLoaded
    {
        get
        {
            return _achievementLoaded;
        }

        set
        {
            _achievementLoaded = value;
        }
    }

    #endregion

    #region Unity Methods

    public void Update()
    {
    }

    #endregion

    #region Public Game Center Methods

    public void Authenticate()
    {
    }

    public bool IsAuthenticated()
    {
        return false;
    }

    public void ShowCompletionBanner()
    {
    }

    public void ReportAchievement(string identifier, float percent)
    {

    }

    public void ReportScore(int score, string leaderBoardId)
    {
    }

    public void RetrieveFriends()
    {
    }

    public void LoadAchievements()
    {
    }

    /// <summary>
    /// Reloads the achievement list after a report.
    /// </summary>
    public void OnReportAchievement(string identifier)
    {
        LoadAchievements();
    }

    #endregion
}
