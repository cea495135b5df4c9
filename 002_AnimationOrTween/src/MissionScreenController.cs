/*
 * Runs the missions screen as a small state machine on top of MissionsScreenHandler. Start
 * registers this controller with the handler and starts the handler's intro coroutine; the intro
 * passes IntroFinished by name to the row at Indice 3, and IntroFinished moves the state to
 * Showing. In Showing, the first completed row is picked and the XP bar grows over _timeToGrowBar
 * seconds. If the level changes during the grow, the level-up animation plays, and then the row is
 * sent out. The out sequence names GetNewMission, which drafts a replacement whose intro names
 * IntroFinished again. This repeats until no completed row remains, and then the buy buttons are
 * unlocked.
 */
using UnityEngine;
using System.Collections;

public class MissionScreenController : MonoBehaviour
{
    public MissionTutorialController _tutorial;
    public float _timeToGrowBar = 1f;
    private MissionScreenStates _currentState;
    public MissionsScreenHandler _screenHandler;
    private MissionInfo _currentCompletedMission;
    private bool _processigShow;
    private float _remainingXpForBar;
    /// <summary>
    /// XP already animated onto the bar this visit, counted on top of
    /// RewardTracker.XpBeforeMissions. It accumulates across every mission processed, so each later
    /// grow starts where the previous one ended.
    /// </summary>
    private float _xpCalculated;
    private int _introsFinished;

    #region accessors
    public MissionTutorialController Tutorial{get{return _tutorial;}}
	#endregion
	
    public void Awake()
    {
    }

    public void Start()
    {
        _currentState = MissionScreenStates.Intro;
        _screenHandler.ScreenController = this;

        // When the XP saved before the missions and the current PlayerXp fall on different levels,
        // a reward ad type is handed to ScreenFlowRecorder's loading placement.
        if( PlayerSaveUtil.Instance.GetLevelAtXp(RewardTracker.Instance.XpBeforeMissions) != PlayerSaveUtil.Instance.GetLevelAtXp(PlayerSaveUtil.Instance.PlayerXp))
        {
            ScreenFlowRecorder.Instance.PlaceMediabrixAdsInLoading(MediaBrixAdManager.MediaBrixAdType.Reward);
        }

        ProcessIntro();
    }

    private void ProcessIntro()
    {
        StartCoroutine(_screenHandler.BringInMissions());
    }

    public void IntroFinished()
    {
        _currentState = MissionScreenStates.Showing;
        ProcessShowing();
    }

    private void ProcessShowing()
    {
        // ProcessShowing may be reached by name from a row's swap sequence. This guard ignores
        // that call unless the intro has finished and no grow or level-up is running.
        if (_currentState == MissionScreenStates.Showing)
        {
            MissionInfoHandler handler = _screenHandler.GetFirstMissionCompleted();
            if (handler != null)
            {
                _currentCompletedMission = handler.Info;
                // The whole XP of this one mission is what the bar will consume.
                _remainingXpForBar = _currentCompletedMission.Xp;
                _currentState = MissionScreenStates.GrowingBar;
                StartCoroutine(ProcessGrowingBar());
                SoundController.Instance.PlaySFX("LevelBarProgress");

            }
            else
            {
                // Buy buttons are unlocked only once no row shows a completed mission.
                _screenHandler.UnlockBuyMissionButtons();
            }
        }
    }

    private void ProcessCompletingMission()
    {
        _currentState = MissionScreenStates.GrowingBar;
    }

    private IEnumerator ProcessGrowingBar()
    {
        int lvlAtStartOfGrow = PlayerSaveUtil.Instance.GetLevelAtXp(RewardTracker.Instance.XpBeforeMissions + _xpCalculated);
        float startOfBarGrow = _screenHandler.GetBarFillAtXp(RewardTracker.Instance.XpBeforeMissions + _xpCalculated);
        bool keepInteracting = true;
        float originalRemainingXp = _remainingXpForBar;
        float barFill = _screenHandler.GetBarFill();
        // This maps the fill to the third the bar is in, rounded up. For example, a fill of 0.4
        // gives (0.74 × 3) = 2.22, which truncates to 2, so the cap is 0.667; a fill of 0 gives 1
        // and a cap of 0.333; a fill of 0.7 gives 3 and a cap of 1.
        int currentLevel1to3 = (int) ((barFill + 0.34f) * 3f); //the .34 is to see if the bar is more than 33.3%
        float maxGrowForLevel = currentLevel1to3 / 3f;
        while (keepInteracting)
        {
            // Each frame takes a share of the mission's XP proportional to the frame time. The
            // full amount is therefore spent in about _timeToGrowBar seconds: for example, 300 XP
            // over 1 s at 60 fps is 5 XP per frame.
            float step = (originalRemainingXp) * Time.deltaTime / _timeToGrowBar;
            float barFilled = _screenHandler.GetBarFillAtXp(RewardTracker.Instance.XpBeforeMissions + _xpCalculated + step);
            _xpCalculated += step;
            _remainingXpForBar -= step;
            int lvlAtThisStep = PlayerSaveUtil.Instance.GetLevelAtXp(RewardTracker.Instance.XpBeforeMissions + _xpCalculated);
            // The level is checked before the bar is drawn. On the frame the level changes, the
            // fill is left alone and ProcessLevelUp takes over.
            if (lvlAtStartOfGrow != lvlAtThisStep)
            {
                _currentState = MissionScreenStates.LevelingUp;
                StartCoroutine(ProcessLevelUp());
                keepInteracting = false;
                break;
            }
            
            // The bar stops at the cap of its current third even while XP keeps counting.
            if( _screenHandler.GetBarFill() < maxGrowForLevel)
            {
                _screenHandler.SetBarFill(barFilled);
            }
                

            if (_remainingXpForBar <= 0f)
            {
                // A bar that ended nearly full is reset to empty.
                if (_screenHandler.GetBarFill() > 0.9f)
                {
                    _screenHandler.SetBarFill(0f);
                }
                _remainingXpForBar = 0f;
                keepInteracting = false;
                SoundController.Instance.PlaySFX("LevelUpMilestone");
                ProcessMissionOut();
            }
            yield return null;
        }
    }


