using UnityEngine;

/// <summary>
/// Splash scene: starts the ad networks, fills a loading bar, then loads the main scene.
/// </summary>
public class SplashManager : MonoBehaviour
{
    public GameObject _uiSplashManagerInstance;
    UISplashManager _uiSplashManager;
	// Use this for initialization
	void Awake () {
        if (!LocaleManager.Initialized)
        {
            LocaleManager.LoadDatabase();
        }
        _uiSplashManager = _uiSplashManagerInstance.GetComponent<UISplashManager>();
	}

    private void Start()
    {
        if (_uiSplashManager != null)
        {
        }
        // Runs once, before the first Update, so networks start before the main scene is
        // requested.
        AdsManager.Instance.InitAllNetworks();
    }

    public void Destroy () {
	}

    private float _totalTime;
    public float _splashDelay = 2f;

    public UIFilledSprite _loadingFill;

    void Update()
    {
        // The bar gains 0.1 each frame during the splash delay, so its speed depends on frame
        // rate; once the delay has accumulated the main scene is loaded.
        _totalTime += Time.deltaTime;
        if (_totalTime < _splashDelay)
        {
            _loadingFill.fillAmount += 0.1f;
        }
        else
        {
            StartGame();
            // Resetting the timer restarts the delay cycle if this object is still running
            // after the load request.
            _totalTime = 0;
        }
    }

    public void StartGame()
    {
        Application.LoadLevel("Main");
    }    
}
