/*
 * Drives a door-style loading transition: two position tweens close over the screen and a loading
 * label fades in, then the steps run in reverse to open it again. A single instance is built
 * lazily from a Resources prefab and kept across scene loads. Control moves through finish
 * callbacks: TransitionIn → TransitionInFinished → LoadingInFinished, and TransitionOut →
 * LoadingOutFinished → WaitAndTransitOut → TransitionOutFinished, with each end reported to
 * ScreenFlowRecorder. _doorsClosed and _transitioning show where in that sequence it stands.
 */
using System;
using UnityEngine;

public class CameraTransitionController : MonoBehaviour
{
    Action _transitionEnded;

    private static CameraTransitionController _instance;

    public float _duration = 3f;

    public TweenPosition _gatePosition1;
    public TweenPosition _gatePosition2;

    public GameObject _loadingLabel;

    bool _doorsClosed = false;

    public bool DoorsClosed
    {
        get { return _doorsClosed; }
    }

    public bool _transitioning = false;

    public bool Transitioning
    {
        get { return _transitioning; }
        set { _transitioning = value; }
    }

    /// <summary>
    /// Creates the prefab on the first call; the controller may sit on a child, while the prefab
    /// root is the object marked DontDestroyOnLoad.
    /// </summary>
    public static CameraTransitionController Instance()
    {
        if (_instance == null)
        {
            GameObject prefab = Resources.Load("Utils/CameraTransitionUI", typeof(GameObject)) as GameObject;
            GameObject objectInstance = (GameObject)Instantiate(prefab);

            _instance = objectInstance.GetComponentInChildren<CameraTransitionController>();
            DontDestroyOnLoad(objectInstance);

        }
        return _instance;
    }

    /// <summary>
    /// Plays both gates backward so the doors start toward the open state, with their finish routed
    /// to TransitionOutFinished.
    /// </summary>
    void Start()
    {
        _gatePosition1.duration = _duration;
        _gatePosition2.duration = _duration;

        _loadingLabel.GetComponent<TweenAlpha>().Reset();

        PlayTween(_gatePosition1, false);
        PlayTween(_gatePosition2, false);
    }

    public void RegisterTransitionEndedDelegate(Action transitionEnded)
    {
        _transitionEnded += transitionEnded;
    }

    public void UnregisterTransitionEndedDelegate(Action transitionEnded)
    {
        _transitionEnded -= transitionEnded;
    }

    void TransitionOutFinished()
    {
        _transitioning = false;

        if (_transitionEnded != null)
        {
            _transitionEnded();
        }

        ScreenFlowRecorder.Instance.TransitionOutEnded();
    }

    void TransitionInFinished()
    {
        _doorsClosed = true;

        _loadingLabel.GetComponent<TweenAlpha>().onFinished = LoadingInFinished;
        _loadingLabel.GetComponent<TweenAlpha>().Play(true);

        HintTransitionController.Instance().TransitionInFinished();
    }

    void LoadingInFinished(UITweener tween)
    {
        ScreenFlowRecorder.Instance.TransitionInEnded();
    }

    void LoadingOutFinished(UITweener tween)
    {
        WaitAndTransitOut();
    }

    /// <summary>
    /// Finish is reported by method name through eventReceiver, so renaming TransitionInFinished or
    /// TransitionOutFinished breaks the chain; forward means closing.
    /// </summary>
    void PlayTween(TweenPosition tween, bool forward)
    {
        tween.enabled = true;
        tween.Play(forward);
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = forward ? "TransitionInFinished" : "TransitionOutFinished";
    }

    /// <summary>
    /// Snaps both gates to their tween start positions without playing a tween or touching the
    /// state flags.
    /// </summary>
    public void ForceOpenDoor()
    {
        _gatePosition1.transform.localPosition = _gatePosition1.from;
        _gatePosition2.transform.localPosition = _gatePosition2.from;
    }

    public void TransitionIn()
    {
        SoundController.Instance.PlaySFX("LoadingDoors");

        _transitioning = true;

        Debug.Log("transitioned in");
        PlayTween(_gatePosition1, true);
        PlayTween(_gatePosition2, true);
    }

    public void TransitionOut()
    {
        _doorsClosed = false;

        Debug.Log("transitioned out");

        _loadingLabel.GetComponent<TweenAlpha>().Play(false);
        _loadingLabel.GetComponent<TweenAlpha>().onFinished = LoadingOutFinished;

        HintTransitionController.Instance().TransitionOut();
    }


    void WaitAndTransitOut()
    {
        SoundController.Instance.PlaySFX("LoadingDoors");

        PlayTween(_gatePosition1, false);
        PlayTween(_gatePosition2, false);
    }

    void Update()
    {
    }

    void OnLevelWasLoaded(int level)
    {
    }
}
