/*
 * Sets up the level, event, power-up, ad, sound and session-tracking services in Awake, spawns the
 * hero, hooks hero input in Start, then advances a state machine each unpaused frame through
 * start, play, pause, game-over cinematic and victory states. Public methods called from states
 * and UI each pick the next state and then call ChangeState, always in that order. The ad events
 * drive a one-time revive: a rewarded ad restarts play with the restart time, while a finished ad
 * without a reward shows the results. Since the state machine is only built in Start, anything
 * that reaches _fsm before Start must check it for null.
 */
using UnityEngine;

/// <summary>
/// Gold digger game manager.
/// 
/// States:
/// 
///  - StateStart, start of the session
///  - StatePlay, normal game session state
///  - StateGameOver, when time is up or player is dead
///  - StateVictory, when the gold digger is dead
///  - StatePause, pause state
/// 
/// </summary>
public class GameGoldDiggerManager : MonoBehaviour { 

   // variables used in the editor
   public LevelSettings _settings;
   public float _matchTotalTime = 60;
   /// <summary>
   /// Handed to the session tracker by Restart, so a revived session runs on this time instead of
   /// _matchTotalTime.
   /// </summary>
   public float _matchRestartTime = 20;
   public float MatchTotalTime { get { return _matchTotalTime; } }

   public float _victoryGameOverTime = 2;
   public float VictoryGameOverTime { get { return _victoryGameOverTime; } }
   public float _timeOutGameOverScreen = 5;
   public float TimeOutGameOverScreen { get { return _timeOutGameOverScreen; } }
   public float _gameOverCinematicTime = 1.2f;
   public float GameOverCinematicTime { get { return _gameOverCinematicTime; } }

   public GameObject _heroPrefab;
   public GameObject _projectileSpawnerPrefab;
   public GameObject _effectSpawnerPrefab;
   public GameObject _soundControllerPrefab;
   public GameObject _gameGoldDiggerSessionTrackerPrefab;
   public GameObject _pauseScreen;
   public GamegoldDiggerResultScreenManager _resultScreen;

   HeroController _hero;
   public HeroController Hero { get { return _hero; } set { _hero = value; } }

   int _coins;

	bool _pause;
	public bool Pause { get { return _pause; } set { _pause = value; } }

	/// <summary>
	/// Assigned only at the end of Awake, so objects created earlier in Awake see the previous
	/// value.
	/// </summary>
	static public GameGoldDiggerManager Instance { get; private set; }

	#region State Machine

	/// <summary>
	/// Null until Start runs InitStateMachine.
	/// </summary>
	Fsm<GameGoldDiggerManager> _fsm;
	
	#region State internal class
	public class GameState : Fsm<GameGoldDiggerManager>.StateBase {
		public override void Init (GameGoldDiggerManager owner, Fsm<GameGoldDiggerManager> fsm) {
			base.Init (owner, fsm);
		}
	};
	#endregion
	
	GameGoldDiggerStatePlay 		_statePlay;
	GameGoldDiggerStateStart 		_stateStart;
	GameGoldDiggerStateGameOver 	_stateGameOverCinematic;
   GameGoldDiggerStateVictory    _stateVictory;
   GameGoldDiggerStatePause 		_statePause;



   /// <summary>
   /// Set after a sponsor-ad revive. It blocks any further revive in TryRevive and stops
   /// SponsorReviveAdCanceled from showing results. Nothing in this class sets it back to false.
   /// </summary>
   private bool _adRevived = false;
   private bool _killedGoldDigger = false;
   private bool revived;

	
	void InitStateMachine() {

		_statePlay 						= new GameGoldDiggerStatePlay();
		_stateStart 					= new GameGoldDiggerStateStart();
		_stateGameOverCinematic 	= new GameGoldDiggerStateGameOver();
      _stateVictory           = new GameGoldDiggerStateVictory();
      _statePause 					= new GameGoldDiggerStatePause();
      
      // _stateStart is both listed and passed as the initial state, and Reset puts the machine
      // into it.
      _fsm = new Fsm<GameGoldDiggerManager>( this, new Fsm<GameGoldDiggerManager>.StateBase[]{ 
         _stateStart, 
         _statePlay, 
         _stateGameOverCinematic, 
         _stateVictory, 
         _statePause }, _stateStart);
      _fsm.Reset();
	}

	#endregion

