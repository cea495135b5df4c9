/*
 * Drives one reward card. SetupCard links the card to its reward, which applies the reward's state
 * at once, and fills in the day, title, amount text and icon. The reward then calls one of the
 * SetReward methods whenever its state changes; each shows one of five buttons, dims or brightens
 * the labels and switches the lights. Collect presses hand control back to the reward, and
 * UpdateTimmerLabel shows the countdown while the card is next in line.
 */
using UnityEngine;

public class DailyRewardUIHandler : MonoBehaviour
{
    public UILabel _title;
    public UILabel _bodyText;
    public UILabel _dayLabel;
    public UISprite _coin;

    public GameObject _lowLightSprite;

    public GameObject _iconPosition;

    public UISprite _turnedOffLights;
    public UISprite _turnedOnLights;

    public UISlicedSprite _backGround;

    public GameObject _activateButton;
    public GameObject _lockedButton;
    public GameObject _collectedButton;
    public GameObject _offLineButton;
    public GameObject _counterButton;

    /// <summary>
    /// Found under the counter button on the first timer update, then cached.
    /// </summary>
    UILabel _counterLabel;

    DailyReward _reward;

    public UISlicedSprite BackGround
    {
        get
        {
            return _backGround;
        }
    }

    public void SetupCard(DailyReward reward)
    {
        _coin.gameObject.SetActive(false);

        _reward = reward;
        // SetUIHandler checks without renewState, which can leave this card untouched if the
        // reward already holds the state from an earlier card. The forced CheckState always
        // applies the look.
        _reward.SetUIHandler(this);
        _reward.CheckState(true);

        // DayId counts from 0, so day 0 is labelled Day 1.
        _dayLabel.text = LocaleManager.GetString("Day") + " " + (reward.DayId + 1).ToString();
        _title.text = LocaleManager.GetString(reward.Description);

        if (reward.IapReward != null)
        {
            _title.color = Color.yellow;
            _bodyText.text = LocaleManager.GetString(reward.Description);
            _title.color = Color.yellow;
        }
        else
        {
            // Bank items also show the coin sprite; a boost shows only its quantity.
            StoreItemBank storeItemBank = reward.RewardItem as StoreItemBank;
            if (storeItemBank != null)
            {
                _coin.gameObject.SetActive(true);
                _bodyText.text = LocaleManager.GetString("Win") + " " + storeItemBank.Quantity.ToString();
            }

            StoreItemBoost storeItemBoost = reward.RewardItem as StoreItemBoost;
            if (storeItemBoost != null)
            {
                _bodyText.text = LocaleManager.GetString("Win") + " " + storeItemBoost.Quantity.ToString();
            }
        }

        // The icon copy is placed at the icon anchor and given the prefab's local scale, because
        // reparenting keeps the world scale.
        GameObject icon = (GameObject)Instantiate(reward.Icon);
        icon.transform.parent = _iconPosition.transform;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = reward.Icon.transform.localScale;
    }

    public void ButtonCollectPressed()
    {
        _reward.ActivateReward();
    }

    void LowLightLabels()
    {
        // Only alpha changes, so the hue set in SetupCard is kept: 0.7 for the dimmed states and 1
        // for Active and NextInLine.
        Color color = new Color(_title.color.r, _title.color.g, _title.color.b, .7f);
        _title.color = color;
        color = new Color(_bodyText.color.r, _bodyText.color.g, _bodyText.color.b, .7f);
        _bodyText.color = color;
    }

    void HighLightLabels()
    {
        Color color = new Color(_title.color.r, _title.color.g, _title.color.b, 1);
        _title.color = color;
        color = new Color(_bodyText.color.r, _bodyText.color.g, _bodyText.color.b, 1);
        _bodyText.color = color;
    }

    public void SetRewardActive()
    {
        HighLightLabels();
        // Only Active turns the lights on. Each SetReward method shows exactly one of the
        // activate, locked, collected, offline and counter buttons.
        _activateButton.SetActive(true);
        _lockedButton.SetActive(false);
        _lowLightSprite.SetActive(false);
        _collectedButton.SetActive(false);
        _offLineButton.SetActive(false);
        _counterButton.SetActive(false);
        _turnedOffLights.gameObject.SetActive(false);
        _turnedOnLights.gameObject.SetActive(true);
    }

    public void SetRewardNextInLine()
    {
        HighLightLabels();
        _activateButton.SetActive(false);
        _lockedButton.SetActive(false);
        _lowLightSprite.SetActive(false);
        _collectedButton.SetActive(false);
        _offLineButton.SetActive(false);
        _counterButton.SetActive(true);
        _turnedOffLights.gameObject.SetActive(true);
        _turnedOnLights.gameObject.SetActive(false);
    }

    public void SetRewardLocked()
    {
        LowLightLabels();
        _activateButton.SetActive(false);
        _lockedButton.SetActive(true);
        // The low-light overlay covers Locked, Collected and Offline cards.
        _lowLightSprite.SetActive(true);
        _collectedButton.SetActive(false);
        _offLineButton.SetActive(false);
        _counterButton.SetActive(false);
        _turnedOffLights.gameObject.SetActive(true);
        _turnedOnLights.gameObject.SetActive(false);
    }
    public void SetRewardCollected()
    {
        LowLightLabels();
        _activateButton.SetActive(false);
        _lockedButton.SetActive(false);
        _lowLightSprite.SetActive(true);
        _collectedButton.SetActive(true);
        _offLineButton.SetActive(false);
        _counterButton.SetActive(false);
        _turnedOffLights.gameObject.SetActive(true);
        _turnedOnLights.gameObject.SetActive(false);
    }

    public void SetRewardOffline()
    {
        LowLightLabels();
        _activateButton.SetActive(false);
        _lockedButton.SetActive(false);
        _lowLightSprite.SetActive(true);
        _collectedButton.SetActive(false);
        _offLineButton.SetActive(true);
        _counterButton.SetActive(false);
        _turnedOffLights.gameObject.SetActive(true);
        _turnedOnLights.gameObject.SetActive(false);
    }

    public void DailyRewardClicked()
    {
        // Does the same as ButtonCollectPressed: collection goes through the reward.
        _reward.ActivateReward();
    }

    public void UpdateTimmerLabel(System.TimeSpan remainingTime)
    {
        if (_counterLabel == null)
        {
            _counterLabel = _counterButton.GetComponentInChildren<UILabel>();
        }

        if (_counterLabel != null)
        {
            // Uses the TimeSpan components without padding, for example 5h:3m:7s. Hours runs from
            // 0 to 23, so whole days are not shown.
            _counterLabel.text = remainingTime.Hours.ToString() + "h:" +
                                 remainingTime.Minutes.ToString() + "m:" +
                                 remainingTime.Seconds.ToString() + "s";
        }

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
