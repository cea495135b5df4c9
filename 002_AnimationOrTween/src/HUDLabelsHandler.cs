/*
 * Fills the in-game HUD counters. Normal mode shows coins, distance and points, and gold-digger
 * mode shows coins and remaining time. Each value label is paired with a black label that holds
 * leading zeros, or a caption. SetupLabels colours the pairs and, in normal mode, gathers the
 * UIAnchor components that UpdateZ moves forward. UpdateLabels pads the black labels to fixed
 * widths and then writes new values from GameGoldDiggerSessionTracker or RewardTracker.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class HUDLabelsHandler
{
    /// <summary>
    /// Picks the gold-digger layout in SetupLabels and UpdateLabels; distance labels are neither
    /// coloured nor updated in that mode.
    /// </summary>
    public bool _isGoldDigger;
    public UISprite _backgroundZ;

    private UISprite _coin;
    private GameObject _pause;

    /// <summary>
    /// Total character widths for each value label plus its zero padding.
    /// </summary>
    public int _coinsDigits;
    public int _distanceDigits;
    public int _pointsDigits;

    public UILabel _coinLabel;
    public UILabel _coinLabelBlack;
    public Color _coinLabelColor;

    public UILabel _distanceLabel;
    public UILabel _distanceLabelBlack;
    public Color _distanceLabelColor;

    public UILabel _pointLabel;
    public UILabel _pointLabelBlack;
    public Color _pointsLabelColor;

    public Color _scoreBlackColor;
    public Color _coinBlackColor;

    /// <summary>
    /// Built only by SetupLabels in the normal-mode branch; UpdateZ iterates it and needs that call
    /// to have run first.
    /// </summary>
    ArrayList _anchors;

    #region Properties

    public UISprite Coin
    {
        get
        {
            return _coin;
        }
        set
        {
            _coin = value;
        }
    }

    public GameObject Pause
    {
        get
        {
            return _pause;
        }
        set
        {
            _pause = value;
        }
    }

    public UILabel CoinLabel
    {
        get
        {
            return _coinLabel;
        }
        set
        {
            _coinLabel = value;
        }
    }

    public UILabel DistanceLabel
    {
        get
        {
            return _distanceLabel;
        }
        set
        {
            _distanceLabel = value;
        }
    }

    public UILabel PointLabel
    {
        get
        {
            return _pointLabel;
        }
        set
        {
            _pointLabel = value;
        }
    }

    #endregion

    #region Public Methods

    public void SetupLabels()
    {
        if (_isGoldDigger)
        {
            _coinLabelBlack.color = _coinBlackColor;
            _coinLabel.color = _coinLabelColor;

            _pointLabelBlack.color = _scoreBlackColor;
            _pointLabel.color = _pointsLabelColor;

            // In gold-digger mode the points pair shows a localized caption plus a space in the
            // black label; UpdateLabels pads no points zeros in this mode, so the caption stays.
            _pointLabelBlack.text = LocaleManager.GetString("GoldDiggerTime") + " ";
        }
        else
        {
            _coinLabelBlack.color = _coinBlackColor;
            _coinLabel.color = _coinLabelColor;

            _distanceLabelBlack.color = _scoreBlackColor;
            _distanceLabel.color = _distanceLabelColor;

            _pointLabelBlack.color = _scoreBlackColor;
            _pointLabel.color = _pointsLabelColor;

            _anchors = new ArrayList();
            _anchors.Add(_coinLabel.GetComponent<UIAnchor>());
            _anchors.Add(_coinLabelBlack.GetComponent<UIAnchor>());
            _anchors.Add(_distanceLabel.GetComponent<UIAnchor>());
            _anchors.Add(_distanceLabelBlack.GetComponent<UIAnchor>());
            _anchors.Add(_pointLabel.GetComponent<UIAnchor>());
            _anchors.Add(_pointLabelBlack.GetComponent<UIAnchor>());
            _anchors.Add(_coin.GetComponent<UIAnchor>());
            _anchors.Add(_pause.GetComponent<UIAnchor>());
        }
    }

    /// <summary>
    /// Rebuilds the padding only when the pair's combined length differs from digits. Example:
    /// digits 6 and label "42" make the black label "0000". If the label is already 6 or more
    /// characters long, the loop does not run and the black label ends up empty.
    /// </summary>
    void NormalizeZeros(ref UILabel label, ref UILabel blackLabel, int digits)
    {
        if ((label.text.Length + blackLabel.text.Length) != digits)
        {
            blackLabel.text = string.Empty;

            for (int i = 0; i < (digits - label.text.Length); i++)
                blackLabel.text += "0";
        }
    }

    public void UpdateZ()
    {
        foreach (UIAnchor current in _anchors)
        {
            // Keeps each anchored object's x and y and sets its local z to -1.
            current.gameObject.transform.localPosition = new Vector3(current.gameObject.transform.localPosition.x, current.gameObject.transform.localPosition.y, -1);
        }
    }

    /// <summary>
    /// Padding is computed from the label text before the new values are written, so the zeros
    /// match the previous value's length. Points are TotalPoints plus DistanceRan, each truncated
    /// separately: 10.9 and 5.9 give 15.
    /// </summary>
    public void UpdateLabels()
    {
        NormalizeZeros(ref _coinLabel, ref _coinLabelBlack, _coinsDigits);
        if (!_isGoldDigger)
        {
            // Distance gets two digits more than _distanceDigits; for example, 4 gives a total
            // width of 6.
            NormalizeZeros(ref _distanceLabel, ref _distanceLabelBlack, _distanceDigits + 2);
            NormalizeZeros(ref _pointLabel, ref _pointLabelBlack, _pointsDigits);
        }
        
        if (_isGoldDigger)
        {
            CoinLabel.text = GameGoldDiggerSessionTracker.Instance.CoinQuantity.ToString();

            // Remaining time is MatchTotalTime minus Timer, cut toward zero by the int cast: 60 -
            // 12.7 shows "47".
            _pointLabel.text = ((int)(GameGoldDiggerSessionTracker.Instance.MatchTotalTime -
                                    GameGoldDiggerSessionTracker.Instance.Timer)).ToString();
        }
        else
        {
            // Update Distance
            DistanceLabel.text = ((int)RewardTracker.Instance.DistanceRan).ToString();
            
            // Update Coins
            CoinLabel.text = RewardTracker.Instance.AmountOfCoinGained.ToString();

            // Update Points
            PointLabel.text = ((int)RewardTracker.Instance.TotalPoints + (int)RewardTracker.Instance.DistanceRan).ToString();
        }
    }

    #endregion
}
