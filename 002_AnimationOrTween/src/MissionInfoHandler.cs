/*
 * Drives one mission row on the missions screen. The owning screen assigns Info and then calls
 * SetupInfoUI. That call rebuilds the icon, the icon background, the labels and whichever bottom
 * bar matches the mission's completion. The TweenSequencer fields are exposed so the screen can
 * play the row's in, out and swap animations. CompleteMissionClicked spends the skip cost, marks
 * the mission complete, moves it into MissionTracker's completed list and raises
 * BoughtMissionComplete; if the wallet is short, it requests an upsell instead. SetBlockButton
 * dims and disables the buy button while the screen animates.
 */
using UnityEngine;

public class MissionInfoHandler : MonoBehaviour
{
    public GameObject _bottomBarNotComplete;
    public GameObject _bottomBarComplete;
    public GameObject _newMissionSprite;
    public UISprite _buyMissionButton;
    public UILabel _buyMissionLabel;
    public UIWidget _widgetToAnchorNext;
    public UIAnchor _mainAnchor;

    /// <summary>
    /// _info stays null until the owner sets Info. SetBlockButton, SetupInfoUI and
    /// CompleteMissionClicked all read it, so none of them may run before Info is assigned.
    /// </summary>
    private MissionInfo _info;
    public Transform _missionIcon;
    public Transform _missionIconBg;
    public UILabel _progressLabel;
    public UILabel _missionDescription;
    public UILabel _missionSkipCostDescription;
    public UILabel _missionSkipCostNumber;
    public TweenSequencer _missionInfoNotCompleteIn;
    public TweenSequencer _missionInfoCompleteIn;
    public TweenSequencer _missionInfoCompleteOut;
    public TweenSequencer _missionInfoSwapBottom;
    public TweenSequencer _noMoreMissionsSequence;
    /// <summary>
    /// This is raised only after a paid skip succeeds. MissionsScreenHandler points it at its own
    /// BoughtMissionComplete when it builds the row.
    /// </summary>
    public System.Action<MissionInfoHandler> _boughtMisisonComplete;

    
    #region accessors
    public UIWidget WidgetToAnchorNext
    {
		get { return _widgetToAnchorNext; }
		set{ _widgetToAnchorNext = value;}
    }
    public UIAnchor MainAnchor
    {
		get { return _mainAnchor; }
		set{ _mainAnchor = value;}
    }
    public MissionInfo Info
    {
        get { return _info; } set { _info = value; }
    }
	public TweenSequencer MissionInfoNotCompleteIn {get{return _missionInfoNotCompleteIn;} set{_missionInfoNotCompleteIn = value;} }
	public TweenSequencer MissionInfoCompleteIn {get{return _missionInfoCompleteIn;} set{_missionInfoCompleteIn = value;} }
	public TweenSequencer MissionInfoCompleteOut {get{return _missionInfoCompleteOut;} set{_missionInfoCompleteOut = value;} }
	public TweenSequencer MissionInfoSwapBottom {get{return _missionInfoSwapBottom;} set{_missionInfoSwapBottom = value;} }
	public TweenSequencer NoMoreMissionsSequence {get{return _noMoreMissionsSequence;} set{_noMoreMissionsSequence = value;} }
	public System.Action<MissionInfoHandler> BoughtMissionComplete {get{return _boughtMisisonComplete;} set{ _boughtMisisonComplete = value;} }
	#endregion
	
    private void Start()
    {
    }

    /// <summary>
    /// Blocking sets the alpha of both the button sprite and its label to 0.7, and unblocking sets
    /// it back to 1; the RGB values are kept. The clickable collider sits on the sprite's parent.
    /// For a row whose mission has IsMoreMissionsSoon, the collider stays off even when unblocked,
    /// so that row's button never takes clicks.
    /// </summary>
    public void SetBlockButton(bool block)
    {
        float alpha = 1f;
        if (block)
        {
            alpha = 0.7f;
        }

        Color newColor = new Color(_buyMissionButton.color.r, _buyMissionButton.color.g, _buyMissionButton.color.b, alpha);
        _buyMissionButton.color = newColor;
        newColor = new Color(_buyMissionLabel.color.r, _buyMissionLabel.color.g, _buyMissionLabel.color.b, alpha);
        _buyMissionLabel.color = newColor;
        if (!_info.IsMoreMissionsSoon)
        {
            _buyMissionButton.transform.parent.gameObject.collider.enabled = !block;
        }
        else
        {
            _buyMissionButton.transform.parent.gameObject.collider.enabled = false;
        }
    }