    private IEnumerator ProcessLevelUp()
    {
        _screenHandler.ActivateLabelTweens(true);
        // Each wait lasts the label tween's duration plus 0.1 s, so the fade-out and the move
        // finish before the text changes.
        yield return new WaitForSeconds(_screenHandler.CurrentLevel.GetComponent<TweenPosition>().duration + 0.1f);
        _screenHandler.ActivateLabelTweens(false);
        _screenHandler.CurrentLevel.text = LocaleManager.GetString("Level") + PlayerSaveUtil.Instance.GetLevelAtXp(RewardTracker.Instance.XpBeforeMissions + _xpCalculated).ToString();
        // The multipliers shown are the level plus one and plus two. For example, reaching level 4
        // shows x5 and x6.
        _screenHandler.CurrentMultiplierLabel.text = "x" + (PlayerSaveUtil.Instance.GetLevelAtXp(RewardTracker.Instance.XpBeforeMissions + _xpCalculated) + 1).ToString();
        _screenHandler.NextMultiplierLabel.text = "x" + (PlayerSaveUtil.Instance.GetLevelAtXp(RewardTracker.Instance.XpBeforeMissions + _xpCalculated) + 2).ToString();
        SoundController.Instance.PlaySFX("LevelUp");
        yield return new WaitForSeconds(_screenHandler.CurrentLevel.GetComponent<TweenScale>().duration + 0.1f);
        _remainingXpForBar = 0f;
        _screenHandler.SetBarFill(0f);
        // After the level-up, the bar empties and the row is sent out just as it is after a normal
        // grow.
        _currentState = MissionScreenStates.CompletingMissions;
        ProcessMissionOut();

    }

    private void ProcessMissionOut()
    {
        // With no current mission there is nothing to send out, so control returns to Showing to
        // look for the next completed row.
        if (_currentCompletedMission != null)
        {
            _screenHandler.SendOutMission(_currentCompletedMission);
        }
        else
        {
            _currentState = MissionScreenStates.Showing;
            ProcessShowing();
        }
    }

    /// <summary>
    /// On leaving the screen, every row still showing a completed mission gets a newly drafted one
    /// of the same difficulty; the rows themselves are going, so they are not updated.
    /// </summary>
    private void ClearCurrentMissions()
    {
        foreach (MissionInfoHandler handler in _screenHandler.MissionInfoInstances)
        {
            if (handler.Info.IsCompleted)
            {
                MissionTracker.Instance.DraftNewMission((int)handler.Info.MissionDificulty);
            }
        }
    }

    /// <summary>
    /// SendOutMission passes this method's name to the row's out sequence. The replacement keeps
    /// the completed mission's difficulty and takes over the same row.
    /// </summary>
    private void GetNewMission()
    {
        MissionInfo newMissionInfo = MissionTracker.Instance.DraftNewMission( (int)_currentCompletedMission.MissionDificulty);
        _screenHandler.UpdateMissionInstance(_currentCompletedMission, newMissionInfo);
    }

    public void Update() 
    {
        
    }

    /// <summary>
    /// Leaving the screen drafts replacements for rows that are still complete.
    /// </summary>
    private void OnDestroy()
    {
        ClearCurrentMissions();
    }

    /// <summary>
    /// Only Showing is tested anywhere in this class; the other values just record the current
    /// phase.
    /// </summary>
    private enum MissionScreenStates
    {
        Intro,
        Showing,
        CompletingMissions,
        GrowingBar,
        LevelingUp
    }
}
