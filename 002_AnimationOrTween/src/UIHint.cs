/*
 * A pooled hint widget that plays its child tweens at an owner's screen position for a chosen
 * time, then returns itself to the pool. Start collects every UITweener child, inactive ones
 * included, parks the anchor off screen and zeroes the one-shot tweens. Play rewinds the tweens,
 * stretches each one-shot tween to the requested duration, starts them and anchors the hint.
 * Update calls Destroy once that time has passed.
 */
using UnityEngine;

public class UIHint : PoolableObject
{
    private UITweener[] _animations;
    float _animationTimer = 0;
    private float _animationStartTimer;

    UIWidget _container = null;

    UIAnchor _uiAnchor = null;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        _uiAnchor = gameObject.GetComponent<UIAnchor>();
        _animations = gameObject.GetComponentsInChildren<UITweener>(true);

        // The initial timer comes from the longest positive tween duration, read before
        // StopTweeners sets the one-shot durations to 0. Durations of 0.5 and 1.2 give 1.2.
        _animationTimer = AnimationLenght();
        _uiAnchor.relativeOffset.x = 1000;

        StopTweeners();
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsActive)
        {
            return;
        }

        // Example: Play at Time.time 10 with duration 2 leads to Destroy on the first active frame
        // after 12.
        if (Time.time > _animationStartTimer + _animationTimer)
        {
            Destroy();
        }
    }

    #region Poolable Methods

    public override void OnActivate()
    {
    }

    public override void OnDestroy()
    {
        _uiAnchor.relativeOffset.x = 1000;
    }

    #endregion

    #region Public Methods

    public void Reset()
    {
        foreach (UITweener tween in _animations)
        {
            tween.Reset();
        }
    }

    public float AnimationLenght()
    {
        float maxLength = 0;
        if (_animations != null)
        {
            foreach (UITweener tween in _animations)
            {
                if (tween.duration > 0)
                {
                    maxLength = (tween.duration > maxLength) ? tween.duration : maxLength;
                }
            }
        }

        return maxLength;
    }

    public void SetHintTimer(float timer)
    {
        _animationTimer = timer;
        foreach (UITweener tween in _animations)
        {
            // Loop and PingPong tweens are skipped, so their own cycle durations are never
            // stretched.
            if (tween.style != UITweener.Style.Loop && tween.style != UITweener.Style.PingPong)
            {
                tween.duration = timer;
            }
        }
    }

    public void PlayTweeners()
    {
        foreach (UITweener tween in _animations)
        {
            if (tween.style != UITweener.Style.Loop && tween.style != UITweener.Style.PingPong)
            {
                tween.Play(true);
            }
        }
    }

    public void StopTweeners()
    {
        foreach (UITweener tween in _animations)
        {
            if (tween.style != UITweener.Style.Loop && tween.style != UITweener.Style.PingPong)
            {
                // One-shot tweens are left at duration 0 until SetHintTimer, inside Play, gives
                // them a length again.
                tween.duration = 0;
            }
        }
    }

    /// <summary>
    /// Sets the container the hint is anchored to when played.
    /// </summary>
    /// <param name="container">Container.</param>
    public void SetContainer(UIWidget container)
    {
        _container = container;


    }

    public void Play(GameObject owner, float duration, bool staticY)
    {
        Reset();

        _animationStartTimer = Time.time;

        SetHintTimer(duration);

        PlayTweeners();

        Camera camera = CameraManager.Instance.GameCamera;

        Vector3 screenPosition = camera.WorldToScreenPoint(owner.transform.position);
        // The container comes from UIHintManager when the hint is created with one; otherwise this
        // assigns null.
        _uiAnchor.widgetContainer = _container;

        _uiAnchor.relativeOffset.x = screenPosition.x / Screen.width;

        // With staticY the previous vertical offset is kept, so the hint tracks the owner only
        // horizontally.
        if (!staticY)
        	_uiAnchor.relativeOffset.y = screenPosition.y / Screen.height;
    }


    #endregion
}
