/*
 * A pooled floating score label. Pop sets the text, picks a colour from its length and places the
 * label at the owner's screen position. It then plays the first scale tween, which triggers
 * PlayTween2 when it finishes, tilts the label randomly and ends the pop after _lifeTime seconds.
 * Between uses the label sits off screen at relative offset 1000, and activation clears the text
 * and undoes the tilt.
 */
using UnityEngine;
using System.Collections;
using System;

public class PointPop : PoolableObject
{
    #region Properties

    public UILabel _pointLabel;
    public TweenScale _tweenScale1;
    public TweenScale _tweenScale2;

    public Color _oneDigitsColor;
    public Color _twoDigitsColor;
    public Color _threeDigitsColor;
    public Color _fourDigitsColor;

    public float _lifeTime = 1.0f;

    private UIAnchor _anchor = null;
    Quaternion _originalLabelRotation;

    #endregion


    #region Unity Methods

    // Use this for initialization
    void Start()
    {
        // The rotation is saved before any pop adds its random tilt, so Reset can restore it on
        // every reuse.
        _originalLabelRotation = _pointLabel.transform.localRotation;

        _anchor = _pointLabel.GetComponent<UIAnchor>();

        _anchor.relativeOffset.x = 1000;
        _anchor.relativeOffset.y = 1000;
    }

    public void PlayTween2()
    {
        _tweenScale2.Play(true);
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion

    #region Poolable Methods

    public override void OnActivate()
    {
        Reset();
    }

    public override void OnDestroy()
    {
        _anchor.relativeOffset.x = 1000;
        _anchor.relativeOffset.y = 1000;
    }

    #endregion

    #region Public Methods

    public void Reset()
    {
        _pointLabel.text = string.Empty;
        _pointLabel.transform.localRotation = _originalLabelRotation;
        if (_pointLabel.gameObject.activeSelf)
        {
        }
        _tweenScale1.Reset();
        _tweenScale2.Reset();
    }

    IEnumerator StartDestroyTime()
    {
        yield return new WaitForSeconds(_lifeTime);

        Destroy();
    }


    public void Pop(GameObject owner, string value)
    {
        if (_pointLabel != null)
        {
            _pointLabel.text = value;
        }

        // Colour depends on text length: 0 or 1 characters use the one-digit colour and "250" uses
        // the three-digit colour. Five or more characters keep the previous colour.
        switch (value.Length)
        {
            case 1:
            case 0:
                _pointLabel.color = _oneDigitsColor;
                break;
            case 2:
                _pointLabel.color = _twoDigitsColor;
                break;
            case 3:
                _pointLabel.color = _threeDigitsColor;
                break;
            case 4:
                _pointLabel.color = _fourDigitsColor;
                break;
            default:
                break;
        }

        Vector3 p = CameraManager.Instance.GameCamera.WorldToScreenPoint(owner.transform.position);

        _anchor.relativeOffset.x = p.x / Screen.width;
        _anchor.relativeOffset.y = p.y / Screen.height;

        _tweenScale1.eventReceiver = this.gameObject;
        // The chain to the second tween works by method name on eventReceiver, so renaming
        // PlayTween2 breaks it without a compile error.
        _tweenScale1.callWhenFinished = "PlayTween2";
        _tweenScale1.Play(true);

        // Each pop tilts the label by a small random angle around its own forward axis; Reset
        // undoes this on the next activation.
        _pointLabel.gameObject.transform.RotateAround(_pointLabel.gameObject.transform.forward, UnityEngine.Random.Range(-1.0f, 1.0f));
        // The coroutine runs on this object and calls the inherited Destroy once _lifeTime seconds
        // have passed.
        StartCoroutine(StartDestroyTime());

    }

    #endregion
}