    /// <summary>
    /// newMission only decides whether the new-mission marker shows. The old icon children are
    /// destroyed first, so calling this again on a reused row replaces the icons instead of
    /// stacking them.
    /// </summary>
    public void SetupInfoUI(bool newMission = false)
    {
        int spriteDepth = 0; 
        if (_missionIcon.childCount > 0)
        {
            // The count is read once; DestroyImmediate removes each child at once, so the first
            // child is always the next one.
            for (int i = _missionIcon.childCount, j = 0; j < i; j++)
            {
                DestroyImmediate(_missionIcon.GetChild(0).gameObject);
            }
        }

        GameObject missionIconObj = MissionTracker.Instance.InstantiateIconOfMission(_info.MissionID);
        if (missionIconObj != null)
        {
            Vector3 scaleOrig = missionIconObj.transform.localScale;
            missionIconObj.transform.parent = _missionIcon.transform;
            missionIconObj.transform.localPosition = Vector3.zero;
            missionIconObj.transform.localScale = scaleOrig;
			
			// If MissionTracker returned no icon, spriteDepth stays 0, so the background below
			// gets depth -1.
			spriteDepth = missionIconObj.GetComponent<UISprite>().depth ;
        }

        if (_missionIconBg.childCount > 0)
        {
            for (int i = _missionIconBg.childCount, j = 0; j < i; j++)
            {
                DestroyImmediate(_missionIconBg.GetChild(0).gameObject);
            }
        }

		
        GameObject missionIconBgObj = MissionTracker.Instance.InstantiateIconBgOfMission(_info.MissionID);
        if (missionIconBgObj != null)
        {
			Vector3 scaleOrig = missionIconBgObj.transform.localScale;
            missionIconBgObj.transform.parent = _missionIconBg;
            missionIconBgObj.transform.localPosition = Vector3.zero;
            missionIconBgObj.transform.localScale = scaleOrig;
			
			UISprite sprite = missionIconBgObj.GetComponent<UISprite>();
			// The background is drawn one step under the icon. For example, an icon at depth 5
			// puts the background at depth 4.
			sprite.depth = spriteDepth -1;
        }

        _progressLabel.text = _info.GetProgressString();
        _missionDescription.text = _info.Description;
        _missionSkipCostDescription.text = LocaleManager.GetString("SkipMission");
        // The skip cost is shown as a plain integer with no grouping. The currency label elsewhere
        // uses thousands separators.
        _missionSkipCostNumber.text = _info.SkipCost.ToString();
 
        // Turns the other bar off, so a handler reused for a new mission shows one bar only.
        if (_info.IsCompleted)
        {
            _bottomBarComplete.SetActive(true);
            _bottomBarNotComplete.SetActive(false);
        }
        else
        {
            _bottomBarNotComplete.SetActive(true);
            _bottomBarComplete.SetActive(false);

        }

        // The marker is turned off explicitly for normal setups, so a row reused after a "new"
        // setup does not keep showing it.
        if (newMission)
        {
            _newMissionSprite.SetActive(true);
        }
        else
        {
            _newMissionSprite.SetActive(false);
        }
    }

    private void CompleteMissionClicked()
    {
        // A balance equal to the cost is enough. For example, a balance of 100 with a SkipCost of
        // 100 leaves a balance of 0.
        if (PlayerSaveUtil.Instance.Wallet.PlayerCurrency >= _info.SkipCost)
        {
            AnaliticsManager.Instance.RegisterMissionSkippedEvent(_info);
            PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency - _info.SkipCost);
            // The mission is flagged complete before MissionTracker prunes its current list. After
            // that, the same MissionInfo object is appended to CompletedMissions.
            _info.IsCompleted = true;
            MissionTracker.Instance.RemoveCompletedMissionsFromCurrent();
            MissionTracker.Instance.CompletedMissions.Add(_info);
            AnaliticsManager.Instance.RegisterMissionCompleteEvent(_info);
			// The null check lets a row work without a listener. The currency is still spent and
			// the mission still counts as completed.
			if( _boughtMisisonComplete != null){ _boughtMisisonComplete(this);}
        }
        else
        {
            // When the balance is short, nothing is spent or marked. The upsell request receives
            // the full SkipCost.
            IAPManager.Instance.AskForUpsell(_info.SkipCost);
        }
    }

    private void Update()
    {
        // Unity maps the Android back button to Escape, so pressing back here steps back one
        // screen through ScreenFlowRecorder.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    /// <summary>
    /// This only flips which bar is visible. The icon and labels are left as SetupInfoUI last set
    /// them.
    /// </summary>
    public void SwapToCompleteBar()
    {
        _bottomBarNotComplete.SetActive(false);
        _bottomBarComplete.SetActive(true);
    }

    private void Close()
    {
        ScreenFlowRecorder.Instance.GoBackALevel();
    }
}
