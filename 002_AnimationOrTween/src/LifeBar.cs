/*
 * A pooled health bar that follows an owner on screen. While hidden, its UIAnchor sits at a
 * relative offset of 1000, far off screen. Refresh sets the fill and moves the bar to the owner's
 * screen position, expressed as a fraction of the screen size. Pool activation refills the bar,
 * and pool destruction hides it.
 */
using UnityEngine;

public class LifeBar : PoolableObject
{
    #region Properties

    public UISlider _lifeBarModel;
    UIAnchor _uiAnchor = null;

    #endregion


    #region Unity Methods

    // Use this for initialization
    void Start()
    {
        _uiAnchor = _lifeBarModel.GetComponent<UIAnchor>();
        _uiAnchor.relativeOffset.x = 1000;
        _uiAnchor.relativeOffset.y = 1000;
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
        Hide();
    }

    #endregion

    #region Public Methods

    public void Reset()
    {
        _lifeBarModel.sliderValue = 1;
    }

    public void Hide()
    {
        _uiAnchor.relativeOffset.x = 1000;
        _uiAnchor.relativeOffset.y = 1000;
    }

    public void Refresh(GameObject owner, float value)
    {
        if (_lifeBarModel != null)
        {
            _lifeBarModel.sliderValue = value;

            // A value of zero or less hides the bar and returns before any repositioning.
            if (value <= 0)
            {
                Hide();
                return;
            }
        }

        _uiAnchor = _lifeBarModel.GetComponent<UIAnchor>();

        Vector3 p = CameraManager.Instance.GameCamera.WorldToScreenPoint(owner.transform.position);

        // Converts pixels to screen fractions: an owner at pixel (480, 320) on a 960x640 screen
        // gives an offset of (0.5, 0.5).
        _uiAnchor.relativeOffset.x = p.x / Screen.width;
        _uiAnchor.relativeOffset.y = p.y / Screen.height;
    }

    #endregion
}
