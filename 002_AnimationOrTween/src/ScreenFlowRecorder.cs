/*
 * Drives scene changes through a camera transition and can show a MediaBrix ad between leaving one
 * scene and loading the next. GoToLevel records the scene being left, marks a load as in progress
 * and starts the closing transition. TransitionInEnded then either loads the target or, while an
 * ad is pending, shows the ad; the ad's finish or cancel handler resumes the load.
 * OnLevelWasLoaded moves the current scene into the last slot and opens the transition, and
 * TransitionOutEnded clears the loading flag so the next request is accepted.
 */
using UnityEngine;
using System.Collections;

public class ScreenFlowRecorder : MonoBehaviour
{
    private static ScreenFlowRecorder _instance = null;
    private static GameObject container;

    int _lastSceneIndice = 0;
    int _currentSceneIndice = 0;
    int _nextSceneIndice = 0;

    string _lastSceneName = string.Empty;
    string _nextSceneName = string.Empty;
    string _currentSceneName = string.Empty;

    bool _startGameAutomaticly = false;

    bool _waitForAds = false;


    bool _duringTransitionIn = false;
    bool _loadingScene = false;

    MediaBrixAdManager.MediaBrixAdType _mediaBrixAdType = MediaBrixAdManager.MediaBrixAdType.None;



    public int LastSceneIndice
    {
        get { return _lastSceneIndice; }
    }

    public string LastSceneName
    {
        get { return _lastSceneName; }
    }

    public bool StartGameAutomaticly
    {
        get { return _startGameAutomaticly; }
        set { _startGameAutomaticly = value; }
    }
    public bool WaitForAds
    {
        get { return _waitForAds; }
        set { _waitForAds = value; }
    }

    public bool LoadingScene
    {
        get { return _loadingScene; }
        set { _loadingScene = value; }
    }