	void Awake () {
		
		// load level and register events
		LevelManager.Instance.Load(_settings);
		EventManager.Instance.Load();
		PowerUpManager.Instance.Load();
		CameraTransitionController.Instance();
		AchievementManager.Instance.Load();

      // load spawners
      Instantiate( _projectileSpawnerPrefab );
      Instantiate( _effectSpawnerPrefab );

      // A tracker that already exists is reused without a new SetupTracker call, so only a newly
      // created tracker gets _matchTotalTime here.
      if(GameGoldDiggerSessionTracker.Instance == null)
      {
         Instantiate( _gameGoldDiggerSessionTrackerPrefab );
         GameGoldDiggerSessionTracker.Instance.SetupTracker(_matchTotalTime);
      }

      if(SoundController.Instance == null)
      {
         Instantiate( _soundControllerPrefab );
      }
      
		// load hero
		GameObject goHero = Instantiate(_heroPrefab) as GameObject;
		_hero = goHero.GetComponent<HeroController>();

		// load intefaces
		GameGoldDiggerUIManager.Instance.Load();

		// set instance reference
      Instance = this;

	}
	// Use this for initialization
	void Start () {


      // enable touch
		Time.timeScale = 1.0f;
		// These subscriptions stay in place until the public Destroy method removes them.
		// OnDestroy does not remove them.
		InputManager.Instance.EventInputDown += _hero.InputDown;        
		InputManager.Instance.EventInputUp += _hero.InputUp;
		InputManager.Instance.EventInputHold += _hero.InputHold;

		// load state machine
		InitStateMachine();

      AdsManager.Instance.MediaBrixAdManager.StartMediaBrixRewards();
      AdsManager.Instance.MediaBrixAdManager.StartMediaBrixViews();

      // If RewardChanged fires before AdFinished, _adRevived is already true and the handler for
      // AdFinished does nothing. If AdFinished fires alone, the results are shown.
      AdsManager.Instance.MediaBrixAdManager.RewardChanged += SponsorReviveAdFinished;
      AdsManager.Instance.MediaBrixAdManager.AdFinished += SponsorReviveAdCanceled;

      

	}

   /// <summary>
   /// Restart runs before _adRevived is set. The result screen is brought in and then deactivated,
   /// so it is hidden when play resumes.
   /// </summary>
   public void SponsorReviveAdFinished()
   {
      Time.timeScale = 1.0f;

      Restart();
      _adRevived = true;
      _resultScreen.BringInResult();
      _resultScreen.gameObject.SetActive( false);
   }

   public void SponsorReviveAdCanceled()
   {
      if(!_adRevived)
      {
         Debug.Log("[DEBUG]:GameGoldDiggerManager::SponsorReviveAdCanceled - showing result");
         _resultScreen.gameObject.SetActive( true);
         _resultScreen.BringInResult();



      }
   }

   /// <summary>
   /// Removes only the ad handlers added in Start.
   /// </summary>
   private void OnDestroy()
   {
      AdsManager.Instance.MediaBrixAdManager.RewardChanged -= SponsorReviveAdFinished;
      AdsManager.Instance.MediaBrixAdManager.AdFinished -= SponsorReviveAdCanceled;
   }

	// Unregister hero input
	public void Destroy() {
		InputManager.Instance.EventInputDown -= _hero.InputDown;
		InputManager.Instance.EventInputUp -= _hero.InputUp;
		InputManager.Instance.EventInputHold -= _hero.InputHold;
	}

	// Update is called once per frame
	void Update () {

      // Uses the flag set through the Pause property, which Restart clears. PauseGame leaves it
      // untouched and stops the game through timeScale and the pause state.
      if (_pause)
      {
         return;
      }

      _fsm.Update();

	}


	/// <summary>
	/// Unlike Restart, this sets up the hero's vehicle and calls the hero's StartPlaying before
	/// switching to the play state.
	/// </summary>
	public void StartPlaying(){
		_hero.SetupHeroVehicle(_hero.Vehicle, true);
      _hero.StartPlaying();

      EventManager.Instance.PlayGameEntryEvent();
      SoundController.Instance.StopBGM("BGMMenu");
      if (_hero.Character.startSound != string.Empty)
         SoundController.Instance.PlaySFX(_hero.Character.startSound);
      SoundController.Instance.PlayBGM("BGMIngame");

      // start state machine
      _fsm.SetNextState(_statePlay);
      _fsm.ChangeState();
	}

    /// <summary>
    /// Reuses the current hero without new vehicle setup and resets the tracker to
    /// _matchRestartTime, for example 20 seconds instead of 60.
    /// </summary>
    public void Restart(){

      GameGoldDiggerSessionTracker.Instance.SetupTracker(_matchRestartTime);
      EventManager.Instance.PlayGameEntryEvent();
		_pause = false;
		SoundController.Instance.StopBGM("BGMMenu");
      if (_hero.Character.startSound != string.Empty)
			SoundController.Instance.PlaySFX(_hero.Character.startSound);
      SoundController.Instance.PlayBGM("BGMIngame");

		// start state machine
      _fsm.SetNextState(_statePlay);
      _fsm.ChangeState();
	}
   public void CloseGame()
   {
      
      Application.Quit();
   }

