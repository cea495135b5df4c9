/*
 * Builds, animates and updates the mission rows and the level bar of the missions screen, acting
 * as the view that MissionScreenController drives. Awake fixes the run's starting XP on the first
 * visit, fills the level labels and bar from it, and instantiates one row for each current mission
 * and each mission completed this run, sorted by Indice and anchored one under another.
 * BringInMissions then plays each row's intro sequence, and the row at Indice 3 is given
 * IntroFinished to call. The controller follows up through GetFirstMissionCompleted, the bar
 * methods, SendOutMission and UpdateMissionInstance. Update keeps the missions-to-level-up label
 * in step with the bar's filled thirds and handles Escape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionsScreenHandler : MonoBehaviour
{
    public Transform _missionPanelRoot;
    public UISlicedSprite _centerSpriteForAnchor;
    public UILabel _playerCurrency;
    public UILabel _currentLevel;
    public UILabel _currentBarLevel;
    public UILabel _nextBarLevel;
    public UILabel _currentMultiplierLabel;
    public UILabel _nextMultiplierLabel;
    public UILabel _amountToNextLevelLabel;
    public UIFilledSprite _progressBar;
    /// <summary>
    /// True only when every row's Info has IsMoreMissionsSoon, and also true when there are no
    /// rows. CheckNoMoreMission recomputes it, and Update shows the Max text while it holds.
    /// </summary>
    private bool _noMoreMission;
    public GameObject _buttonBack;
    public GameObject _buttonClose;

    public GameObject _missionInfoPrefab;
    /// <summary>
    /// Holds MissionInfoHandler objects in ascending Indice order, as Awake builds them. The
    /// first-completed lookup and the intro order both depend on that order.
    /// </summary>
    private ArrayList _missionInfoInstances;
    private MissionScreenController _screenController;

    #region accessors
    public UILabel CurrentLevel{get{return _currentLevel;}}
    public UILabel CurrentMultiplierLabel{get{return _currentMultiplierLabel;}}
    public UILabel NextMultiplierLabel{get{return _nextMultiplierLabel;}}
    public bool NoMoreMission{get{return _noMoreMission;}set{_noMoreMission = value;}}
    public ArrayList MissionInfoInstances{get{return _missionInfoInstances;}}
    public MissionScreenController ScreenController{get{return _screenController;}set{_screenController = value;}}
	#endregion
	
    /// <summary>
    /// Returns how far xp sits between the threshold of the previous level and the threshold of the
    /// current level. For example, with thresholds of 1000 and 2000, an xp of 1500 gives 0.5.
    /// </summary>
    public float GetBarFillAtXp(float xp)
    {
        int levelAtXp = PlayerSaveUtil.Instance.GetLevelAtXp(xp);
        float xpForMyLevel = PlayerSaveUtil.Instance.GetXPNecessaryForLvl(levelAtXp - 1);
        return (xp - xpForMyLevel) / (PlayerSaveUtil.Instance.GetXPNecessaryForLvl(levelAtXp) - xpForMyLevel);
    }

    private void Awake()
    {
        // Only a visit with no missions completed this run records the starting XP. Later visits
        // in the same run keep the stored value, so the bar always starts from the run's
        // beginning.
        if (RewardTracker.Instance.MissisonsCompletedThisRun.Count == 0)
        {
            RewardTracker.Instance.XpBeforeMissions = PlayerSaveUtil.Instance.PlayerXp;
        }
        _missionInfoInstances = new ArrayList();
        // The "#,##0" format adds group separators for the current culture, so 12345 shows as
        // 12,345.
        _playerCurrency.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
        
        int currentLevel = 0;
        // The level labels start from the pre-missions XP, not the current PlayerXp. The
        // controller then animates them forward.
        currentLevel = PlayerSaveUtil.Instance.GetLevelAtXp(RewardTracker.Instance.XpBeforeMissions);
        _currentLevel.text = LocaleManager.GetString("Level") + currentLevel.ToString();
        _currentMultiplierLabel.text = "x" + (currentLevel + 1).ToString();
        _nextMultiplierLabel.text = "x" + (currentLevel + 2).ToString();
        _progressBar.fillAmount = GetBarFillAtXp(RewardTracker.Instance.XpBeforeMissions);

        
        UIWidget totalWidget = _centerSpriteForAnchor;

        // Current missions and missions completed this run are merged so that completed rows still
        // appear and can be animated out.
        ArrayList missionListToInstantiate = new ArrayList();
        foreach (MissionInfo currentMissionInstance in MissionTracker.Instance.CurrentMissions)
        {
            missionListToInstantiate.Add(currentMissionInstance);
        }
        foreach (MissionInfo completedMissionInstance in RewardTracker.Instance.MissisonsCompletedThisRun)
        {
            missionListToInstantiate.Add(completedMissionInstance);
        }
        missionListToInstantiate.Sort(new SortMissionInfos());
        bool first = true;
        foreach (MissionInfo missionInfo in missionListToInstantiate)
        {
            GameObject newMission = (GameObject)Instantiate(_missionInfoPrefab);
            MissionInfoHandler missionHandler = newMission.GetComponentInChildren<MissionInfoHandler>();
            // Each row reports paid skips back to this screen.
            missionHandler.BoughtMissionComplete = BoughtMissionComplete;
            _missionInfoInstances.Add(missionHandler);
            missionHandler.Info = missionInfo;
            missionHandler.MainAnchor.widgetContainer = totalWidget;
            float relativeY = -1.8f;
            float widgetRelativeH = 0.1f;
            if (first)
            {
                first = false;
                relativeY = -1.9f;
                widgetRelativeH = 0f;
            }

            // Rows are stacked by Indice. The first row in sorted order uses a step of -1.9 with
            // no extra gap, so Indice 1 gives -1.9. Every later row uses a step of -1.8 minus 0.1,
            // so Indice 2 gives -3.7.
            missionHandler.MainAnchor.relativeOffset.y = relativeY * missionInfo.Indice - widgetRelativeH;
            newMission.transform.parent = _missionPanelRoot;
            // Assigning transform.parent keeps the world scale, so the local scale is set back to
            // the prefab's value.
            newMission.transform.localScale = _missionInfoPrefab.transform.localScale;

            missionHandler.SetupInfoUI(); 
        }
    }

    public void LockBuyMissionButtons()
    {
        foreach (MissionInfoHandler missionInfoHandler in MissionInfoInstances)
        {
            missionInfoHandler.SetBlockButton(true);
        }
    }

    public void UnlockBuyMissionButtons()
    {
        foreach (MissionInfoHandler missionInfoHandler in MissionInfoInstances)
        {
            missionInfoHandler.SetBlockButton(false);
        }
    }

    public void Start()
    {
        // A visit that has missions completed this run shows the back button; other visits show
        // the close button.
        if( RewardTracker.Instance.MissisonsCompletedThisRun != null && RewardTracker.Instance.MissisonsCompletedThisRun.Count > 0)
        {
            _buttonClose.SetActive(false);
            _buttonBack.SetActive(true);
        }
        else
        {
            _buttonClose.SetActive(true);
            _buttonBack.SetActive(false);
        }
		
		IAPManager iapManager = IAPManager.Instance;
        // This subscription is removed in OnDestroy.
        iapManager.PurchaseCompleteAndroid += UpsellCompleteAndroid;
    }

    public void UpsellClicked()
    {
		IAPManager iapManager = IAPManager.Instance;
        // Removing the handler before adding it keeps a single subscription however many times the
        // upsell is clicked, since Start already subscribed once.
        iapManager.PurchaseCompleteAndroid -= UpsellCompleteAndroid;
        iapManager.PurchaseCompleteAndroid += UpsellCompleteAndroid;
        // The upsell is asked for an amount of 0, while a row's skip passes its SkipCost.
        IAPManager.Instance.AskForUpsell(0);
    }

    public void CloseMissions()
    {
        ScreenFlowRecorder.Instance.GoBackALevel();
    }

    /// <summary>
    /// With intro true, the three labels run their position tweens and fade from alpha 1 to 0. With
    /// intro false, they run their scale tweens and fade from 0 back to 1.
    /// </summary>
    public void ActivateLabelTweens(bool intro)
    {
        if (intro)
        {
            ProcessTweenPos(this.CurrentLevel);
            ProcessTweenPos(this.CurrentMultiplierLabel);
            ProcessTweenPos(this.NextMultiplierLabel);
        }
        else
        {
            ProcessTweenScale(this.CurrentLevel);
            ProcessTweenScale(this.CurrentMultiplierLabel);
            ProcessTweenScale(this.NextMultiplierLabel);
        }
        ProcessTweenColor(this.CurrentLevel, intro);
        ProcessTweenColor(this.CurrentMultiplierLabel, intro);
        ProcessTweenColor(this.NextMultiplierLabel, intro);
    }

    private void ProcessTweenPos(UILabel labelToProcess)
    {
        TweenPosition positionTween = labelToProcess.GetComponent<TweenPosition>();
        positionTween.Reset();
        positionTween.Play(true);
    }

    private void ProcessTweenColor(UILabel labelToProcess, bool intro)
    {
        TweenColor colorTween = labelToProcess.GetComponent<TweenColor>();
        
        // All three labels take their RGB from _currentLevel, so they fade in that label's color.
        Color alpha1 = new Color(_currentLevel.color.r, _currentLevel.color.g, _currentLevel.color.b, 1f);
        Color alpha0 = new Color(_currentLevel.color.r, _currentLevel.color.g, _currentLevel.color.b, 0f);
        if (intro)
        {
            colorTween.from = alpha1;
            colorTween.to = alpha0;
        }
        else
        {
            colorTween.from = alpha0;
            colorTween.to = alpha1;
        }
        colorTween.Reset();
        colorTween.Play(true);
    }

    private void ProcessTweenScale(UILabel labelToProcess)
    {
        // The label is moved to the world origin, and its position tween is reset but not played,
        // before the scale tween runs.
        labelToProcess.gameObject.transform.position = Vector3.zero;
        TweenPosition positionTween = labelToProcess.GetComponent<TweenPosition>();
        positionTween.Reset();
        TweenScale scaleTween = labelToProcess.GetComponent<TweenScale>();
        scaleTween.Reset();
        scaleTween.Play(true);
    }


    /// <summary>
    /// Rows enter one every 0.1 s in Indice order. Buttons are locked on every step so that no row
    /// can be bought mid-intro. Only the row at Indice 3 passes IntroFinished; the others pass null
    /// and an empty name.
    /// </summary>
    public IEnumerator BringInMissions()
    {
        foreach (MissionInfoHandler handler in _missionInfoInstances)
        {
            GameObject objectToCall = null;
            string functionToCall = string.Empty;
            if (handler.Info.Indice == 3)
            {
                objectToCall = _screenController.gameObject;
                functionToCall = "IntroFinished";
            }

            // The intro animation depends on the row's state: complete, no more missions soon, or
            // open.
            if (handler.Info.IsCompleted)
            {
                handler.MissionInfoCompleteIn.PlaySequence(objectToCall, functionToCall);
            }
            else if (handler.Info.IsMoreMissionsSoon)
            {
                handler.NoMoreMissionsSequence.PlaySequence(objectToCall, functionToCall);
            }
            else
            {
                handler.MissionInfoNotCompleteIn.PlaySequence(objectToCall, functionToCall);
            }

            LockBuyMissionButtons();
            CheckNoMoreMission();
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// The row is found by MissionID. If no row matches, or the controller is not set, nothing
    /// animates, but the buttons are locked either way.
    /// </summary>
    public void SendOutMission(MissionInfo completedMission)
    {
        MissionInfoHandler handler = null;
        foreach (MissionInfoHandler handlerLoop in _missionInfoInstances)
        {
            if (handlerLoop.Info.MissionID.Equals(completedMission.MissionID))
            {
                handler = handlerLoop;
                break;
            }
        }
        if (handler != null && _screenController != null)
        {
            handler.MissionInfoCompleteOut.PlaySequence(_screenController.gameObject, "GetNewMission");
            SoundController.Instance.PlaySFX("MissionOut");
        }
        LockBuyMissionButtons();
    }

    public void UpdateMissionInstance(MissionInfo completedMission, MissionInfo newInfo)
    {
        MissionInfoHandler handler = null;
        foreach (MissionInfoHandler handlerLoop in _missionInfoInstances)
        {
            if (handlerLoop.Info.MissionID.Equals(completedMission.MissionID))
            {
                handler = handlerLoop;
                break;
            }
        }
        // The new mission takes over the same row object, so the row keeps its place and anchor.
        handler.Info = newInfo;
        CheckNoMoreMission();
        // A row with no more missions soon gets no new-mission marker. Both branches name
        // IntroFinished so that the controller looks for the next completed row.
        if (handler.Info.IsMoreMissionsSoon)
        {
            handler.SetupInfoUI();
            handler.NoMoreMissionsSequence.PlaySequence(_screenController.gameObject, "IntroFinished");
        }
        else
        {
            handler.SetupInfoUI(true);
            handler.MissionInfoNotCompleteIn.PlaySequence(_screenController.gameObject, "IntroFinished");
        }
    }

    private void CheckNoMoreMission()
    {
        _noMoreMission = true;
        foreach (MissionInfoHandler handler in _missionInfoInstances)
        {
            if (!handler.Info.IsMoreMissionsSoon)
            {
                _noMoreMission = false;
            }
        }
    }

    public float GetBarFill()
    {
        return _progressBar.fillAmount;
    }

    public void SetBarFill(float amount)
    {
        _progressBar.fillAmount = amount;

    }
	
    private void Update()
    {
        // The fill is truncated to thirds. For example, a fill of 0.5 gives 1, so the label reads
        // 2 followed by the ToLevelUp text, and a fill of 1 reads 0.
        int filledThirds = (int)(_progressBar.fillAmount * 3f);
        string missionsToLevelUp = string.Empty;
        if (_noMoreMission)
        {
            missionsToLevelUp = LocaleManager.GetString("Max");
        }
        else
        {
            missionsToLevelUp = (3 - filledThirds).ToString() + " " + LocaleManager.GetString("ToLevelUp");
        }

        // The label text and the scale pulse change only when the computed text differs, so the
        // tween restarts once per change rather than every frame.
        if (!_amountToNextLevelLabel.text.Equals(missionsToLevelUp))
        {
            _amountToNextLevelLabel.text = missionsToLevelUp;
            _amountToNextLevelLabel.GetComponent<TweenScale>().Reset();
            _amountToNextLevelLabel.GetComponent<TweenScale>().Play(true);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseMissions();
        }
    }

    private void UpsellCompleteAndroid()
    {
        _playerCurrency.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
    }

    private void Close()
    {
        ScreenFlowRecorder.Instance.GoBackALevel();
    }

    public void Skip()
    {
		ScreenFlowRecorder.Instance.GoToLevel("PointsAnimationScene");
    }

    /// <summary>
    /// Returns the earliest completed row in Indice order, or null when none is complete.
    /// </summary>
    public MissionInfoHandler GetFirstMissionCompleted()
    {
        foreach (MissionInfoHandler handler in _missionInfoInstances)
        {
            if (handler.Info.IsCompleted)
            {
                return handler;
            }
        }
        return null;
    }

    /// <summary>
    /// The swap sequence names ProcessShowing, so the controller starts the bar grow once the
    /// bottom bar has changed. The mission's XP is added to PlayerXp here, after the row has
    /// already charged the wallet.
    /// </summary>
    public void BoughtMissionComplete(MissionInfoHandler handler)
    {
        handler.MissionInfoSwapBottom.PlaySequence(_screenController.gameObject, "ProcessShowing");
        LockBuyMissionButtons();
        _playerCurrency.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
        PlayerSaveUtil.Instance.PlayerXp += handler.Info.Xp;
    }


    private void OnDestroy()
    {
        IAPManager iapManager = IAPManager.Instance;
        iapManager.PurchaseCompleteAndroid -= UpsellCompleteAndroid;
    }
}

/// <summary>
/// Orders MissionInfo objects by ascending Indice and treats equal Indice values as equal.
/// ArrayList.Sort is not stable, so such ties may come out in either order.
/// </summary>
internal class SortMissionInfos : IComparer
{
    int IComparer.Compare(object a, object b)
    {   
        int indexA = ((MissionInfo)a).Indice;
        int indexB = ((MissionInfo)b).Indice;
        if (indexA > indexB)
            return 1;
        else if (indexA < indexB)
            return -1;
        else
            return 0;
    }
}
