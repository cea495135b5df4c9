/*
 * Plays an end-of-run summary. A road scrolls for the distance ran while zombie heads and distance
 * markers, some carrying milestone coin rewards, appear on it and the point and distance labels
 * count up. Start reads the run totals from RewardTracker, ranks the player among friends,
 * allocates the UI pools, starts the road coroutine and places the first markers. Update does
 * nothing until ScreenTransitionEnded sets _startComputation. Each spawned icon stays in
 * _liberationList and the road's move list until it scrolls off the road and returns to its pool.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Pairs a distance with a coin reward. Unity serializes the public fields, and the properties only
/// wrap them.
/// </summary>
[System.Serializable]
public class MilestoneReward{
	public int _distance;
	public int _reward;

	public int Distance{
		get{return _distance;}
		set{_distance = value;}
	}
	public int Reward{
		get{return _reward;}
		set{_reward = value;}
	}
}

public class PointsAnimationScreenHandler : MonoBehaviour {
	
	#region Public Variables
	/// <summary>
	/// Contains all the rewards
	/// </summary>
	public MilestoneReward[] _rewards;
	public GameObject _rootPanel;
	public Transform _heroArrow;
	public UILabel _totalPoints;
	public TweenSequencer _newRecord;
	public UILabel _playerWalkedDistanceLabel;
	public UILabel _playerCoinsGatheredLabel;
	public TweenScale _coinTween;
	public GameObject _coinRewardAnimation;
	public TweenScale _labelTween;
	public RoadAnimation _roadController;
	public ObjectPoolModel _zombieHeadUIModel;
	public ObjectPoolModel _roadMarkerUIModel;
	public ObjectPoolModel _roadMilestoneUIModel;
	public ObjectPoolModel _coinUIModel;
	public GameObject _background;

	public BoxCollider _bragCol;
	public UISprite _bragSprite;
	public UILabel _bragLabel;
	public GameObject[] _connectObjects;

	public FriendControllerPointAnimation _playerContainerController;
	public FriendControllerPointAnimation[] _friendsController;
	#endregion

	#region Private variables
	/// <summary>
	/// Label for the next marker placed. It starts at 0 and grows by 250 per marker, the same
	/// spacing the spawn checks use.
	/// </summary>
	float _nextRoadMilestoneDistance;
	/// <summary>
	/// Index into _rewards of the next reward to place, not a count of visible rewards. Entries are
	/// taken in array order, so a reward is placed only after every earlier one.
	/// </summary>
	int _mileStonesRewardsOnScreen;
	float _amountRan;
	int _totalZombieKilled;
	int _currentZombieKilled;
	int _totalCoinGained;
	int _playerLastRecord;
	/// <summary>
	/// Number of coin icons shown so far during the roll.
	/// </summary>
	int _currentCoinGained;
	bool _startComputation;

	/// <summary>
	/// Holds every pooled icon acquired on this screen, so CheckForIconsOutsideScreen can return
	/// each one once it scrolls off.
	/// </summary>
	ArrayList _liberationList;
	bool _beatedRecord;
	#endregion

	#region FloatVariables
	/// <summary>
	/// Number of marker slots ahead of the arrow. Markers and rewards are spawned up to 250 times
	/// this value beyond the rolled distance.
	/// </summary>
	public int _mileStonesOnScreen = 3;
	public float _timeToRollAllRoad = 5;
	#endregion

	/// <summary>
	/// Rises by 0.05 per head, so each head sound is higher than the last. SkipToScore resets the
	/// pitch.
	/// </summary>
	private float zombieHeadPitch = 1;

	#region Start & Update
	void Start () {			
		// Removed again in OnDestroy.
		SocialManager.Instance.FacebookConnectionManager.FriendsRetrivedError += EnableButtonBrag;
		SetupConnectPanel();
		SoundController.Instance.PlayBGM("BGMMenu");
		FriendInfo player= SocialManager.Instance.FacebookConnectionManager.PlayerInfo;
		SocialManager.Instance.FacebookConnectionManager.LoadFacebookPhotos();
		// When PlayerInfo is null, a new FriendInfo marked IsPlayer is ranked instead.
		if (player == null){
			player = new FriendInfo();
			player.IsPlayer = true;
		}
		// Shows this run's points plus distance when that beats the stored score. For example, a
		// stored 900 and a run of 1,200 shows 1,200.
		if ((int)(RewardTracker.Instance.DistanceRan + RewardTracker.Instance.TotalPoints) > player.Score){
			player.Score = (int)(RewardTracker.Instance.DistanceRan + RewardTracker.Instance.TotalPoints);
		}
		_playerContainerController.Setup(player);
		if (SocialManager.Instance.FacebookConnectionManager.FriendsWithGame != null)
		{	
			// Slot 0 gets the next friend above this run's score. The remaining slots walk down
			// the ranking, each lookup starting from the previous friend's score. A slot that gets
			// null or the player is hidden, and lastScore is not advanced, so later slots repeat
			// the same lookup.
			FriendInfo friendToBeat = SocialManager.Instance.FacebookConnectionManager.GetNextFriendToBeat((int)(RewardTracker.Instance.TotalPoints + RewardTracker.Instance.DistanceRan));
			if (friendToBeat != null && !friendToBeat.IsPlayer){
				_friendsController[0].Setup(friendToBeat);
			}else{
				_friendsController[0].gameObject.SetActive(false);	
			}
			int lastScore = (int)(RewardTracker.Instance.TotalPoints + RewardTracker.Instance.DistanceRan);
			for (int i = 1; i < _friendsController.Length; i++){
				FriendInfo previous = SocialManager.Instance.FacebookConnectionManager.GetPreviousFriendAtScore(lastScore);
				if (previous != null && !previous.IsPlayer){
					_friendsController[i].Setup(previous);
					lastScore = previous.Score;
				}else{
					_friendsController[i].gameObject.SetActive(false);	
				}
			}
		}else{
			foreach(FriendControllerPointAnimation controller in _friendsController){
				controller.gameObject.SetActive(false);
			}
		}

		// The pools must exist before SpawnFirstSetOfMilestones acquires markers from them at the
		// end of Start. Plain markers and reward milestones share the marker spawner.
		ZombieHeadUISpawner.Instance.AllocateZombieHeadsUI(_zombieHeadUIModel);
		RoadMarkerUISpawner.Instance.AllocateRoadMarkerUI(_roadMarkerUIModel);
		RoadMarkerUISpawner.Instance.AllocateRoadMarkerUI(_roadMilestoneUIModel);
		CoinUISpawner.Instance.AllocateCoinUI(_coinUIModel);
		_totalPoints.text = RewardTracker.Instance.TotalPoints.ToString("#,##0");
		_amountRan = RewardTracker.Instance.DistanceRan; 
		_totalZombieKilled = RewardTracker.Instance.AmountOfZombiesKilled;
		_totalCoinGained = RewardTracker.Instance.AmountOfCoinGained;
		_playerLastRecord = RewardTracker.Instance.RecordPointsBeforeThisRun;
		_roadController.AnimateRoad = true;
		_playerCoinsGatheredLabel.text = _totalCoinGained.ToString("#,##0");
		_liberationList = new ArrayList();
		StartCoroutine(_roadController.SetUpRoad(_amountRan , _timeToRollAllRoad, _background.transform));
		// Update waits for this callback before spawning or counting.
		CameraTransitionController.Instance().RegisterTransitionEndedDelegate(ScreenTransitionEnded);
		SpawnFirstSetOfMilestones();
		SuggestedItemManager.Instance.NotifyTrigger("RateUs");
	}

	/// <summary>
	/// Doubles the RGB of sprite and label and forces alpha to 1. DisableButtonBrag halves them, so
	/// the colour returns to the original only when the two calls alternate. For example, grey 0.4
	/// goes to 0.2 and back to 0.4.
	/// </summary>
	void EnableButtonBrag(){
		Color c = new Color(_bragSprite.color.r*2, _bragSprite.color.g*2, _bragSprite.color.b*2, 1);
		_bragSprite.color = c;
		c = new Color(_bragLabel.color.r*2, _bragLabel.color.g*2, _bragLabel.color.b*2, 1);
		_bragLabel.color = c;
		_bragCol.enabled = true;
	}

	void DisableButtonBrag(){
		Color c = new Color(_bragSprite.color.r/2, _bragSprite.color.g/2, _bragSprite.color.b/2, 1);
		_bragSprite.color = c;
		c = new Color(_bragLabel.color.r/2, _bragLabel.color.g/2, _bragLabel.color.b/2, 1);
		_bragLabel.color = c;
		_bragCol.enabled = false;
	}

	/// <summary>
	/// Disables the button first. When offline, it re-enables the button and shows a popup. When
	/// login or permissions are missing, it queues itself on the Facebook manager before switching
	/// state, and the button stays disabled.
	/// </summary>
	public void ButtonBragPressed(){
		DisableButtonBrag();
		if (Application.internetReachability == NetworkReachability.NotReachable){
			EnableButtonBrag();
			PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"), this.gameObject);
		}	else if (!SocialManager.Instance.FacebookConnectionManager.IsFacebookAvaliable()){
			SocialManager.Instance.FacebookConnectionManager.AddActionToQueue(ButtonBragPressed);
			SocialManager.Instance.FacebookConnectionManager.ChangeState(FacebookConnectionManager.FacebookState.LogIn);
		}
		else if (!SocialManager.Instance.FacebookConnectionManager.HasAllPermissions()){
			SocialManager.Instance.FacebookConnectionManager.AddActionToQueue(ButtonBragPressed);
			SocialManager.Instance.FacebookConnectionManager.ChangeState(FacebookConnectionManager.FacebookState.GettingPermission);
		}	
		else{
			SocialManager.Instance.FacebookConnectionManager.ProcessBrag();
		}
	}

	void SetupConnectPanel(){
		if (!SocialManager.Instance.FacebookConnectionManager.IsFacebookAvaliable()){
			foreach(GameObject go in _connectObjects){
				go.SetActive(true);
			}
		}
	}

	void HideConnectPanel(){
		foreach(GameObject go in _connectObjects){
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Online, it requests login, hides the connect panel and re-enables brag. Offline, it
	/// re-enables brag and shows the no-connection popup.
	/// </summary>
	void ButtonLoginClicked(){
		if (Application.internetReachability != NetworkReachability.NotReachable){
			SocialManager.Instance.FacebookConnectionManager.ChangeState(FacebookConnectionManager.FacebookState.LogIn);
			HideConnectPanel();
			EnableButtonBrag();
		}	else if (Application.internetReachability == NetworkReachability.NotReachable){
			EnableButtonBrag();
			PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"), this.gameObject);
		}
	}

	/// <summary>
	/// A non-null error shows the no-connection popup. Anything else shows the post-success popup.
	/// </summary>
	void PostFinished(string error, object result){
		if (error != null){
			PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("NoConnection"), LocaleManager.GetString("NoConnectionMessage"), LocaleManager.GetString("ok"), this.gameObject);
		}
		else{
			PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("PostSucessTitle"), LocaleManager.GetString("PostSucess"), LocaleManager.GetString("ok"), this.gameObject);
		}
	}

	/// <summary>
	/// Runs by name when a reward coin's flight tween ends. It shows _totalCoinGained, which
	/// already includes the reward, and replays both pop tweens.
	/// </summary>
	public void PopMoneyTween(){
		_playerCoinsGatheredLabel.text = _totalCoinGained.ToString("#,##0");
		_coinTween.Reset();
		_coinTween.Play(true);
		_labelTween.Reset();
		_labelTween.Play(true);
	}
	#endregion
	#region TriggersAndMilestones
	/// <summary>
	/// Until this runs, Update skips all spawning and label updates.
	/// </summary>
	public void ScreenTransitionEnded(){
		_startComputation = true;
	}

	/// <summary>
	/// Takes a marker from the pool, parents it under the root panel at the arrow's height, and
	/// lets the road place it milestoneOffset slots ahead. Its label gets
	/// _nextRoadMilestoneDistance, which then advances by 250. Both kinds of marker take their
	/// scale from the plain marker prefab.
	/// </summary>
	void InstantiateMilestone(int milestoneOffset, bool isReward = false){
		RoadMarkerUIController roadMarkerController = null;
		if (isReward){
			roadMarkerController = RoadMarkerUISpawner.Instance.AcquireRoadMarkerUI(_roadMilestoneUIModel.Prefab);
		}
		else{
			roadMarkerController = RoadMarkerUISpawner.Instance.AcquireRoadMarkerUI(_roadMarkerUIModel.Prefab);
		}
		_liberationList.Add(roadMarkerController.gameObject);
		Vector3 scale = _roadMarkerUIModel.Prefab.transform.localScale;
		roadMarkerController.transform.parent = _rootPanel.transform;
		roadMarkerController.transform.localScale = scale;
		roadMarkerController.transform.localPosition = new Vector3(0, _heroArrow.localPosition.y, 0);
		
		_roadController.PlaceMarker(roadMarkerController.gameObject, milestoneOffset);

		UILabel label = roadMarkerController.gameObject.GetComponentInChildren<UILabel>();
		if (label != null){
			label.text = _nextRoadMilestoneDistance.ToString();
		}
		_roadController.AddElementToMove(roadMarkerController.gameObject);
		_nextRoadMilestoneDistance += 250;
		if (isReward){
			// Reads the reward at the current index, so callers increment
			// _mileStonesRewardsOnScreen only after this call. ReachedArrow then pays it out
			// through CollectMilestoneReward.
			roadMarkerController.gameObject.GetComponent<MilestoneController>().Setup(_rewards[_mileStonesRewardsOnScreen].Distance, _rewards[_mileStonesRewardsOnScreen].Reward, _heroArrow);	
			roadMarkerController.gameObject.GetComponent<MilestoneController>().ReachedArrow += CollectMilestoneReward;
		}
	}
	
	/// <summary>
	/// Adds the reward to the total at once. Then a new coin flies from the milestone's coin to
	/// just below the coin icon in 0.5 s while scaling to the icon's size. The position tween's
	/// finish calls PopMoneyTween, and the scale tween calls DestroyThisCoin on the coin itself.
	/// </summary>
	void CollectMilestoneReward(MilestoneController controller){
		_totalCoinGained += controller.Reward;
		GameObject animationCoin = (GameObject)Instantiate(_coinRewardAnimation);
		animationCoin.transform.parent = controller.gameObject.transform.parent;
		animationCoin.transform.position = controller.Coin.transform.position;
		TweenPosition tweenPos = animationCoin.AddComponent<TweenPosition>();
		tweenPos.from = new Vector3(animationCoin.transform.localPosition.x, animationCoin.transform.localPosition.y, -10); 
		tweenPos.to = new Vector3(_coinTween.gameObject.transform.localPosition.x, _coinTween.gameObject.transform.localPosition.y - _coinTween.gameObject.transform.localScale.y/2, -10);
		tweenPos.duration = 0.5f;
		tweenPos.eventReceiver = this.gameObject;
		tweenPos.callWhenFinished = "PopMoneyTween";
		tweenPos.Reset();
		tweenPos.Play(true);
		TweenScale tweenScale = animationCoin.AddComponent<TweenScale>();
		tweenScale.from = controller.Coin.transform.localScale;
		tweenScale.to = _coinTween.gameObject.transform.localScale;
		tweenScale.duration = 0.5f;
		tweenScale.eventReceiver = animationCoin;
		tweenScale.callWhenFinished = "DestroyThisCoin";
		SoundController.Instance.PlaySFX("MoneySpent");
		tweenScale.Reset();
		tweenScale.Play(true);
	}
	
	/// <summary>
	/// Slot i stands for distance i×250. With 3 slots and rewards at 0 and 500, slots 0 and 2
	/// become reward markers and slot 1 a plain one. Their labels read 0, 250 and 500.
	/// </summary>
	void SpawnFirstSetOfMilestones(){
		for (int i=0; i<_mileStonesOnScreen; i++){
			if (_mileStonesRewardsOnScreen < _rewards.Length && _rewards[_mileStonesRewardsOnScreen].Distance <= i*250){
				InstantiateMilestone(i, true);
				_mileStonesRewardsOnScreen++;
			}
			else{
				InstantiateMilestone(i);
			}
		}
	}
	
	/// <summary>
	/// Runs every frame and places at most one marker. The look-ahead is DistanceRanSimulated plus
	/// 250 per slot. A due reward wins. Otherwise a plain marker is placed when its label fits, so
	/// at 0 rolled with 3 slots, the 750 marker appears on the first frame and the 1000 marker
	/// waits for 250 more.
	/// </summary>
	void SpawnNextMilestone(float currentDistance){
		if ( _mileStonesRewardsOnScreen < _rewards.Length && _rewards[_mileStonesRewardsOnScreen].Distance <= _roadController.DistanceRanSimulated + 250 * _mileStonesOnScreen){
			InstantiateMilestone(_mileStonesOnScreen, true);
			_mileStonesRewardsOnScreen++;
		}
		else if (_nextRoadMilestoneDistance <= _roadController.DistanceRanSimulated + 250 * _mileStonesOnScreen){
			InstantiateMilestone(_mileStonesOnScreen);
		}
	}
	
	/// <summary>
	/// Spawns a head for each recorded death the rolled road has passed, then removes those records
	/// from the tracker, consuming its list. The removal runs in a second loop because removing
	/// inside the foreach would break enumeration.
	/// </summary>
	void CheckZombieDeathAtDistance(float distance){
		ArrayList reached = new ArrayList();
		foreach(GamePositionInfo info in RewardTracker.Instance.ZombieDeathsInfo){
			if (info.Meters <= _roadController.DistanceRanSimulated){
				reached.Add(info);
				ZombieHeadUIController zombieHeadController = ZombieHeadUISpawner.Instance.AcquireZombieHeadUI(_zombieHeadUIModel.Prefab);
				_liberationList.Add(zombieHeadController.gameObject);
				Vector3 scale = _zombieHeadUIModel.Prefab.transform.localScale;
				zombieHeadController.transform.parent = _rootPanel.transform;
				zombieHeadController.transform.localScale = scale;
				zombieHeadController.transform.localPosition = new Vector3(_roadController.RoadPositionX() + _roadController.RoadSize()/2 + _roadController.RoadSize() * info.NormalizedXOfEvent(), _heroArrow.localPosition.y, _heroArrow.localPosition.z);
				_currentZombieKilled++;
				_roadController.AddElementToMove(zombieHeadController.gameObject);
				SoundController.Instance.PlaySFX("ZombieHeadAppear", zombieHeadPitch);
				zombieHeadPitch += 0.05f;
			}
		}
		foreach(GamePositionInfo deathInfo in reached){
			RewardTracker.Instance.ZombieDeathsInfo.Remove(deathInfo);
		}
	}
	
	/// <summary>
	/// Works like the zombie check. Each passed coin record adds an icon, bumps the shown coin
	/// count and is then removed from the tracker.
	/// </summary>
	void CheckCoinAtDistance(float distance){
		ArrayList reached = new ArrayList();
		foreach(GamePositionInfo info in RewardTracker.Instance.CoinCollectionInfo){
			if (info.Meters <= _roadController.DistanceRanSimulated){
				reached.Add(info);
				CoinUIController coinController = CoinUISpawner.Instance.AcquireCoinUI(_coinUIModel.Prefab);
				_liberationList.Add(coinController.gameObject);
				_currentCoinGained++;
				_playerCoinsGatheredLabel.text = _currentCoinGained.ToString("#,##0");
				
				Vector3 scale = _coinUIModel.Prefab.transform.localScale;
				coinController.transform.parent = _rootPanel.transform;
				coinController.transform.localScale = scale;
				coinController.transform.localPosition = new Vector3(_heroArrow.localPosition.x + _roadController.RoadSize() * info.NormalizedXOfEvent() * 0.8f, _heroArrow.localPosition.y);
				
				_roadController.AddElementToMove(coinController.gameObject);
			}
		}
		foreach(GamePositionInfo coinInfo in reached){
			RewardTracker.Instance.CoinCollectionInfo.Remove(coinInfo);
		}
	}
	
	/// <summary>
	/// Loops over a copy so elements can be removed from _liberationList inside the loop. An icon
	/// counts as gone once its y minus its scale drops below minus half the road length; it then
	/// leaves the move list and returns to its pool.
	/// </summary>
	void CheckForIconsOutsideScreen(){
		foreach(GameObject element in _liberationList.ToArray()){
			if (element.transform.localPosition.y - element.transform.localScale.y < -_roadController.RoadLenght()/2){
				_roadController.RemoveElementToMove(element);
				_liberationList.Remove(element);
				element.GetComponent<PoolableObject>().Destroy();
			}
		}
	}
	
	/// <summary>
	/// Fires beatOwnScore only when this run beats the previous record and more than two sessions
	/// have been played. Then every reward within the distance ran is credited to the wallet and to
	/// AmountOfCoinGained. CollectMilestoneReward only changed the on-screen total.
	/// </summary>
	void SkipToScore(){
		if ((int)(RewardTracker.Instance.DistanceRan + RewardTracker.Instance.TotalPoints) > RewardTracker.Instance.RecordPointsBeforeThisRun && PlayerSaveUtil.Instance.NumberOfGameSession > 2){
			Debug.Log ("notifing beat own score");
			SuggestedItemManager.Instance.NotifyTrigger("beatOwnScore");
		}
			
		RewardTracker.Instance.TotalDistanceAndPoints = RewardTracker.Instance.TotalPoints + RewardTracker.Instance.DistanceRan;
		foreach(MilestoneReward reward in _rewards){
			if (reward.Distance <= RewardTracker.Instance.DistanceRan)
			{
				PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency + reward.Reward);
				RewardTracker.Instance.AmountOfCoinGained += reward.Reward;
			}
		}
		ScreenFlowRecorder.Instance.GoToLevel("ScoreScene");
		SoundController.Instance.ResetPitch("ZombieHeadAppear");
	}
	
	// Update is called once per frame
	void Update () {
		// Heads spawn only while the rolled distance is below _amountRan; past it, the road
		// animation stops.
		if (_startComputation){
			SpawnNextMilestone(_roadController.DistanceRanSimulated);
			
			if (_roadController.DistanceRanSimulated < _amountRan){
				CheckZombieDeathAtDistance(_roadController.DistanceRanSimulated);
			}else{
				_roadController.AnimateRoad = false;
			}
			// For example, with a last record of 1,000 and 400 points, this fires once the road
			// passes 600. _playerLastRecord then takes the saved best record, so the sequence
			// fires again only while that value stays below the rolling score.
			if ((int)(_roadController.DistanceRanSimulated + RewardTracker.Instance.TotalPoints) > _playerLastRecord){
				_playerLastRecord = PlayerSaveUtil.Instance.PlayerBestRecord;
				_beatedRecord = true;
				_newRecord.PlaySequence(null, string.Empty);
				Debug.Log ("beated own score!");
			}
			_totalPoints.text = (((int)(RewardTracker.Instance.TotalPoints + _roadController.DistanceRanSimulated))).ToString("#,##0") + " " + LocaleManager.GetString("pts"); 
			_playerWalkedDistanceLabel.text = ((int)_roadController.DistanceRanSimulated).ToString("#,##0") + " " + LocaleManager.GetString("distanceUnit");
			CheckForIconsOutsideScreen();
		}
	}
	#endregion
	/// <summary>
	/// Detaches the handler added in Start, so the manager stops calling into this destroyed
	/// screen.
	/// </summary>
	void OnDestroy(){
		SocialManager.Instance.FacebookConnectionManager.FriendsRetrivedError -= EnableButtonBrag;
	}
}
