using UnityEngine;

/// <summary>
/// Main game manager, the Main scene's owner (the endless run's twin of GameGoldDiggerManager).
///
/// States:
///
///  - StateStart, tap to start: the menu is shown until StartGame
///  - StatePlay, the run: distance is fed to the reward tracker
///  - StateGameOver, the hero is dead: after the death cinematic the revive screen is offered
///  - StatePause, pause state (also while the revive screen waits)
///
/// </summary>
public class GameManager : MonoBehaviour
{
	// variables used in the editor
	public LevelSettings _settings;
	float _gameOverCinematicTime = 2f;
	public float GameOverCinematicTime { get { return _gameOverCinematicTime; } }
	public GameObject _heroPrefab;
	public GameObject _projectileSpawnerPrefab;
	public GameObject _effectSpawnerPrefab;
	public GameObject _soundControllerPrefab;
	public GameObject _pauseScreen;
	public GameObject _reviveScreen;
	int _reviveCost = 500;
	float _reviveInvulnerableTime = 3f;
	AdsManager.AdType _secondSponsorType = AdsManager.AdType.AdColony;

	HeroController _hero;
	public HeroController Hero { get { return _hero; } }

	static public GameManager Instance { get; private set; }

	#region State Machine

	Fsm<GameManager> _fsm;

	public class GameState : Fsm<GameManager>.StateBase {
	}

	GameStateStart _stateStart;
	GameStatePlay _statePlay;
	GameStateGameOver _stateGameOver;
	GameStatePause _statePause;

	void InitStateMachine()
	{
		_stateStart = new GameStateStart();
		_statePlay = new GameStatePlay();
		_stateGameOver = new GameStateGameOver();
		_statePause = new GameStatePause();

		_fsm = new Fsm<GameManager>(this, new Fsm<GameManager>.StateBase[] {
			_stateStart,
			_statePlay,
			_stateGameOver,
			_statePause }, _stateStart);
	}

	#endregion

	/// <summary>
	/// Instance is set first, so everything loaded here already sees the main game
	/// (GameManagerWrapper.CurrentGame is MainGame).
	/// </summary>
	void Awake()
	{
		Instance = this;

		if (!LocaleManager.Initialized)
		{
			LocaleManager.LoadDatabase();
		}

		// load level and register events
		LevelManager.Instance.Load(_settings);
		EventManager.Instance.Load();
		PowerUpManager.Instance.Load();
		AchievementManager.Instance.Load();
		CameraTransitionController.Instance();

		// load spawners
		Instantiate(_projectileSpawnerPrefab);
		Instantiate(_effectSpawnerPrefab);
		if (SoundController.Instance == null)
		{
			Instantiate(_soundControllerPrefab);
		}

		// load hero; its weapons fill their pools now, as a beam takes its effects on Start
		GameObject goHero = Instantiate(_heroPrefab) as GameObject;
		_hero = goHero.GetComponent<HeroController>();
		_hero.SetupHeroVehicle(_hero.Vehicle, true);
		EffectSpawner.Instance.AllocateEffects(_hero.Vehicle._tagEffectVehicleExplosion, 1);

		// load interfaces
		GameUIManager.Instance.Load();
		HeroTransformation transformation = _hero.GetComponent<HeroTransformation>();
		transformation.AddEventSetupTransformation(GameUIManager.Instance.SetupTransformationBar);
		transformation.AddEventUpdateTransformation(GameUIManager.Instance.UpdateTransformationBar);

		InitStateMachine();
	}

