/*
 * Drives one boost button. Setup shows the wallet quantity for _type and enables the button only
 * if that quantity is positive and this button has not fired yet. ConsumePowerUp marks the button
 * consumed, records the use with analytics and the mission tracker, disables any tied button and
 * activates the boost. It then calls Setup again, which disables this button. Each button instance
 * therefore fires at most once until its Start runs again.
 */
using UnityEngine;

public class PowerUpButtonHandler : MonoBehaviour
{
    #region Editor Fields

    public UILabel _quantityLabel;
    public BoostWalletInfo.BoostType _type;

    #endregion

    #region Variables

    /// <summary>
    /// Cleared only in Start; once set, Setup keeps the button disabled whatever the quantity.
    /// </summary>
    private bool _consumed;

    #endregion

    #region Properties

    public BoostWalletInfo.BoostType Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    public GameObject _prefab = null;
    /// <summary>
    /// Another button that is disabled when this one fires.
    /// </summary>
    public PowerUpButtonHandler _tiedPowerUp = null;

    public GameObject Prefab
    {
        get
        {
            return _prefab;
        }
        set
        {
            _prefab = value;
        }
    }

    #endregion


    #region Unity Methods

    void Awake()
    {
    }

    void Start()
    {
        _consumed = false;
    }

    #endregion

    #region Public Methods

    public void Setup()
    {
        int quantity = PlayerSaveUtil.Instance.Wallet.GetBoostQuantity(_type);
        _quantityLabel.text = quantity.ToString();

        if (quantity > 0 && !_consumed)
        {
            EnablePowerup();
        }
        else
        {
            DisablePowerup();
        }
    }

    public void Activate()
    {
        ConsumePowerUp();
    }

    public void EnablePowerup()
    {
        SetSpritesActive(_prefab, true);
        // Enabling or disabling the first Collider among the children decides whether the button
        // receives touches.
        gameObject.GetComponentInChildren<Collider>().enabled = true;
        
    }

    public void DisablePowerup()
    {
        SetSpritesActive(_prefab, false);
        gameObject.GetComponentInChildren<Collider>().enabled = false;
    }

    /// <summary>
    /// Consumes a powerup, decrementing its amount.
    /// @attention
    /// This method will turn off the button if quantity is equal or less than zero
    /// </summary>
    public void ConsumePowerUp()
    {
        int quantity = PlayerSaveUtil.Instance.Wallet.GetBoostQuantity(_type);

        // A second press after consumption, or a press with zero stock, does nothing.
        if (quantity > 0 && !_consumed)
        {
            _consumed = true;

            
            AnaliticsManager.Instance.RegisterConsumedItem(_type);
            MissionTracker.Instance.RegisterUsedConsumable(_type);


            if (_tiedPowerUp != null)
            {
                _tiedPowerUp.DisablePowerup();
            }

            PowerUpManager.Instance.ActivatePowerUp(_type);

            Setup();
        }
    }

    void SetSpritesActive(GameObject sprite, bool active)
    {
        // Only disabling changes the look: each image button's normal sprite becomes its pressed
        // sprite and OnPress(true) is sent, so it stays drawn as pressed. Enabling leaves the
        // buttons unchanged.
        UIImageButton[] buttons = _prefab.GetComponents<UIImageButton>();
        foreach (UIImageButton spriteButton in buttons)
        {
            if (!active)
            {
                spriteButton.normalSprite = spriteButton.pressedSprite;
                spriteButton.SendMessage("OnPress", true);
            }
        }
    }

    #endregion


}
