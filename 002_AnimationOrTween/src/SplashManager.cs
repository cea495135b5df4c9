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
        // The bar gains 0.1 each frame during the first second, so its speed depends on frame
        // rate; after one second of accumulated time the main scene is loaded.
        _totalTime += Time.deltaTime;
        if (_totalTime < 1)
        {
            _loadingFill.fillAmount += 0.1f;
        }
        else
        {
            StartGame();
            // Resetting the timer restarts the one-second cycle if this object is still running
            // after the load request.
            _totalTime = 0;
        }
    }

    public void StartGame()
    {
        Application.LoadLevel("Main");
    }    
}