    /// <summary>
    /// Created on first access as a new GameObject. Its Awake marks it DontDestroyOnLoad, so later
    /// scenes reuse this one instance.
    /// </summary>
    public static ScreenFlowRecorder Instance
    {
        get
        {
            if (_instance == null)
            {
                container = new GameObject();
                container.name = "ScreenFlowRecorder";
                _instance = container.AddComponent(typeof(ScreenFlowRecorder)) as ScreenFlowRecorder;
            }
            return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    private void OnLevelWasLoaded(int level)
    {
        // GoToLevel stored the scene being left, so a move from scene 2 to scene 5 leaves last at
        // 2 and current at 5. Only the new index is stored here; the current name still holds the
        // scene that was left.
        _lastSceneIndice = _currentSceneIndice;
        _lastSceneName = _currentSceneName;
        _currentSceneIndice = level;
        CameraTransitionController.Instance().TransitionOut();
    }

    public int GetLastValidLevel()
    {
        if (_lastSceneIndice == _currentSceneIndice)
        {
            Debug.LogError("trying to go back to a level, but only one lvl was loaded up until now");
        }
        // Returns 0 when last and current match, as they do before any scene change is recorded;
        // otherwise returns the index of the previous scene.
        return _lastSceneIndice == _currentSceneIndice ? 0 : _lastSceneIndice;
    }

    public void GoToLevel(int indice)
    {
        // A request made while a load is in progress is ignored until TransitionOutEnded clears
        // the flag.
        if (_loadingScene) return;

        _loadingScene = true;

        _nextSceneIndice = indice;
        _nextSceneName = string.Empty;
        _currentSceneIndice = Application.loadedLevel;
        _currentSceneName = Application.loadedLevelName;

        CameraTransitionController.Instance().TransitionIn();
    }

    public void GoToLevel(string sceneName)
    {
        if (_loadingScene) return;

        _loadingScene = true;

        _currentSceneIndice = Application.loadedLevel;
        _currentSceneName = Application.loadedLevelName;

        // A non-empty name takes precedence over _nextSceneIndice in TransitionInEnded, so the
        // index is left unchanged.
        _nextSceneName = sceneName;

        CameraTransitionController.Instance().TransitionIn();
    }

    void ProcessMediaBrixAd()
    {
        switch (_mediaBrixAdType)
        {
            case MediaBrixAdManager.MediaBrixAdType.Flex:
                AdsManager.Instance.MediaBrixAdManager.ShowFlexAd();
                break;

            case MediaBrixAdManager.MediaBrixAdType.Reward:
                AdsManager.Instance.MediaBrixAdManager.ShowRewardAd();
                break;

            case MediaBrixAdManager.MediaBrixAdType.View:
                AdsManager.Instance.MediaBrixAdManager.ShowViewAd();
                break;

            case MediaBrixAdManager.MediaBrixAdType.Zone:
                AdsManager.Instance.MediaBrixAdManager.ShowZoneAd();
                break;
        }
    }

    /// <summary>
    /// Sets _waitForAds so the next TransitionInEnded shows this ad type instead of loading. It
    /// then subscribes to the ad's end events and starts the matching MediaBrix session.
    /// </summary>
    public void PlaceMediabrixAdsInLoading(MediaBrixAdManager.MediaBrixAdType type)
    {
        Debug.Log("placing ad now");
        _mediaBrixAdType = type;

        AdsManager.Instance.MediaBrixAdManager.AdFinished += AdFinished;
        AdsManager.Instance.MediaBrixAdManager.AdCanceled += AdCanceled;

        _waitForAds = true;

        switch (_mediaBrixAdType)
        {
            case MediaBrixAdManager.MediaBrixAdType.Zone:
                AdsManager.Instance.MediaBrixAdManager.StartMediaBrixZone();
                break;

            case MediaBrixAdManager.MediaBrixAdType.Flex:
                AdsManager.Instance.MediaBrixAdManager.StartMediaBrixFlex();
                break;

            case MediaBrixAdManager.MediaBrixAdType.View:
                AdsManager.Instance.MediaBrixAdManager.StartMediaBrixViews();
                break;

            case MediaBrixAdManager.MediaBrixAdType.Reward:
                AdsManager.Instance.MediaBrixAdManager.StartMediaBrixRewards();
                break;
        }
    }
    public void AdFinished()
    {
        // Both handlers were added for this one ad, so both are removed before the load resumes.
        AdsManager.Instance.MediaBrixAdManager.AdFinished -= AdFinished;
        AdsManager.Instance.MediaBrixAdManager.AdCanceled -= AdCanceled;
        _waitForAds = false;

        TransitionInEnded();
    }

    public void AdCanceled()
    {
        AdsManager.Instance.MediaBrixAdManager.AdFinished -= AdFinished;
        AdsManager.Instance.MediaBrixAdManager.AdCanceled -= AdCanceled;
        _waitForAds = false;

        // If the closing transition has not finished yet, loading waits for its TransitionInEnded
        // call, which now proceeds because _waitForAds is false.
        if (CameraTransitionController.Instance().DoorsClosed)
        {
            TransitionInEnded();
        }
    }

    public void TransitionInEnded()
    {
        if (!_waitForAds)
        {
            // GoToLevel(int) clears the name, so an empty name means a load by index.
            if (_nextSceneName != string.Empty)
            {
                Application.LoadLevel(_nextSceneName);
            }
            else
            {
                Application.LoadLevel(_nextSceneIndice);
            }
        }
        else if (_waitForAds)
        {
            ProcessMediaBrixAd();
        }
    }





    public void TransitionOutEnded()
    {
        // Reopens GoToLevel and GoBackALevel for the next request.
        _loadingScene = false;
    }

    IEnumerator FakeAd()
    {
        // Counts down about two seconds of frame time, then acts as if an ad had finished.
        float timer = 2f;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            Debug.Log("FAKE ADD FAKE ADD FAKE ADD");
            yield return null;
        }

        AdFinished();
    }




    public void GoBackALevel()
    {
        if (!_loadingScene)
        {
            // Loads the previous scene, or scene 0 when no previous scene has been recorded.
            GoToLevel(Instance.GetLastValidLevel());
        }
    }
}