	/// <summary>
	/// Adds handlers for the pause screen that PauseDismissed later removes. Each pause therefore
	/// has to be paired with a dismissal.
	/// </summary>
	public void PauseGame(){

		// change time scale
		Time.timeScale = 0.0f;
		SceneBlockManager.Instance.SetPause(true);
		LevelManager.Instance.SetPause(true);
		_hero.SetPause(true);

		// show pause
      _pauseScreen.SetActive(true);
      PauseScreenHandler pauseHandler = _pauseScreen.GetComponent<PauseScreenHandler>();
      pauseHandler.DismissPauseScreen += PauseDismissed;
      pauseHandler.ResumeGame += ResumeGame;
		_pauseScreen.GetComponent<PauseScreenHandler>().BringInPause();

		// set state
		_fsm.SetNextState(_statePause);
		_fsm.ChangeState();
	}

	public bool IsGameRunning() {
		return _fsm.CurrentState == _statePlay;
	}
   /// <summary>
   /// Pauses automatically only while in the play state. The null check covers a pause event that
   /// arrives before Start has built _fsm.
   /// </summary>
   private void OnApplicationPause(bool pauseStatus)
   {
      if (_fsm != null && _fsm.CurrentState == _statePlay && pauseStatus)
      {       
         PauseGame();
      }
   }
   void OnEnable() {
   }

   /// <summary>
   /// Only removes the handlers and hides the screen. Time scale and game state are restored by
   /// ResumeGame.
   /// </summary>
   public void PauseDismissed()
   {
      PauseScreenHandler pauseHandler = _pauseScreen.GetComponent<PauseScreenHandler>();
      pauseHandler.DismissPauseScreen -= PauseDismissed;
      pauseHandler.ResumeGame -= ResumeGame;     
      _pauseScreen.SetActive(false);     
   }
	/// <summary>
	/// Resumes the game.
	/// </summary>
	public void ResumeGame() {
      // set state
      
      Time.timeScale = 1.0f;
		// Undoes each pause call made in PauseGame, then returns the machine to the play state.
		SceneBlockManager.Instance.SetPause(false);
		LevelManager.Instance.SetPause(false);
		_hero.SetPause(false);

		// set game play state
		_fsm.SetNextState(_statePlay);
		_fsm.ChangeState();

      PopupController.Instance().DismissPopUp();
	}

	public void FinishSession(){
		// set next state
        _fsm.SetNextState(_stateGameOverCinematic);
        _fsm.ChangeState();
	}

    /// <summary>
    /// Returns true only when a view ad is actually shown. If a revive already happened, or no ad
    /// is available, it returns false. If the gold digger was killed, it queues a reward ad in the
    /// screen-flow recorder and also returns false.
    /// </summary>
    public bool TryRevive(){

        if (!_adRevived)
        {
           //if the cause of death is the GoldDigger, do not show ad, put them in the recorder
           if(_killedGoldDigger)
           {
               ScreenFlowRecorder.Instance.PlaceMediabrixAdsInLoading(MediaBrixAdManager.MediaBrixAdType.Reward);
           }else if (AdsManager.Instance.MediaBrixAdManager.ViewAvaliable)
            {
                AdsManager.Instance.MediaBrixAdManager.ShowViewAd();
                return true;
            }
            
        }

        return false;

    }
	/// <summary>
	/// Called when game is over.
	/// </summary>
	public void GameOver() {

      // Unloads the level before the prize is added to the wallet.
      LevelManager.Instance.Unload();

      SavePlayerStats();
	}

   /// <summary>
   /// Each call adds the whole prize to the wallet again, and both GameOver and ShowResults call
   /// it. The prize is the one the result screen computed last.
   /// </summary>
   public void SavePlayerStats()
   {
      PlayerSaveUtil.Instance.Wallet.SetCurrency( PlayerSaveUtil.Instance.Wallet.PlayerCurrency + GameGoldDiggerSessionTracker.Instance.CoinTotalPrize);
   }

   public void ShowResults()
   {


      // Freezes the game. Timescale goes back to 1 only in Start, ResumeGame or
      // SponsorReviveAdFinished.
      Time.timeScale = 0.0f;
      AnaliticsManager.Instance.RegisterEndGoldDiggerGameEvent();
      _resultScreen.gameObject.SetActive(true);
      Debug.Log("[DEBUG]:GameGoldDiggerManager::ShowResults - showing result");
      // The result screen computes the prize, so it is banked after.
      _resultScreen.BringInResult();
      SavePlayerStats();
   }

   public void TimeIsUp()
   {
      _fsm.SetNextState(_stateGameOverCinematic);
      _fsm.ChangeState();
   }

   /// <summary>
   /// Stops the tracker before entering victory. _killedGoldDigger is set only after ChangeState,
   /// so it is still false while that state change runs. Afterwards it makes TryRevive queue the
   /// reward ad instead of showing one.
   /// </summary>
   public void GoldDiggerDead()
   {
      GameGoldDiggerSessionTracker.Instance.Running = false;
      _fsm.SetNextState(_stateVictory);
      _fsm.ChangeState();
      _killedGoldDigger = true;
   }
}