	/// <summary>
	/// The tap to start state is entered here, so the menu sees it from its first frame. The
	/// game-service sign-in starts with the first Main (SocialManager runs it once).
	/// </summary>
	void Start()
	{
		SocialManager.Instance.InitAllSocialNetwords();
		// Time scale is global and a pause left in another scene would freeze this one.
		Time.timeScale = 1.0f;
		InputManager.Instance.EventInputDown += _hero.InputDown;
		InputManager.Instance.EventInputUp += _hero.InputUp;
		InputManager.Instance.EventInputHold += _hero.InputHold;

		ComboBarHandler combo = GameUIManager.Instance.HUDPanel.ComboBarHandler;
		combo.ComboLevelIncreased += ComboLevelIncreased;
		combo.ComboBarBecameInactive += ComboBarBecameInactive;

		_fsm.ChangeState();
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	void Update()
	{
		_fsm.Update();
	}

	public bool IsOnTapToStart()
	{
		return _fsm.CurrentState == _stateStart;
	}

	public bool IsGameRunning()
	{
		return _fsm.CurrentState == _statePlay;
	}

	/// <summary>
	/// Leaves the tap to start screen and begins the run; later calls do nothing. The friend to
	/// beat is asked for last, as it needs the social manager.
	/// </summary>
	public void StartGame()
	{
		if (!IsOnTapToStart())
		{
			return;
		}
		GameUIManager.Instance.MainScreen.gameObject.SetActive(false);

		RewardTracker.Instance.Reset();
		RewardTracker.Instance.RegisterStartTime();
		RewardTracker.Instance.CurrentComboMultiplier = 1;
		MissionTracker.Instance.StartTracking();
		PowerUpManager.Instance.Reset();
		PlayerSaveUtil.Instance.NumberOfGameSession++;
		GameUIManager.Instance.GameStarted();
		GameUIManager.Instance.HUDPanel.PowerUpPanel.GameStarted();
		StartCoroutine(GameUIManager.Instance.HUDPanel.Tutorial.GameStarted());
		AdsManager.Instance.MediaBrixAdManager.StartMediaBrixViews();

		// The start close-up plays first and chains into the game entry.
		EventManager.Instance.PlayStartEvent();
		StartPlaying();

		GameUIManager.Instance.HUDPanel.InGameFacebookManager.GetNextFriendToBeat();
	}

	/// <summary>
	/// The vehicle is set up before the hero starts. BGMMenu is stopped before the in-game track
	/// starts.
	/// </summary>
	public void StartPlaying()
	{
		_hero.SetupHeroVehicle(_hero.Vehicle, false);
		_hero.StartPlaying();

		SoundController.Instance.StopBGM("BGMMenu");
		if (_hero.Character.startSound != string.Empty)
			SoundController.Instance.PlaySFX(_hero.Character.startSound);
		SoundController.Instance.PlayBGM("BGMIngame");

		_fsm.SetNextState(_statePlay);
		_fsm.ChangeState();
	}

	/// <summary>
	/// Pauses and shows the pause screen, whose resume button calls ResumeGame. Only a running
	/// game pauses.
	/// </summary>
	public void PauseGame()
	{
		if (!IsGameRunning())
		{
			return;
		}
		TutorialPauseGame();

		// Handlers are added on every pause and removed in PauseDismissed.
		_pauseScreen.SetActive(true);
		PauseScreenHandler pauseHandler = _pauseScreen.GetComponent<PauseScreenHandler>();
		pauseHandler.DismissPauseScreen += PauseDismissed;
		pauseHandler.ResumeGame += ResumeGame;
		pauseHandler.BringInPause();
	}

	/// <summary>
	/// Pauses without the pause screen, while a tutorial popup is shown.
	/// </summary>
	public void TutorialPauseGame()
	{
		SetPause(true);

		_fsm.SetNextState(_statePause);
		_fsm.ChangeState();
	}

	public void ResumeGame()
	{
		SetPause(false);

		_fsm.SetNextState(_statePlay);
		_fsm.ChangeState();
	}

	public void PauseDismissed()
	{
		PauseScreenHandler pauseHandler = _pauseScreen.GetComponent<PauseScreenHandler>();
		pauseHandler.DismissPauseScreen -= PauseDismissed;
		pauseHandler.ResumeGame -= ResumeGame;
		_pauseScreen.SetActive(false);
	}

	void SetPause(bool pause)
	{
		Time.timeScale = pause ? 0.0f : 1.0f;
		LevelManager.Instance.SetPause(pause);
		_hero.SetPause(pause);
		if (pause)
			GameUIManager.Instance.HUDPanel.PauseAllAnims();
		else
			GameUIManager.Instance.HUDPanel.ResumeAllAnims();
	}

	/// <summary>
	/// Per frame of the run: the distance the road moved, and the hero's death.
	/// </summary>
	public void UpdateRun()
	{
		RewardTracker.Instance.UpdateDistance(SceneBlockManager.Instance.Distance);

		if (_hero.Dead)
		{
			_fsm.SetNextState(_stateGameOver);
		}
	}

	/// <summary>
	/// Called when the death cinematic is over: the revive screen counts down, the run waiting.
	/// </summary>
	public void OfferRevive()
	{
		_fsm.SetNextState(_statePause);
		_fsm.ChangeState();

		_reviveScreen.SetActive(true);
		ReviveScreenHandler revive = _reviveScreen.GetComponent<ReviveScreenHandler>();
		revive.RevivePressed = RevivePressed;
		revive.SponsorReviveFinished = SponsorReviveFinished;
		revive.DismissReviveScreen = ReviveDismissed;
		revive.ResetReviveScreen();
		revive.SetReviveCost(_reviveCost);
		revive.SecondSponsorType = _secondSponsorType;
		revive.BringInRevive(!revive.SponsorUsedOnThisGameSession);
	}

	/// <summary>
	/// A revive boost pays first, then coins: the wallet and this run's coins, as the revive screen
	/// counts them (the wallet may stay below zero until GameOver books the run's coins); with too
	/// few coins the upsell is offered while the countdown waits. Once revived, further presses pay
	/// nothing.
	/// </summary>
	void RevivePressed()
	{
		if (!_hero.Dead)
		{
			return;
		}

		PlayerWallet wallet = PlayerSaveUtil.Instance.Wallet;
		if (wallet.GetBoostQuantity(BoostWalletInfo.BoostType.Revive) > 0)
		{
			wallet.ConsumeBoost(BoostWalletInfo.BoostType.Revive, 1);
		}
		else if (wallet.PlayerCurrency + RewardTracker.Instance.AmountOfCoinGained >= _reviveCost)
		{
			wallet.SetCurrency(wallet.PlayerCurrency - _reviveCost);
		}
		else
		{
			_reviveScreen.GetComponent<ReviveScreenHandler>().UpsellStarted();
			IAPManager.Instance.AskForUpsell(_reviveCost);
			return;
		}
		PlayerSaveUtil.Instance.Save();
		Revive();
	}

	/// <summary>
	/// A watched sponsor video revives for free, once per game session.
	/// </summary>
	void SponsorReviveFinished()
	{
		if (_hero.Dead)
		{
			_reviveScreen.GetComponent<ReviveScreenHandler>().SponsorUsedOnThisGameSession = true;
			Revive();
		}
	}

	/// <summary>
	/// The hero rides on from where it died, invulnerable for a moment, after the revive event.
	/// </summary>
	void Revive()
	{
		_reviveScreen.SetActive(false);
		_hero.StartPlaying();
		_hero.SetInvulnerable(_reviveInvulnerableTime);
		EventManager.Instance.PlayReviveEvent();

		_fsm.SetNextState(_statePlay);
		_fsm.ChangeState();
	}

	/// <summary>
	/// Giving up or the countdown running out ends the run.
	/// </summary>
	void ReviveDismissed()
	{
		_reviveScreen.SetActive(false);
		FinishSession();
	}

	/// <summary>
	/// Ends the run and goes on to the missions screen.
	/// </summary>
	public void FinishSession()
	{
		GameOver();
		ScreenFlowRecorder.Instance.GoToLevel("CompleteMissionsScene");
	}

	/// <summary>
	/// Ends the run from the pause screen, which then goes back to Main itself.
	/// </summary>
	public void QuitGame()
	{
		Time.timeScale = 1.0f;
		GameOver();
	}

	/// <summary>
	/// Books the run: missions' XP, the coins into the wallet, the best record; then saves and
	/// unloads the level, a cut-in still playing cancelled.
	/// </summary>
	public void GameOver()
	{
		RewardTracker tracker = RewardTracker.Instance;
		PlayerSaveUtil save = PlayerSaveUtil.Instance;

		MissionTracker.Instance.CheckForNoneObjectives();
		tracker.RegisterEndTime();

		tracker.XpBeforeMissions = save.PlayerXp;
		foreach (MissionInfo mission in tracker.MissisonsCompletedThisRun)
		{
			save.PlayerXp += mission.Xp;
		}
		MissionTracker.Instance.ProcessCompletedMissionsOnRun();

		save.Wallet.SetCurrency(save.Wallet.PlayerCurrency + tracker.AmountOfCoinGained);

		tracker.RecordPointsBeforeThisRun = save.PlayerBestRecord;
		// Rounded as the score screen's "#,##0" shows the run's points and distance.
		int record = (int)System.Math.Round(tracker.TotalPoints + tracker.DistanceRan, System.MidpointRounding.AwayFromZero);
		tracker.NewRecord = record > save.PlayerBestRecord;
		if (tracker.NewRecord)
		{
			save.PlayerBestRecord = record;
		}
		save.Save();

		_fsm.SetNextState(_statePause);
		_fsm.ChangeState();
		EventManager.Instance.CancelAllEvents();
		LevelManager.Instance.Unload();
	}

	/// <summary>
	/// A full combo bar raises the points multiplier; the bar stops filling at PlayerMaxCombo.
	/// </summary>
	void ComboLevelIncreased()
	{
		RewardTracker tracker = RewardTracker.Instance;
		tracker.CurrentComboMultiplier++;
		GameUIManager.Instance.HUDPanel.ComboBarHandler.ChangeComboLabelLevel(tracker.CurrentComboMultiplier);
		GameUIManager.Instance.HUDPanel.PlayMultiplierUp(tracker.CurrentComboMultiplier);
	}

	void ComboBarBecameInactive()
	{
		RewardTracker.Instance.CurrentComboMultiplier = 1;
	}
}

public class GameStateStart : GameManager.GameState
{
	/// <summary>
	/// A restart or a play from the heroes screen skips the tap, on the first frame, once every
	/// loaded object has started; only that one load of Main.
	/// </summary>
	public override void Update()
	{
		if (ScreenFlowRecorder.Instance.StartGameAutomaticly)
		{
			ScreenFlowRecorder.Instance.StartGameAutomaticly = false;
			_owner.StartGame();
		}
		else
		{
			// The menu's music plays while the game waits for the tap; StartGame stops it.
			SoundController.Instance.PlayBGM("BGMMenu");
		}
	}
}

public class GameStatePlay : GameManager.GameState
{
	public override void Update()
	{
		_owner.UpdateRun();
	}
}

public class GameStateGameOver : GameManager.GameState
{
	private float _timer;

	/// <summary>
	/// The world stops where the hero died, its vehicle exploding, while the death event plays.
	/// </summary>
	public override void OnEnterState()
	{
		_timer = 0;
		SceneBlockManager.Instance.SetHalt(true);
		_owner.Hero.CurrentVehicle.PlayVehicleExplosionEffect();
	}

	public override void Update()
	{
		_timer += Time.deltaTime;
		if (_timer >= _owner.GameOverCinematicTime)
		{
			_owner.OfferRevive();
		}
	}
}

public class GameStatePause : GameManager.GameState
{
}
