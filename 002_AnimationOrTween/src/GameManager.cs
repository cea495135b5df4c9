using UnityEngine;

/// <summary>
/// Main game manager, the Main scene's owner (the endless run's twin of GameGoldDiggerManager).
/// Awake loads the level systems, spawners, hero and in-game UI; the scene then waits on the tap
/// to start screen until StartGame begins the run. Pauses freeze time, level and hero.
/// </summary>
public class GameManager : MonoBehaviour
{
	// variables used in the editor
	public LevelSettings _settings;
	public GameObject _heroPrefab;
	public GameObject _projectileSpawnerPrefab;
	public GameObject _effectSpawnerPrefab;
	public GameObject _soundControllerPrefab;
	public GameObject _pauseScreen;

	HeroController _hero;
	public HeroController Hero { get { return _hero; } }

	bool _onTapToStart = true;
	bool _running;
	bool _paused;

	static public GameManager Instance { get; private set; }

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
		CameraTransitionController.Instance();

		// load spawners
		Instantiate(_projectileSpawnerPrefab);
		Instantiate(_effectSpawnerPrefab);
		if (SoundController.Instance == null)
		{
			Instantiate(_soundControllerPrefab);
		}

		// load hero
		GameObject goHero = Instantiate(_heroPrefab) as GameObject;
		_hero = goHero.GetComponent<HeroController>();

		// load interfaces
		GameUIManager.Instance.Load();
	}

	void Start()
	{
		// Time scale is global and a pause left in another scene would freeze this one.
		Time.timeScale = 1.0f;
		InputManager.Instance.EventInputDown += _hero.InputDown;
		InputManager.Instance.EventInputUp += _hero.InputUp;
		InputManager.Instance.EventInputHold += _hero.InputHold;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public bool IsOnTapToStart()
	{
		return _onTapToStart;
	}

	public bool IsGameRunning()
	{
		return _running && !_paused;
	}

	/// <summary>
	/// Leaves the tap to start screen and begins the run; later calls do nothing.
	/// </summary>
	public void StartGame()
	{
		if (!_onTapToStart)
		{
			return;
		}
		_onTapToStart = false;
		_running = true;

		_hero.SetupHeroVehicle(_hero.Vehicle, true);
		_hero.StartPlaying();
		GameUIManager.Instance.GameStarted();

		EventManager.Instance.PlayStartEvent();
		SoundController.Instance.StopBGM("BGMMenu");
		SoundController.Instance.PlayBGM("BGMIngame");
	}

	/// <summary>
	/// Pauses and shows the pause screen, whose resume button calls ResumeGame.
	/// </summary>
	public void PauseGame()
	{
		SetPause(true);

		PauseScreenHandler pauseHandler = _pauseScreen ? _pauseScreen.GetComponent<PauseScreenHandler>() : null;
		if (pauseHandler != null)
		{
			_pauseScreen.SetActive(true);
			pauseHandler.DismissPauseScreen += PauseDismissed;
			pauseHandler.ResumeGame += ResumeGame;
			pauseHandler.BringInPause();
		}
	}

	/// <summary>
	/// Pauses without the pause screen, while a tutorial popup is shown.
	/// </summary>
	public void TutorialPauseGame()
	{
		SetPause(true);
	}

	public void ResumeGame()
	{
		SetPause(false);
	}

	public void PauseDismissed()
	{
		PauseScreenHandler pauseHandler = _pauseScreen.GetComponent<PauseScreenHandler>();
		pauseHandler.DismissPauseScreen -= PauseDismissed;
		pauseHandler.ResumeGame -= ResumeGame;
		_pauseScreen.SetActive(false);
	}

	/// <summary>
	/// Ends the run for leaving the scene: time runs again and the level is unloaded.
	/// </summary>
	public void QuitGame()
	{
		_running = false;
		_paused = false;
		Time.timeScale = 1.0f;
		LevelManager.Instance.Unload();
	}

	void SetPause(bool pause)
	{
		_paused = pause;
		Time.timeScale = pause ? 0.0f : 1.0f;
		LevelManager.Instance.SetPause(pause);
		_hero.SetPause(pause);
	}
}
